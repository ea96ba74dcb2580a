using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One box of the level up popup (UIGenericPopupLevelup fills it): the icon of what was unlocked, the shop it
/// belongs to, how many and the texts above and below.
/// </summary>
public class UILevelUpItem : MonoBehaviour
{
    public Image image;
    public Image imageTienda;
    public Text textNum;
    public Text textup;
    public Text textExtra;
}
