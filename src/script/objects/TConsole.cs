using UnityEngine;

/// <summary>
/// A console on the zone table, played sitting in front of it (PlayerConsoleUseState)
/// </summary>
public class TConsole : TGenericConsole
{
}
