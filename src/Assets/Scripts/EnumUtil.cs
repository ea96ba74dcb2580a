/*
 * Provides generic helpers over an enum's values: array, list, count and a random member.
 */
using System;
using System.Collections.Generic;

public static class EnumUtil
{
    public static T[] GetValues<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    public static List<T> GetValueList<T>()
    {
        return new List<T>(GetValues<T>());
    }

    public static int GetLength<T>()
    {
        return Enum.GetValues(typeof(T)).Length;
    }

    public static T GetOneRandom<T>()
    {
        T[] values = GetValues<T>();
        // Int Range leaves out the upper bound, so every member can be drawn.
        return values[UnityEngine.Random.Range(0, values.Length)];
    }
}
