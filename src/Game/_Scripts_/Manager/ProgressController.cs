/// <summary>
/// Decides whether each game feature is unlocked, using the youtuber's level, the current house,
/// owned mobiles, existing channels, talent requirement levels and event attendance. Cinema and
/// Disco come from flags that CheckBDProgress sets, so it has to run before those elements can
/// report true. These flags stay true once set. MaxHome also shows a warning popup once per house
/// in each session. ShowProgress shows the popup or tutorial tied to a newly reached level.
/// </summary>
public class ProgressController
{
	public enum ProgressElement 
	{
		DecoShop=0,
        VideoFirstImpresions=1,
        InfoParty=2,
        NextHome=3,
        MaxHome =4,
        VideoReview=5,
        VideoTutorials=6,
        FoodShop=7,

        GamesShop=8,
        ConsolesShop=9,
        CookShop=10,
        MusicShop=11,
        ClothShop=12,
        TechShop=13,
        MobileMuro=14,
        MobileSelfie=15,
        MobileFollow=16,
        NewColaborator=17,
        VideoInterview=18,
        VideoTAGs=19,
        Vlog=20,
        Noctambulo=21,
        Hashtag=22,
        ActividadParaLaCaridad=23,
        ActividadConEstilo=24,
        ActividadReferralMarketing=25,
        ActividadAmistades=26,
        Disco = 27,
        Cinema = 28,
        ModerarComentarios = 29
    }

    /// <summary>
    /// Stays true once any attended cinema event has been found, and from then on CheckBDProgress
    /// skips the query.
    /// </summary>
    private bool firstCinema = false;
    private bool firstDisco = false; 
    /// <summary>
    /// Highest house for which the max-level popup has been shown in this session. It starts at -1
    /// so that house 0 can trigger the popup.
    /// </summary>
    private int popupAvisoNoMasXp_porSesion = -1;

    /// <summary>
    /// Counts attended cinema and disco events and sets each flag once its count is above zero.
    /// </summary>
    public void CheckBDProgress()
    {
        if (!firstCinema)
        {
            int aux = EventDAO.GetAllEventsByType(EventDAO.EventType.Cinema).FindAll(o => o.Assisted == 1).Count;
            firstCinema = (aux > 0);
        }

        if (!firstDisco)
        {
            int aux = EventDAO.GetAllEventsByType(EventDAO.EventType.Disco).FindAll(o => o.Assisted == 1).Count;
            firstDisco = (aux > 0);
        }
    }

    /// <summary>
    /// Houses 0 to 4 map to level caps 1 to 5 from the balance table. Any other house returns
    /// int.MaxValue, so MaxHome can't become true there.
    /// </summary>
    public int GetHouseMaxLevel()
    {
        switch ((Engine.Get().current_house))
        {
            case 0:
                return (int)DAO.DAOExcel.Game_balance.house_level_cap_1.Value;

            case 1:
                return (int)DAO.DAOExcel.Game_balance.house_level_cap_2.Value;

            case 2:
                return (int)DAO.DAOExcel.Game_balance.house_level_cap_3.Value;

            case 3:
                return (int)DAO.DAOExcel.Game_balance.house_level_cap_4.Value;

            case 4:
                return (int)DAO.DAOExcel.Game_balance.house_level_cap_5.Value;


            default:
                return int.MaxValue;
        }
    }

