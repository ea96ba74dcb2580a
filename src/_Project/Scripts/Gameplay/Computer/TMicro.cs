/*
 * A TComputerPart subtype with no members of its own, so its behavior is fully inherited.
 */
using UnityEngine;

public class TMicro : TComputerPart
{
}
