/*
 * Adds no members; it is a separate TComputerPart type whose behavior is all inherited.
 */
using UnityEngine;

public class TMouse : TComputerPart
{
}
