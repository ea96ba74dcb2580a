/*
 * Closes the level-up popup whenever cancel input fires, subscribing only while enabled, and
 * passes box numbers from animation checks on to the popup.
 */
using UnityEngine;

public class LevelUpEventListener : MonoBehaviour {
    public UIGenericPopupLevelup uiLevelup;

    void OnEnable()
    {
        InputEventManager.OnCancel += CallLevelUpEnded;
    }

    void OnDisable()
    {
        InputEventManager.OnCancel -= CallLevelUpEnded;
    }

    public void CallLevelUpEnded()
    {
        uiLevelup.MakeInvisible();
    }

    public void CheckAnimHasToEnd(int numBox)
    {
        uiLevelup.CheckIfOut(numBox);
    }
}
