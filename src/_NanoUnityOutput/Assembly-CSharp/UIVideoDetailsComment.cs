/*
 * Comment entry in the video details screen. verPerfil hides every screen, opens its youtuber's
 * profile and records the parent details screen as UIController's last popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVideoDetailsComment : MonoBehaviour
{
    public Text comment;
    public Image photo;
    public Image imageComment;
    public Sprite imageGood;
    public Sprite imageBad;
    public Text user;
    public YoutuberController youtuber;
    public UIVideoDetailsScreen parentScreen;
    
    public void verPerfil() {
        UIController.instance.HideAllScreens();
        Game.instance.ShowProfile(this.youtuber, false, false, true);
        UIController.instance.lastPopup = this.parentScreen;
    }
}
