using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The premium channels for a test: the test's own call marks one bought, and the store forgets it at the end, so the
// tests after it find it locked again.
public sealed class Premium : IDisposable
{
    public static Premium Bought(string product)
    {
        Purchaser.instance.MarkBoughtForTest(product);
        return new Premium();
    }

    public void Dispose()
    {
        ((HashSet<string>)typeof(Purchaser).GetField("bought", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Purchaser.instance)).Clear();
    }
}
