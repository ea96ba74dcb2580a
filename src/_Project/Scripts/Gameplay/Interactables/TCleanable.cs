/*
 * Adds no members; clicking, outlining and setup all come from TActionObject.
 */
using UnityEngine;

public class TCleanable : TActionObject
{
}