    public bool CheckProgressElement(ProgressElement element)
    {
        // Any element without its own case, such as VideoFirstImpresions, keeps this false.
        bool res = false;
        switch (element)
		{
            case ProgressElement.DecoShop:
                res = true;
                break;

            case ProgressElement.InfoParty:
                break;

            case ProgressElement.VideoReview:
                if(Engine.Get().youtuber.mainLevel >= 9)
                {
                    res = true;
                }
                break;
            case ProgressElement.VideoTutorials:
                if (Engine.Get().youtuber.mainLevel >= 12)
                {
                    res = true;
                }
                break;
            case ProgressElement.NextHome:
                // Each house has its own level threshold: 5, 10, 20, 30 and 50 for houses 0 to 4.
                // Houses above 4 never unlock NextHome.
                if ( (Engine.Get().youtuber.mainLevel >= 5 && Engine.Get().current_house == 0)
                    || (Engine.Get().youtuber.mainLevel >= 10 && Engine.Get().current_house == 1)
                    || (Engine.Get().youtuber.mainLevel >= 20 && Engine.Get().current_house == 2)
                    || (Engine.Get().youtuber.mainLevel >= 30 && Engine.Get().current_house == 3)
                    || (Engine.Get().youtuber.mainLevel >= 50 && Engine.Get().current_house == 4))
                {
                    res = true;
                }
                break;
            
            case ProgressElement.MaxHome:
                if (Engine.Get().youtuber.mainLevel >= GetHouseMaxLevel())
                {
                    res = true;

                    // Example: at house 2 the first call shows the popup and stores 2. Later calls
                    // at house 2 fail the check, and moving to house 3 shows the popup again.
                    if(popupAvisoNoMasXp_porSesion < Engine.Get().current_house)
                    {
                        UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("_title_max_lvl_house"), LocaleManager.getLiteral("_desc_max_lvl_house"), Narrativa.GetOldMeController());
                        popupAvisoNoMasXp_porSesion = Engine.Get().current_house;
                    }
                }
                
                break;

            case ProgressElement.FoodShop:
                if(Engine.Get().current_house >0)
                {
                    res = true;
                }
                break;
                
			case ProgressElement.MobileMuro:
			case ProgressElement.MobileSelfie:
			case ProgressElement.MobileFollow:
				// Picks the highest Model_level among the active mobiles: 3 is Samsung, 2 is
				// Iphone and 1 is Blackberry. Level 0, or no active mobile, stays Nokia.
				TechnologyDAO.EMobiles maxMobile = TechnologyDAO.EMobiles.Nokia;
				DAO.Technology_items alls = TechnologyDAO.GetActiveMobiles();
				if (alls.Find(mo => mo.Model_level == 3) != null)
				{
                    maxMobile = TechnologyDAO.EMobiles.Samsung;
                }
                else if (alls.Find(mo => mo.Model_level == 2) != null)
				{
                    maxMobile = TechnologyDAO.EMobiles.Iphone;
				}
                else if (alls.Find(mo => mo.Model_level == 1) != null)
				{
                    maxMobile = TechnologyDAO.EMobiles.Blackberry;
				}
                else if (alls.Find(mo => mo.Model_level == 0) != null)
                {
                    maxMobile = TechnologyDAO.EMobiles.Nokia;
                }

                if (element == ProgressElement.MobileSelfie)
                {
                    // Selfie needs the best active mobile to be a Samsung or an Iphone, and that
                    // model must be owned. Owning a lower model while a higher one is active does
                    // not count.
                    if (maxMobile == TechnologyDAO.EMobiles.Samsung || maxMobile == TechnologyDAO.EMobiles.Iphone)
                    {
                        if (TechnologyDAO.IsMobileOwned(maxMobile))
                        {
                            res = true;
                        }
                    }

                }
                else
                {
                    // Wall and Follow accept any best active mobile except Nokia, as long as it is
                    // owned.
                    if (maxMobile != TechnologyDAO.EMobiles.Nokia && TechnologyDAO.IsMobileOwned(maxMobile))
                    {
                        res = true;
                    }
                }
				break;
			
			case ProgressElement.NewColaborator:
				// True when players number fewer than current_house minus 1. For example, house 3
				// with one player gives 1 > 0 (true), and with two players gives 1 > 1 (false).
				if (Engine.Get().current_house - 2 > Game.instance.player.Length - 1)
				{
                    res = true;
				}                
				break;
			
			case ProgressElement.ClothShop:
                res = true;
                break;
			
			case ProgressElement.TechShop:
                res = true;
                break;

            case ProgressElement.GamesShop:
            case ProgressElement.ConsolesShop:
                // Games and consoles shops both open as soon as a gaming channel exists.
                if (ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming) != null)
                {
                    res = true;
                }
                break;

            case ProgressElement.MusicShop:
                if (ChannelDAO.getChannel(ChannelDAO.ChannelType.Music) != null)
                {
                    res = true;
                }
                break;
            case ProgressElement.CookShop:
                if (ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina) != null)
                {
                    res = true;
                }
                break;

            case ProgressElement.ActividadAmistades:
                // Talent-based elements unlock when the main level reaches the requirement level
                // of the matching talent in the talent tree.
                if(Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.AmistadesMarket].conditions.requirementLevel)
				{
                    res = true;
                }
                break;
            case ProgressElement.ActividadParaLaCaridad:
                if (Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.ParaLaCaridad].conditions.requirementLevel)
                {
                    res = true;
                }
                break;

            case ProgressElement.Vlog:
                if (Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.Vlog].conditions.requirementLevel)
                {
                    res = true;
                }
                break;

            case ProgressElement.Noctambulo:
                res = false;
                break;

            case ProgressElement.Hashtag:
                if (Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.Hashtag].conditions.requirementLevel)
                {
                    res = true;
                }
                break;

            case ProgressElement.VideoInterview:
                if (Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.Interview].conditions.requirementLevel)
                {
                    res = true;
                }
                break;

            case ProgressElement.ActividadConEstilo:
                if (Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.ConEstilo].conditions.requirementLevel)
                {
                    res = true;
                }
                break;
            case ProgressElement.VideoTAGs:
                res = false;
                break;

            case ProgressElement.ActividadReferralMarketing:
                if (Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.ReferalMarketing].conditions.requirementLevel)
                {
                    res = true;
                }
                break;
            case ProgressElement.ModerarComentarios:
                if (Engine.Get().youtuber.mainLevel >= Engine.Get().talentController.talentTree.talentsData[TalentTree.TalentType.ModerarComentarios].conditions.requirementLevel)
                {
                    res = true;
                }
                break;

            case ProgressElement.Cinema:
                res = firstCinema;
                break;

            case ProgressElement.Disco:
                res = firstDisco;
                break;
        }

        return res;
    }
   

    
    /// <summary>
    /// Levels 2, 3, 6, 12 and 14 show a narrator popup with their own texts, and level 4 starts the
    /// decoration post-tutorial. Any other level does nothing.
    /// </summary>
    public void ShowProgress(int lvl)
    {
        if (lvl == 2)
        {
            UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("_nuevo_nivel_title"), LocaleManager.getLiteral("tutorial_cambio_nivel"), Narrativa.GetOldMeController());
        }
        else if (lvl == 3)
        {
            UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("_nuevo_nivel_title"), LocaleManager.getLiteral("tutorial_nuevo_talento"), Narrativa.GetOldMeController());
        }
        else if (lvl == 4)
        {
            Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Decoracion);
        }
        else if (lvl == 6)
        {
            UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("_title_new_video_vlog"), LocaleManager.getLiteral("_desc_new_video_vlog"), Narrativa.GetOldMeController());
        }
        else if (lvl == 12)
        {
            UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("_title_new_talent_lazy"), LocaleManager.getLiteral("_desc_new_talent_lazy"), Narrativa.GetOldMeController());
        }
        else if (lvl == 14)
        {
            UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("_title_new_video_interview"), LocaleManager.getLiteral("_desc_new_video_interview"), Narrativa.GetOldMeController());
        }
    }
}
