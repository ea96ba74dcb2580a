/*
 * Fills three inventory icons and opens the related detail screens. The phone icon comes from the
 * purchased mobile platforms, the PC icon from the active monitor, and the house icon from the
 * engine's current_house index. The PC and house buttons hide all screens before opening InfoPC or
 * InfoHouse.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;
using UnityEngine.UI;

public class UIMyInfoInventary : MonoBehaviour
{
    public Image imageMobile;
    public Image imagePC;
    public Image imageHouse;

    /// <summary>
    /// Refreshes the content of the inventory buttons with the latest available sprites.
    /// </summary>
    public void SetInventary(YoutuberController youtuber)
    {
        List<DAO.Gaming_platforms_owned> owned = GamingPlatformDAO.GetPlatformsOwned(StoreDAO.PuchaseState.Purchased);
        List<DAO.Gaming_platform> platforms = GamingPlatformDAO.GetAllPlatforms();

        Sprite sprite = null;

        // If several owned mobile platforms exist, the last one in platform list order wins. If
        // none is owned, imageMobile keeps its previous sprite.
        foreach(DAO.Gaming_platform platform in platforms)
        {
            if(platform.Is_mobile == 1)
            {
                DAO.Gaming_platforms_owned phoneOwned = owned.Find(o => o.Id_platform == platform.Id);
                
                if (phoneOwned != null)
                {
                    sprite = GamingPlatformDAO.GetPlatformImage(platform);
                }
            }
        }               
        if (sprite != null)
        {
            imageMobile.sprite = sprite;
        }

        Technology_item podActive = TechnologyDAO.getMonitorActive();
        if (podActive != null)
        {
            imagePC.sprite = AssetsLoader.Instance.GetImage(podActive.Image_path, string.Empty).sprite;
        }

        int houseActive = Game.instance.GetEngine().current_house;

        // Only house indexes 0 and 1 have an image; any other value leaves the current sprite in
        // place.
        if (houseActive == 0)
        {
            imageHouse.sprite = AssetsLoader.Instance.GetImage("Store/Places", "store_party_Home").sprite;
        }
        else if (houseActive == 1)
        {
            imageHouse.sprite = AssetsLoader.Instance.GetImage("Store/Places", "store_home_01").sprite;
        }
    }

    public void ButtonPCClicked()
    {
        UIController.instance.HideAllScreens();

        UIInfoPC infoPCScreen = (UIInfoPC)UIController.instance.GetScreen(UIController.EPopup.InfoPC);
        // Set before ShowScreen so the PC screen opens on group 0.
        infoPCScreen.groupPC = 0;

        UIController.instance.ShowScreen(UIController.EPopup.InfoPC);
       
    }

    public void ButtonHouseClicked()
    {
        UIController.instance.HideAllScreens();

        UIController.instance.ShowScreen(UIController.EPopup.InfoHouse);

        //Tutorial
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreHouse);
    }
}
