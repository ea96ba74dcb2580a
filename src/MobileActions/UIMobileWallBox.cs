/*
 * Shows one post on the mobile social wall from a Social_network entry. Init fills the author's
 * name and photo, a relative day label and the optional message, then rebuilds the gamepad panel.
 * It then styles the box by post type: brand posts replace the author with the company's name and
 * dimmed logo, and each known type sets a corner logo and a background colour. ButtonOpenProfile
 * opens the stored author's profile.
 */
using DAO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMobileWallBox : MonoBehaviour
{
    public Image[]             background;
    public Text                userName;
    public Image               avatar;
    public Text                timeAgo;
    public Text                message;
    public Image               messagePhoto;
    public Color32             colorFan;
    public Color32             colorInfluencer;
    public Color32             colorBrand;
    
    private Social_network socialEntry;
    private YoutuberController youtuber;
    /// <summary>
    /// Photo from the last callback, also applied to the avatar.
    /// </summary>
    private Sprite loadedFace;

    public Sprite BrandLogo;
    public Sprite InfluencerLogo;
    public Sprite FanLogo;
    public Sprite LoreLogo;

    #region Init

    public IEnumerator Init(Social_network snet, Color color)
    {
        socialEntry = snet;

        // Brand posts darken the avatar, so the tint is reset to white first.
        avatar.color = Color.white;
		
		youtuber = YoutuberDAO.GetYoutuberController((int)socialEntry.Youtuber_id);
		if (youtuber != null)
		{
		    userName.text = youtuber.name;
			

            // The photo is requested only while the box is active. An inactive box keeps its
            // current sprite.
            if (gameObject.activeSelf)
            {
                Game.instance.youtubeGen.GetPhoto(youtuber, (s, d) =>
                {
                    loadedFace = s;
                    if (avatar != null)
                    {
                        avatar.sprite = loadedFace;
                    }
                });
			}
		}
        
        // Time
        timeAgo.text = LocaleManager.getLiteral("today");
        // The difference is in whole days. On day 12, a post dated 9 reads as 3 days ago, and zero
        // or negative differences keep "today".
        int timeDiff = (int)Game.instance.GetEngine().current_day - (int)socialEntry.Date;
        if (timeDiff > 0)
        {
			timeAgo.text = LocaleManager.getLiteral("_days_ago", "n", LocaleManager.formatNumber(timeDiff));
		}
        
		// Messages
        message.gameObject.SetActive(false);
        // The message line is shown only for a non-empty message.
        if (!string.IsNullOrEmpty(socialEntry.Message))
        {
			message.text = socialEntry.Message;
            message.gameObject.SetActive(true);
        }

        // PHOTOS
		messagePhoto.gameObject.SetActive(false);

        // Forzamos la reconstrucción del controller para que no queden elementos seleccionados.
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
        }
        else
        {
            Debug.LogError("GamepadGUIController NULL! en " + name);
        }

        // Types 0, 1, 2 and 4 are handled. Any other value leaves the photo hidden and the
        // background colours unchanged.
        switch (snet.Type)
        {
            case 0: //BRAND
                // Brand posts override the youtuber name and avatar set above. A missing company
                // blanks both.
                Company_data company_data = CompanyDAO.GetCompanyById(snet.Company_id);
                if (company_data != null)
                {
					userName.text = LocaleManager.getLiteral(company_data.Name);
					avatar.sprite = CompanyDAO.GetCompanyImage(company_data);
                    // Dark gray tint applied to the company logo.
                    avatar.color = new Color(0.3f, 0.3f, 0.3f);
                }
                else 
                {
                    userName.text = string.Empty;
                    avatar.sprite = null;
                }

                avatar.gameObject.SetActive(true);
                messagePhoto.sprite = BrandLogo;
                messagePhoto.gameObject.SetActive(true);  
                for(int i=0;i<background.Length;i++)
					background[i].color = colorBrand;   
                break;
            case 2: //FANS
                messagePhoto.sprite = FanLogo;
                messagePhoto.gameObject.SetActive(true);                                   
                for(int i=0;i<background.Length;i++)
					background[i].color = colorFan; 
                break;
            case 1: //INFLUENCERS
                messagePhoto.sprite = InfluencerLogo;
                messagePhoto.gameObject.SetActive(true);                 
                for(int i=0;i<background.Length;i++)
					background[i].color = colorInfluencer; 
                break;
            // Lore posts reuse the influencer background colour with their own logo.
            case 4: //LORE
                messagePhoto.sprite = LoreLogo;
                messagePhoto.gameObject.SetActive(true);
                for (int i = 0; i < background.Length; i++)
                    background[i].color = colorInfluencer;
                break;
        }
        
        // The work is synchronous; the coroutine form only lets callers yield on it.
        yield break;
    }

	#endregion
	
    #region Image Button
	
	public void ButtonOpenProfile()
	{
		Game.instance.ShowProfile(youtuber, false, false, true);
	}

	#endregion


}
