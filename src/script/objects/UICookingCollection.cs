using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UICookingCollection : UIGenericScreen
{
    // Hablando con un amigo se quedo en cocinar juntos: el video es un cocinando con el
    public static bool MultiplayerVideoPending = false;

    // familia de los utensilios que no se usan para cocinar en los videos
    private const long FamilyNotForVideos = 10;

    [Header("Recetas")]
    public UIPopupItem originalRecetaItem;
    public Transform trRecetas;
    public Text noRecetasText;
    public Button shopButton;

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

    [Header("Video types")]
    public UIPopupItem originalVideoTypeItem;
    public Transform trVideoTypes;
    public Color colorGoodCombo = Color.green;
    public Color colorBadCombo = Color.red;
    public Color colorNormal = Color.white;

    [Header("Partner")]
    public GameObject partnerGo;
    public Text partnerName;
    public Image partnerAvatar;

    [Header("Buttons")]
    public Button recordButton;
    public Button closeButton;

    private List<Cocina_receta> recetas = new List<Cocina_receta>();
    private List<Cocina_utensilio_data> utensilios = new List<Cocina_utensilio_data>();
    private List<UIPopupItem> recetaItems = new List<UIPopupItem>();
    private List<UIPopupItem> utensilioItems = new List<UIPopupItem>();
    private List<UIPopupItem> typeItems = new List<UIPopupItem>();
    private List<VideoMaker.VideoType> types = new List<VideoMaker.VideoType>();

    private Cocina_receta selectedReceta;
    private Cocina_utensilio_data selectedUtensilio;
    private VideoMaker.VideoType selectedType = VideoMaker.VideoType.AllVideoTypes;

    private PlayerStateManager player;
    private YoutuberController partner;
    private bool filling;

    void Awake()
    {
        originalRecetaItem.gameObject.SetActive(false);
        originalUtensilioItem.gameObject.SetActive(false);
        originalVideoTypeItem.gameObject.SetActive(false);
        recordButton.onClick.AddListener(OnButtonRecord);
        closeButton.onClick.AddListener(ButtonClose);
        shopButton.onClick.AddListener(OnButtonShop);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnCancel -= ButtonClose;
    }

    public override void In(delegate_InFinished callback = null)
    {
        base.In();

        FillData();

        if (callback != null)
            callback();

        InputEventManager.OnCancel += ButtonClose;
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        base.Out();

        if (callback != null)
            callback();
    }

    protected override void FillData()
    {
        if (Game.instance.loading)
            return;

        player = GetPlayer();
        partner = GetPartner();

        partnerGo.SetActive(partner != null);
        if (partner != null)
        {
            partnerName.text = partner.name;
            Game.instance.youtubeGen.GetPhoto(partner, (photo, data) =>
            {
                if (partnerAvatar != null)
                {
                    partnerAvatar.sprite = photo;
                }
            });
        }

        ClearItems(recetaItems);
        recetas = CocinaLibraryDAO.GetOwnedRecetas();
        for (int i = 0; i < recetas.Count; i++)
        {
            Cocina_receta receta = recetas[i];
            int index = i;
            string name = CocinaLibraryDAO.GetRecetaName(receta.Id);
            UIPopupItem item = CreateItem(originalRecetaItem, trRecetas, name, index);
            item.label.text = name;
            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    SelectReceta(index);
                }
            });
            recetaItems.Add(item);
        }
        noRecetasText.gameObject.SetActive(recetas.Count == 0);

        ClearItems(utensilioItems);
        utensilios = UtensilioDAO.GetPhysicalOwnedUtensilios().FindAll(u => u.Id_family != FamilyNotForVideos);
        for (int i = 0; i < utensilios.Count; i++)
        {
            Cocina_utensilio_data utensilio = utensilios[i];
            int index = i;
            string name = UtensilioDAO.GetUtensilioName(utensilio.Id);
            UIPopupItem item = CreateItem(originalUtensilioItem, trUtensilios, name, index);
            item.label.text = name;
            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    SelectUtensilio(index);
                }
            });
            utensilioItems.Add(item);
        }
        noUtensiliosText.gameObject.SetActive(utensilios.Count == 0);

        shopButton.gameObject.SetActive(Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.CookShop));

        selectedType = VideoMaker.VideoType.AllVideoTypes;
        selectedUtensilio = null;
        SelectReceta(recetas.Count > 0 ? 0 : -1);

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
            if (recetaItems.Count > 0)
            {
                GamepadGUIController.instance.SetFirstItem(recetaItems[0].toggle);
            }
        }
    }

    PlayerStateManager GetPlayer()
    {
        if (MultiplayerVideoPending)
        {
            return Game.instance.player[0];
        }
        PlayerStateManager selected = Game.instance.GetSelectedPlayerStateManager();
        return selected != null ? selected : Game.instance.player[0];
    }

    YoutuberController GetPartner()
    {
        if (!MultiplayerVideoPending || player == null)
        {
            return null;
        }
        int partnerId = Game.instance.player[0].id_youtuber_collection;
        if (partnerId <= 0 || partnerId == player.youtuber.GetID())
        {
            return null;
        }
        return YoutuberDAO.GetYoutuberController(partnerId);
    }

    UIPopupItem CreateItem(UIPopupItem original, Transform parent, string itemName, int index)
    {
        GameObject go = Instantiate(original.gameObject, Vector3.zero, Quaternion.identity);
        go.transform.SetParent(parent, false);
        go.name = itemName;
        go.SetActive(true);
        UIPopupItem item = go.GetComponent<UIPopupItem>();
        item.index = index;
        item.toggle.isOn = false;
        return item;
    }

    void ClearItems(List<UIPopupItem> items)
    {
        foreach (UIPopupItem item in items)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        items.Clear();
    }

    void SelectReceta(int index)
    {
        selectedReceta = index >= 0 && index < recetas.Count ? recetas[index] : null;

        filling = true;
        for (int i = 0; i < recetaItems.Count; i++)
        {
            recetaItems[i].toggle.isOn = i == index;
        }
        filling = false;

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

        filling = true;
        for (int i = 0; i < utensilioItems.Count; i++)
        {
            utensilioItems[i].toggle.isOn = i == index;
        }
        filling = false;

        utensilioImage.gameObject.SetActive(selectedUtensilio != null);
        if (selectedUtensilio != null)
        {
            utensilioImage.sprite = UtensilioDAO.GetUtensiliosImage(selectedUtensilio);
        }

        FillVideoTypes();
    }

    List<VideoMaker.VideoType> GetAvailableTypes()
    {
        List<VideoMaker.VideoType> list = new List<VideoMaker.VideoType>();
        TalentTree talents = Engine.Get().talentController.talentTree;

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

    long GetVideoItemId(VideoMaker.VideoType type)
    {
        if (type == VideoMaker.VideoType.RepasandoTecnica)
        {
            return selectedUtensilio != null ? selectedUtensilio.Id : 0;
        }
        return selectedReceta != null ? selectedReceta.Id : 0;
    }

    void FillVideoTypes()
    {
        ClearItems(typeItems);
        types = GetAvailableTypes();

        long channelId = ChannelDAO.getChannel().Id;
        for (int i = 0; i < types.Count; i++)
        {
            VideoMaker.VideoType type = types[i];
            UIPopupItem item = CreateItem(originalVideoTypeItem, trVideoTypes, type.ToString(), i);
            int done = ChannelDAO.GetNumberVideosDone(channelId, (int)GetVideoItemId(type), type);
            item.label.text = VideoMaker.GetVideoTypeName(type) + " (" + done + ")";

            // lo aprendido de los comentarios dice si la combinacion gusta
            int adecuation = VideoMaker.GetVideoTypeDAO(type) != null ? VideoMakerCocina.getVideoComboAdequation(type, GetVideoItemId(type)) : 0;
            item.label.color = adecuation > 0 ? colorGoodCombo : (adecuation < 0 ? colorBadCombo : colorNormal);

            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    SelectType(type);
                }
            });
            typeItems.Add(item);
        }

        if (!types.Contains(selectedType))
        {
            selectedType = types.Count > 0 ? types[0] : VideoMaker.VideoType.AllVideoTypes;
        }
        SelectType(selectedType);
    }

    void SelectType(VideoMaker.VideoType type)
    {
        selectedType = type;

        filling = true;
        for (int i = 0; i < typeItems.Count; i++)
        {
            typeItems[i].toggle.isOn = types[i] == type;
        }
        filling = false;

        bool valid = types.Contains(type);
        recetaVideosDone.text = valid ? ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, (int)GetVideoItemId(type), type).ToString() : string.Empty;
        recordButton.interactable = valid && player != null;
    }

    // Crea el video con la receta, los utensilios y el tipo elegidos y manda al youtuber a pensarlo
    public void OnButtonRecord()
    {
        if (!recordButton.interactable || player == null)
        {
            return;
        }

        YoutuberController maker = player.youtuber;
        VideoMaker current = Engine.Get().GetCurrentWorkingVideo(maker.GetID());
        if (current != null && !VideoMaker.CanCreateNewVideo(current.status))
        {
            UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_video_in_progress"), null);
            return;
        }

        Cocina_receta receta = selectedType == VideoMaker.VideoType.RepasandoTecnica ? null : selectedReceta;

        // el utensilio de uso 1 va primero; el otro lo pone el mejor de otro uso que tengamos
        Cocina_utensilio_data extra = null;
        if (selectedUtensilio != null)
        {
            int extraIndex = GetBestUtensilio(utensilios, selectedUtensilio);
            extra = extraIndex != -1 ? utensilios[extraIndex] : null;
        }
        Cocina_utensilio_data utensilio1 = selectedUtensilio;
        Cocina_utensilio_data utensilio2 = extra;
        if (selectedUtensilio != null && selectedUtensilio.Tipo_uso != 1 && selectedType != VideoMaker.VideoType.RepasandoTecnica)
        {
            utensilio1 = extra;
            utensilio2 = selectedUtensilio;
        }

        TComputer computer = GetComputer();

        VideoMakerCocina video = new VideoMakerCocina(selectedType, (int)ChannelDAO.getChannel().Id, maker.GetID(), receta, utensilio1, utensilio2);
        if (partner != null)
        {
            video.collaborator = partner;
            video.data.Id_interviewed = partner.GetID();
        }
        if (computer != null)
        {
            UIController.instance.pc_group_selected = computer.GetGroup();
            video.data.Id_group_pc = computer.GetGroup();
        }
        Engine.Get().videoMaker.Add(video);
        video.NextStep();

        OrderQueue order = new OrderQueue(EOrderActions.OA_CreateVideo, player, computer);
        order.playerIsActive = true;
        if (!player.EnqueueAction(order))
        {
            Engine.Get().CancelCurrentWorkingVideo(maker.GetID());
            return;
        }

        MultiplayerVideoPending = false;
        Out();
    }

    TComputer GetComputer()
    {
        int group = UIController.instance.pc_group_selected;
        TComputer computer = Game.instance.tObjects.Find(o => o is TComputer && o.GetGroup() == group) as TComputer;
        if (computer == null || !Game.instance.IsComputerFree(computer, player))
        {
            computer = Game.instance.GetRealFreeComputer(player);
        }
        return computer;
    }

    public void OnButtonShop()
    {
        if (Engine.Get().tutorial.istutorialActive)
            return;

        Out();
        UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Ingredients;
        Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
    }

    public void ButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        if (Engine.Get().tutorial.istutorialActive)
            return;

        MultiplayerVideoPending = false;
        Out();
    }
}
