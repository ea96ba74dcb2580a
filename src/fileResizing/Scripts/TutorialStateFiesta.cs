/*
 * A single popup tells the player that party events are available, then the tutorial starts on it.
 */
using UnityEngine;

public class TutorialStateFiesta : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_events_party_available", NextStep);
        steps.Add(stepPopup);

        NextStep();
    }
}
