/*
 * Declares nothing new, so everything comes from the TComputerPart base.
 */
using UnityEngine;

public class TWebcam : TComputerPart
{
}
