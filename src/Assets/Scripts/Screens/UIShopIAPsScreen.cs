/*
 * Shows the in-app purchase offers for the Music and Cocina channels and keeps them in step with
 * what Purchaser reports as owned. On enable it reads ownership of both channels. Owning both
 * hides the whole parentBox. Owning one hides that channel's box and reprices the other offer as
 * its pack product with the complete-collection text. The two button handlers start a
 * non-consumable purchase, and on success the callback applies the same hiding rules. It then
 * moves the main controller from LOAD to MAIN, or runs Init again on the current main screen, so
 * the new channel appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopIAPsScreen : MonoBehaviour
{

    public GameObject parentBox;
    public GameObject musicBox;
    public GameObject cookingBox;
    public Text musicPriceText;
    public Text cookingPriceText;
    public Text musicInfoText;
    public Text cookingInfoText;
    public string keyCompleteCollection;

    void OnEnable()
    {
        OnScreenLog.Add("OnEnable Buttons Purchase");

        // Ownership is read fresh each time the screen is enabled, so a purchase made elsewhere
        // shows up the next time the screen opens.
        bool musicbought = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Music);
        bool cookingbought = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Cocina);
        if (musicbought && cookingbought)
        {
            if (parentBox) {
                parentBox.SetActive(false);
                OnScreenLog.Add("Hide Buttons purchase");
            }
            
                
        }
        else
        {
            //fill prices

            cookingPriceText.text = Purchaser.instance.GetLocalizedPriceProductByKey(Purchaser.kProductIDNonConsumableCooking);
            // Both offers first get the single-channel prices; the branches below overwrite one of
            // them when the other channel is already owned.
            musicPriceText.text = Purchaser.instance.GetLocalizedPriceProductByKey(Purchaser.kProductIDNonConsumableMusic);
            if (musicbought)
            {
                if (musicBox)
                {
                    musicBox.SetActive(false);
                    OnScreenLog.Add("Hide Button Music purchase");
                    // With music owned, the cooking offer becomes the pack product, so its price
                    // text gets the pack price and its info text the localized
                    // keyCompleteCollection literal. These changes sit inside the musicBox check,
                    // so they happen only when musicBox is assigned.
                    cookingPriceText.text = Purchaser.instance.GetLocalizedPriceProductByKey(Purchaser.kProductIDNonConsumableCookingPack);
                    cookingInfoText.text = LocaleManager.getLiteral(keyCompleteCollection);
                }
            } else if (cookingbought)
            {
                if (cookingBox)
                {
                    cookingBox.SetActive(false);
                    OnScreenLog.Add("Hide Button Cooking purchase");
                    // Mirror of the music case: owning only Cocina turns the music offer into the
                    // music pack price with the complete-collection text.
                    musicPriceText.text = Purchaser.instance.GetLocalizedPriceProductByKey(Purchaser.kProductIDNonConsumableMusicPack);
                    musicInfoText.text = LocaleManager.getLiteral(keyCompleteCollection);
                }
            }
        }
    }

    public void OnButtonMusicChannel()
    {
        // The result arrives through this callback, not as a return value; every UI change for the
        // purchase happens inside it, and a false result only logs.
        Purchaser.instance.BuyNonConsumableMusic(purcahsed_ok =>
        {
            if (purcahsed_ok)
            {
                OnScreenLog.Add("Callback: Music Channel purchased");
                Debug.Log("Callback: Music Channel purchased");

                // Ownership of both channels is read again after the purchase, so buying music
                // while cooking is already owned hides the whole parentBox rather than only the
                // music box.
                bool musicbought = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Music);
                bool cookingbought = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Cocina);
                if (musicbought && cookingbought)
                {
                    if (parentBox)
                    {
                        parentBox.SetActive(false);
                        OnScreenLog.Add("Hide Buttons purchase");
                    }
                } else
                {
                    // Otherwise the cooking offer switches to the pack price, as in OnEnable.
                    if (musicBox)
                    {
                        musicBox.SetActive(false);
                        OnScreenLog.Add("Hide Music Button purchase");
                        cookingPriceText.text = Purchaser.instance.GetLocalizedPriceProductByKey(Purchaser.kProductIDNonConsumableCookingPack);
                        cookingInfoText.text = LocaleManager.getLiteral(keyCompleteCollection);
                    }
                }
                
                // After a successful purchase the main UI is refreshed: from the LOAD screen it
                // moves on to MAIN, and if MAIN is already showing its Init runs again; any other
                // current screen is left as it is.
                UIMainController.MAIN_SCREEN curscreen = UIMainController.instance.GetCurrentScreenEnum();
                if (curscreen == UIMainController.MAIN_SCREEN.LOAD)
                {
                    UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.MAIN);
                }
                else if (curscreen == UIMainController.MAIN_SCREEN.MAIN)
                {
                    UIMainScreen main = UIMainController.instance.GetCurrentScreen();
                    main.Init();
                }
            }
            else
            {
                OnScreenLog.Add("Callback: Purchase Music Channel failed");
                Debug.Log("Callback: Purchase Music Channel failed");

            }
        });
    }

    public void OnButtonCookingChannel()
    {


        // Same flow as OnButtonMusicChannel with the roles swapped: success hides the cooking box,
        // or the whole parentBox when music is owned too, and reprices the music offer as its
        // pack.
        Purchaser.instance.BuyNonConsumableCooking(purcahsed_ok =>
        {
            if (purcahsed_ok)
            {
            OnScreenLog.Add("Callback: Cooking Channel purchased");
            Debug.Log("Callback: Cooking Channel purchased");
                bool musicbought = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Music);
                bool cookingbought = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Cocina);
                if (musicbought && cookingbought)
                {
                    if (parentBox)
                    {
                        parentBox.SetActive(false);
                        OnScreenLog.Add("Hide Buttons purchase");
                    }
                } else
                {
                    if (cookingBox)
                    {
                        cookingBox.SetActive(false);
                        OnScreenLog.Add("Hide Cooking Button purchase");
                        musicPriceText.text = Purchaser.instance.GetLocalizedPriceProductByKey(Purchaser.kProductIDNonConsumableMusicPack);
                        musicInfoText.text = LocaleManager.getLiteral(keyCompleteCollection);
                    }
                }
              
                

                UIMainController.MAIN_SCREEN curscreen = UIMainController.instance.GetCurrentScreenEnum();
                if (curscreen == UIMainController.MAIN_SCREEN.LOAD)
                {
                    UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.MAIN);
                }
                else if (curscreen == UIMainController.MAIN_SCREEN.MAIN)
                {
                    UIMainScreen main = UIMainController.instance.GetCurrentScreen();
                    main.Init();
                }
            }
            else
            {
                OnScreenLog.Add("Callback: Purchase Cooking Channel failed");
                Debug.Log("Callback: Purchase Cooking Channel failed");

            }
        });
    }
}
