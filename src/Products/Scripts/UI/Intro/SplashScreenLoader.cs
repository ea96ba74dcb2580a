using System.Collections;
using UnityEngine;

// Takes the splash screen on to the main menu, once its messages have been shown.
public class SplashScreenLoader : MonoBehaviour
{
    public UISplashScreen splash;

    public float seconds = 2f;

    private IEnumerator Start()
    {
        splash.ShowSaveInfo();
        splash.CanShowLocaleDependantContent();
        yield return new WaitForSeconds(seconds);
        Loader.LoadScene("main");
    }
}
