/*
 * Drives the splash screen's optional panels. Awake forces the start panel on and the save info
 * and locale-dependent content off. Later calls reveal pieces: ShowSaveInfo swaps the start panel
 * for save info, and ShowSkip refreshes the platform switches under the skip legend before showing
 * it.
 */
using UnityEngine;

public class UISplashScreen : MonoBehaviour
{
    public GameObject skipLegend;

    public GameObject saveInfo;

    public GameObject uplayStart;

    public GameObject localeDependantcontent;
    
    public SwitchVisibilityByPlatform messageConsole;
    public SwitchVisibilityByPlatform messagePC;

    private void Awake()
    {
        if (uplayStart && !uplayStart.activeSelf)
            uplayStart.SetActive(true);

        if (saveInfo && saveInfo.activeSelf)
            saveInfo.SetActive(false);

        // This one has no null check, so the field must be assigned or Awake throws.
        localeDependantcontent.SetActive(false);
    }

    public void ChangeMessage()
    {
        messageConsole.OnGameInputChanged();
        messagePC.OnGameInputChanged();
    }
    
    public void CanShowLocaleDependantContent()
    {
        localeDependantcontent.SetActive(true);
    }

    public void ShowSkip()
    {
        if (skipLegend != null)
        {
            // Passing true includes inactive children, which matters because the legend is still
            // hidden at this point.
            SwitchVisibilityByPlatform[] switches = skipLegend.GetComponentsInChildren<SwitchVisibilityByPlatform>(true);
            for (int i = 0; i < switches.Length; ++i)
            {
                switches[i].OnGameInputChanged();
            }
            skipLegend.SetActive(true);
        }
    }

    public void ShowSaveInfo()
    {
        if( uplayStart != null)
            uplayStart.SetActive(false); 

        saveInfo.SetActive(true);
    }
}
