/*
 * Options menu screen: while enabled, cancel input returns to the main screen, and the game button
 * opens the game options screen.
 */
using UnityEngine;

public class UIMainOptions : UIMainScreen
{
    void OnEnable()
    {
        InputEventManager.OnCancel += OnCancel;
    }
    void OnDisable()
    {
        InputEventManager.OnCancel -= OnCancel;
    }

    public void OnCancel()
    {
        UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.MAIN);
    }

    public void ButtonGame()
    {
        UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.OPTIONS_GAME);
    }
}
