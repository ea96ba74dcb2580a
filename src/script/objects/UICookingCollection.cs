/*
 * Builds the cooking video setup screen from the owned recipes and owned physical utensils. It
 * offers the video types allowed by the selections, partner and unlocked talents, and then creates
 * the VideoMakerCocina. FillData rebuilds both lists, then selects the first recipe. That
 * selection picks the best utensil for the recipe's gastronomy, which in turn refreshes the video
 * types. CreateVideo pairs the chosen utensil with the best one of another use, putting the use 1
 * utensil first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UICookingCollection : UIVideoCollection
{
    // Hablando con un amigo se quedo en cocinar juntos: el video es un cocinando con el
    public static bool MultiplayerVideoPending = false;

    // familia de los utensilios que no se usan para cocinar en los videos
    private const long FamilyNotForVideos = 10;

    [Header("Recetas")]
    public UIPopupItem originalRecetaItem;
    public Transform trRecetas;
    public Text noRecetasText;

    [Header("Selected receta")]
    public GameObject selectedRecetaGo;
    public Text recetaName;
    public Text recetaGastronomia;
    public Image recetaGastronomiaIcon;
    public Text recetaVideosDone;

    [Header("Utensilios")]
    public UIPopupItem originalUtensilioItem;
    public Transform trUtensilios;
    public Text noUtensiliosText;
    public Image utensilioImage;

    private List<Cocina_receta> recetas = new List<Cocina_receta>();
    private List<Cocina_utensilio_data> utensilios = new List<Cocina_utensilio_data>();
    private List<UIPopupItem> recetaItems = new List<UIPopupItem>();
    private List<UIPopupItem> utensilioItems = new List<UIPopupItem>();

    private Cocina_receta selectedReceta;
    private Cocina_utensilio_data selectedUtensilio;

    /// <summary>
    /// Backed by the static flag so a pending cook-together agreement survives the screen being
    /// reopened.
    /// </summary>
    protected override bool MultiplayerPending
    {
        get { return MultiplayerVideoPending; }
        set { MultiplayerVideoPending = value; }
    }

    protected override UIWebShopScreen.StoreType ShopStore
    {
        get { return UIWebShopScreen.StoreType.Ingredients; }
    }

    protected override Text VideosDoneText
    {
        get { return recetaVideosDone; }
    }

    /// <summary>
    /// Templates are hidden before the base Awake runs.
    /// </summary>
    protected override void Awake()
    {
        originalRecetaItem.gameObject.SetActive(false);
        originalUtensilioItem.gameObject.SetActive(false);
        base.Awake();
    }

    protected override void FillData()
    {
        // Nothing is filled while the game is loading.
        if (Game.instance.loading)
            return;

        FillPartner();

        ClearItems(recetaItems);
        recetas = CocinaLibraryDAO.GetOwnedRecetas();
        for (int i = 0; i < recetas.Count; i++)
        {
            string name = CocinaLibraryDAO.GetRecetaName(recetas[i].Id);
            AddItem(recetaItems, originalRecetaItem, trRecetas, name, name, i, SelectReceta);
        }
        noRecetasText.gameObject.SetActive(recetas.Count == 0);

        ClearItems(utensilioItems);
        // Utensils of the family that is not for videos are left out of the list.
        utensilios = UtensilioDAO.GetPhysicalOwnedUtensilios().FindAll(u => u.Id_family != FamilyNotForVideos);
        for (int i = 0; i < utensilios.Count; i++)
        {
            string name = UtensilioDAO.GetUtensilioName(utensilios[i].Id);
            AddItem(utensilioItems, originalUtensilioItem, trUtensilios, name, name, i, SelectUtensilio);
        }
        noUtensiliosText.gameObject.SetActive(utensilios.Count == 0);

        shopButton.gameObject.SetActive(Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.CookShop));

        // Resetting the type and clearing the utensil makes SelectReceta choose a fresh best
        // utensil for the new recipe.
        selectedType = VideoMaker.VideoType.AllVideoTypes;
        selectedUtensilio = null;
        // With no recipes, -1 selects nothing and hides the recipe panel.
        SelectReceta(recetas.Count > 0 ? 0 : -1);

        ResetGamepad(recetaItems.Count > 0 ? recetaItems[0] : null);
    }

    void SelectReceta(int index)
    {
        // Any out-of-range index, including -1, leaves no recipe selected.
        selectedReceta = index >= 0 && index < recetas.Count ? recetas[index] : null;

        CheckItem(recetaItems, index);

        selectedRecetaGo.SetActive(selectedReceta != null);
        if (selectedReceta != null)
        {
            recetaName.text = CocinaLibraryDAO.GetRecetaName(selectedReceta.Id);
            recetaGastronomia.text = CocinaLibraryDAO.getGastronomyName((CocinaLibraryDAO.Gastronomia)(int)selectedReceta.Id_gastronomia);
            recetaGastronomiaIcon.sprite = CocinaLibraryDAO.GetGenereSprite(selectedReceta.Id_gastronomia);
        }

        //por defecto el utensilio que mejor va con la gastronomia de la receta
        if (selectedUtensilio == null)
        {
            SelectUtensilio(GetBestUtensilio(utensilios, null));
        }
        else
        {
            FillVideoTypes();
        }
    }

    /// <summary>
    /// Returns the index of the utensil best suited to the selected recipe's gastronomy, or -1 if
    /// every entry is excluded or the list is empty. A strict comparison keeps the earlier utensil
    /// on ties: adequacies 2, 5, 5 give index 1. Without a recipe the first non-excluded utensil
    /// wins. An exclude skips both that utensil and every utensil with its Tipo_uso.
    /// </summary>
    int GetBestUtensilio(List<Cocina_utensilio_data> list, Cocina_utensilio_data exclude)
    {
        int best = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (exclude != null && (list[i].Id == exclude.Id || list[i].Tipo_uso == exclude.Tipo_uso))
            {
                continue;
            }
            if (best == -1 || (selectedReceta != null && UtensilioDAO.GetUtensilioGastronomiaAdecuation(list[i], selectedReceta.Id_gastronomia) > UtensilioDAO.GetUtensilioGastronomiaAdecuation(list[best], selectedReceta.Id_gastronomia)))
            {
                best = i;
            }
        }
        return best;
    }

    void SelectUtensilio(int index)
    {
        selectedUtensilio = index >= 0 && index < utensilios.Count ? utensilios[index] : null;

        CheckItem(utensilioItems, index);

        utensilioImage.gameObject.SetActive(selectedUtensilio != null);
        if (selectedUtensilio != null)
        {
            utensilioImage.sprite = UtensilioDAO.GetUtensiliosImage(selectedUtensilio);
        }

        // Every utensil change refreshes the video types, since RepasandoTecnica depends on it.
        FillVideoTypes();
    }

    protected override List<VideoMaker.VideoType> GetAvailableTypes()
    {
        List<VideoMaker.VideoType> list = new List<VideoMaker.VideoType>();
        TalentTree talents = Engine.Get().talentController.talentTree;

        // With a partner only the cook-together video is offered, and only with a recipe selected.
        if (partner != null)
        {
            if (selectedReceta != null)
            {
                list.Add(VideoMaker.VideoType.CocinandoCon);
            }
            return list;
        }

        if (selectedReceta != null)
        {
            list.Add(VideoMaker.VideoType.ConsejoCulinario);
            // Receta needs its talent and a recipe launched within the last 15 days: on day 100 a
            // launch on day 86 qualifies and one on day 85 does not.
            if (talents.GetUnlockedValue(TalentTree.TalentType.Receta) && selectedReceta.Launch_date > Engine.Get().current_day - 15.0f)
            {
                list.Add(VideoMaker.VideoType.Receta);
            }
            if (talents.GetUnlockedValue(TalentTree.TalentType.Kyaraben))
            {
                list.Add(VideoMaker.VideoType.Kyaraben);
            }
            if (talents.GetUnlockedValue(TalentTree.TalentType.SpeedCook))
            {
                list.Add(VideoMaker.VideoType.SpeedCook);
            }
            if (talents.GetUnlockedValue(TalentTree.TalentType.Menu))
            {
                list.Add(VideoMaker.VideoType.MenuDegustacion);
            }
        }
        // repasar la tecnica va sobre el utensilio, no sobre una receta
        if (selectedUtensilio != null && talents.GetUnlockedValue(TalentTree.TalentType.RepasandoTecnicas))
        {
            list.Add(VideoMaker.VideoType.RepasandoTecnica);
        }
        return list;
    }

    protected override long GetVideoItemId(VideoMaker.VideoType type)
    {
        // RepasandoTecnica is keyed by the utensil, every other type by the recipe; 0 when that
        // selection is missing.
        if (type == VideoMaker.VideoType.RepasandoTecnica)
        {
            return selectedUtensilio != null ? selectedUtensilio.Id : 0;
        }
        return selectedReceta != null ? selectedReceta.Id : 0;
    }

    // lo aprendido de los comentarios dice si la combinacion gusta
    protected override int GetTypeAdecuation(VideoMaker.VideoType type, int done)
    {
        // Types with no video type data score 0.
        return VideoMaker.GetVideoTypeDAO(type) != null ? VideoMakerCocina.getVideoComboAdequation(type, GetVideoItemId(type)) : 0;
    }

    // El video con la receta, los utensilios y el tipo elegidos
    protected override VideoMaker CreateVideo(YoutuberController maker)
    {
        // A technique review video is made without a recipe.
        Cocina_receta receta = selectedType == VideoMaker.VideoType.RepasandoTecnica ? null : selectedReceta;

        // el utensilio de uso 1 va primero; el otro lo pone el mejor de otro uso que tengamos
        Cocina_utensilio_data extra = null;
        if (selectedUtensilio != null)
        {
            // The second utensil is the best one of a different use than the chosen one, or none.
            int extraIndex = GetBestUtensilio(utensilios, selectedUtensilio);
            extra = extraIndex != -1 ? utensilios[extraIndex] : null;
        }
        Cocina_utensilio_data utensilio1 = selectedUtensilio;
        Cocina_utensilio_data utensilio2 = extra;
        // When the chosen utensil is not of use 1, they swap: a chosen use 2 utensil with a use 1
        // extra gives the extra first. For RepasandoTecnica the chosen one always stays first.
        if (selectedUtensilio != null && selectedUtensilio.Tipo_uso != 1 && selectedType != VideoMaker.VideoType.RepasandoTecnica)
        {
            utensilio1 = extra;
            utensilio2 = selectedUtensilio;
        }

        return new VideoMakerCocina(selectedType, (int)ChannelDAO.getChannel().Id, maker.GetID(), receta, utensilio1, utensilio2);
    }
}
