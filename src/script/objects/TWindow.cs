using UnityEngine;

/// <summary>
/// A window the arrow goes in and out by (AI_Arrow): trEndInner inside the house, trStartOuter outside
/// </summary>
public class TWindow : TActionObject
{
    [Header("Window")]
    public Transform trEndInner;
    public Transform trStartOuter;

    public override void Start()
    {
        base.Start();
        if (!trEndInner) trEndInner = transform;
        if (!trStartOuter) trStartOuter = transform;
    }

    public override bool CheckOutline()
    {
        return false;
    }
}
