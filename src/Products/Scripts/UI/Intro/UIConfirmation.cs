/*
 * Yes/no prompt: Show stores a callback, sets the text and activates the object, and each button
 * reports true or false to that callback and then hides it.
 */
using UnityEngine.UI;

using UnityEngine;

public class UIConfirmation : MonoBehaviour
{

    public Text textDes;

    private OnResult callback;

    public delegate void OnResult(bool ok);


    public void Show(string text, OnResult _callback)
    {
        callback = _callback;
        textDes.text = text;
        gameObject.SetActive(true);
    }


    public void ButtonYes()
    {
        // The callback runs before hiding, so a callback that calls Show again is hidden right
        // away.
        if (callback != null)
            callback(true);
        gameObject.SetActive(false);
    }


    public void ButtonCancel()
    {
        if (callback != null)
            callback(false);
        gameObject.SetActive(false);

    }
}
