/*
 * Fills one notification row. It sets the title, tints the background with an entry from colors
 * chosen by the event colour, hides the detail panel and picks an alert icon by notification type
 * from the notifications manager.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIMobileNotificationBox : MonoBehaviour {
    
    public Image background;
    public Image image;
    public Image imagebackground;
    public Text  title;
    public Text  descripcion;
    /// <summary>
    /// Kept so the type can be used as an index into alert_icons.
    /// </summary>
    private UINotification.EType type;
    public Text date;
    public GameObject detail_panel;
    /// <summary>
    /// Expected in the order blue, green, red, yellow. With any length other than four, the tint is
    /// never changed.
    /// </summary>
    public Color[] colors;

    public void Fill(string _tit, string _des, UINotification.EType _type, long _frelation, long _torelation, float _waittime, bool _good_commnet,UINotification.eventcolor color)
	{
        if (background != null)
        {
            background.enabled = true;
        }
        if (title != null)
        {
            title.text = _tit;
        }
        type = _type;

        switch(color)
        {
            case UINotification.eventcolor.blue:
                if (imagebackground != null && colors.Length == 4)
                {
                    imagebackground.color = colors[0];
                }
                break;
            case UINotification.eventcolor.green:
                if (imagebackground != null && colors.Length == 4)
                {
                    imagebackground.color = colors[1];
                }
                break;
            case UINotification.eventcolor.red:
                if (imagebackground != null && colors.Length == 4)
                {
                    imagebackground.color = colors[2];
                }
                break;
            case UINotification.eventcolor.yellow:
                if (imagebackground != null && colors.Length == 4)
                {
                    imagebackground.color = colors[3];
                }
                break; 
            // Unlisted colours fall back to the blue entry.
            default:
                if (imagebackground != null && colors.Length == 4)
                {
                    imagebackground.color = colors[0];
                }
                break;
            
        }

        // Each fill starts with the detail panel closed.
        detail_panel.SetActive(false);
		// Types beyond the icon array keep whatever sprite the image already had.
		if (UIController.instance.uiNotificationsManager.notification.alert_icons.Length > (int)type)
		{
        	image.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)type];
		}
	}

}
