/*
 * Adds no members; all ID, group and pose handling comes from TComputerPart.
 */
using UnityEngine;

public class TKeyboard : TComputerPart
{
}
