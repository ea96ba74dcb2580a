/*
 * An empty subclass of TComputerPart, so everything it does comes from that base class.
 */
using UnityEngine;

public class TCase : TComputerPart
{
}
