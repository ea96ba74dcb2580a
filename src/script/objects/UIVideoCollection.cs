/*
 * Subclasses build their own item lists with ClearItems, AddItem and CheckItem, call FillPartner,
 * and then call FillVideoTypes. FillVideoTypes builds the type toggles from GetAvailableTypes,
 * colors them by GetTypeAdecuation and keeps selectedType among the offered types. FillPartner has
 * to run first, because subclasses read partner when listing types and the record button needs
 * player. The private filling flag is shared by these helpers: while it is set, toggle changes
 * made by code are not treated as choices. OnButtonRecord builds the video with CreateVideo,
 * registers it and queues a create-video order on the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the collection screens (games, songs, recipes) share: the lists of items to choose from, the video types
/// of what is chosen, the friend who records with us when we agreed on it, and the record button that creates the
/// video and sends the youtuber to the PC to think it.
/// </summary>
public abstract class UIVideoCollection : UIClosableScreen
{
    [Header("Video types")]
    public UIPopupItem originalVideoTypeItem;
    public Transform trVideoTypes;
    /// <summary>
    /// A type's label is colored green when its adequacy is above 0, red below 0 and white at
    /// exactly 0.
    /// </summary>
    public Color colorGoodCombo = Color.green;
    public Color colorBadCombo = Color.red;
    public Color colorNormal = Color.white;

    [Header("Partner")]
    public GameObject partnerGo;
    public Text partnerName;
    public Image partnerAvatar;

    [Header("Buttons")]
    public Button shopButton;
    public Button recordButton;
    public Button closeButton;

    private List<UIPopupItem> typeItems = new List<UIPopupItem>();
    private List<VideoMaker.VideoType> types = new List<VideoMaker.VideoType>();

    /// <summary>
    /// AllVideoTypes serves as "no type chosen"; it is never in the offered list, so selecting it
    /// disables recording.
    /// </summary>
    protected VideoMaker.VideoType selectedType = VideoMaker.VideoType.AllVideoTypes;

    protected PlayerStateManager player;
    protected YoutuberController partner;
    /// <summary>
    /// Set only while code changes toggle states, so the toggle callbacks in AddItem ignore those
    /// changes instead of calling back into a select method.
    /// </summary>
    private bool filling;

    // Hablando con un amigo se quedo en grabar juntos (la marca de cada pantalla)
    protected abstract bool MultiplayerPending { get; set; }

    protected abstract UIWebShopScreen.StoreType ShopStore { get; }

    protected abstract Text VideosDoneText { get; }

    protected abstract List<VideoMaker.VideoType> GetAvailableTypes();

    // El elemento (juego, cancion, receta, instrumento...) sobre el que va el video de ese tipo
    protected abstract long GetVideoItemId(VideoMaker.VideoType type);

    // Si el tipo gusta (> 0), aburre (< 0) o da igual con lo elegido
    protected abstract int GetTypeAdecuation(VideoMaker.VideoType type, int done);

    protected abstract VideoMaker CreateVideo(YoutuberController maker);

    // Hay lo necesario para grabar
    protected virtual bool HasSelection()
    {
        return true;
    }

    protected virtual bool CanRecord()
    {
        return HasSelection();
    }

    protected virtual bool IsCloseLocked()
    {
        // Closing is refused while the tutorial is active; OnButtonShop checks the same flag.
        return Engine.Get().tutorial.istutorialActive;
    }

    protected virtual void OnVideoRecorded()
    {
        // Runs only after the order was queued; subclasses can override it to complete a different
        // objective.
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.EscogeJuego);
    }

    protected virtual void Awake()
    {
        originalVideoTypeItem.gameObject.SetActive(false);
        // Listeners are added once here; subclasses hide their own prototypes and then call this.
        recordButton.onClick.AddListener(OnButtonRecord);
        closeButton.onClick.AddListener(ButtonClose);
        shopButton.onClick.AddListener(OnButtonShop);
    }

    protected void FillPartner()
    {
        // The player is resolved first because GetPartner compares the partner's id with this
        // player's youtuber.
        player = GetPlayer();
        partner = GetPartner();

        partnerGo.SetActive(partner != null);
        if (partner != null)
        {
            partnerName.text = partner.name;
            Game.instance.youtubeGen.GetPhoto(partner, (photo, data) =>
            {
                // The photo arrives through a callback, possibly after the screen has been
                // destroyed, and Unity's null check for destroyed objects keeps it from writing
                // into a dead image.
                if (partnerAvatar != null)
                {
                    partnerAvatar.sprite = photo;
                }
            });
        }
    }

    PlayerStateManager GetPlayer()
    {
        // When playing together is pending, player 0 always records. Otherwise the selected player
        // records, falling back to player 0.
        if (MultiplayerPending)
        {
            return Game.instance.player[0];
        }
        PlayerStateManager selected = Game.instance.GetSelectedPlayerStateManager();
        return selected != null ? selected : Game.instance.player[0];
    }

    YoutuberController GetPartner()
    {
        if (!MultiplayerPending || player == null)
        {
            return null;
        }
        // The partner id is read from player 0. A value of 0 or less, or the recording youtuber's
        // own id, means no partner.
        int partnerId = Game.instance.player[0].id_youtuber_collection;
        if (partnerId <= 0 || partnerId == player.youtuber.GetID())
        {
            return null;
        }
        return YoutuberDAO.GetYoutuberController(partnerId);
    }

    protected void ResetGamepad(UIPopupItem first)
    {
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
            if (first != null)
            {
                GamepadGUIController.instance.SetFirstItem(first.toggle);
            }
        }
    }

    // Un elemento mas de la lista: al marcarlo se elige con select
    protected UIPopupItem AddItem(List<UIPopupItem> items, UIPopupItem original, Transform parent, string itemName, string label, int index, System.Action<int> select)
    {
        GameObject go = Instantiate(original.gameObject, Vector3.zero, Quaternion.identity);
        // Passing false keeps the prototype's local layout under the new parent.
        go.transform.SetParent(parent, false);
        go.name = itemName;
        go.SetActive(true);
        UIPopupItem item = go.GetComponent<UIPopupItem>();
        item.index = index;
        // The toggle is turned off before the listener is added, so setting up the item never
        // triggers a selection.
        item.toggle.isOn = false;
        item.label.text = label;
        // The callback ignores isOn, so any change made by the user counts as choosing this item;
        // the index is the one captured when the item was added.
        item.toggle.onValueChanged.AddListener((isOn) =>
        {
            if (!filling)
            {
                select(index);
            }
        });
        items.Add(item);
        return item;
    }

    protected void ClearItems(List<UIPopupItem> items)
    {
        foreach (UIPopupItem item in items)
        {
            if (item != null)
            {
                // Items already destroyed compare equal to null in Unity and are skipped.
                Destroy(item.gameObject);
            }
        }
        items.Clear();
    }

    // Marca solo el elemento elegido sin que cuente como eleccion
    protected void CheckItem(List<UIPopupItem> items, int index)
    {
        // Because filling is set, these isOn changes do not call select again. An index of -1 or
        // one out of range leaves every toggle off.
        filling = true;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].toggle.isOn = i == index;
        }
        filling = false;
    }

    protected void FillVideoTypes()
    {
        ClearItems(typeItems);
        // typeItems[i] is built from types[i] in the same order, and SelectType relies on that to
        // set each toggle.
        types = GetAvailableTypes();

        long channelId = ChannelDAO.getChannel().Id;
        for (int i = 0; i < types.Count; i++)
        {
            VideoMaker.VideoType type = types[i];
            // The count is per channel, item and type, and appears in the label, for example
            // "Cover (3)".
            int done = ChannelDAO.GetNumberVideosDone(channelId, (int)GetVideoItemId(type), type);
            // type is declared inside the loop, so each closure selects its own type; the toggle's
            // index is ignored.
            UIPopupItem item = AddItem(typeItems, originalVideoTypeItem, trVideoTypes, type.ToString(), VideoMaker.GetVideoTypeName(type) + " (" + done + ")", i, (index) => SelectType(type));

            int adecuation = GetTypeAdecuation(type, done);
            item.label.color = adecuation > 0 ? colorGoodCombo : (adecuation < 0 ? colorBadCombo : colorNormal);
        }

        // The previous type is kept while it is still offered. Otherwise the first offered type is
        // used, for example Concert becomes Duet when a partner restricts the list to [Duet]. An
        // empty list gives AllVideoTypes.
        if (!types.Contains(selectedType))
        {
            selectedType = types.Count > 0 ? types[0] : VideoMaker.VideoType.AllVideoTypes;
        }
        // Always called, so the toggles, the count and the record button refresh even when the
        // type has not changed.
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
        VideosDoneText.text = valid ? ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, (int)GetVideoItemId(type), type).ToString() : string.Empty;
        // Recording needs an offered type, CanRecord (by default HasSelection) and a resolved
        // player.
        recordButton.interactable = valid && CanRecord() && player != null;
    }

    // Crea el video con lo elegido y manda al youtuber al ordenador a pensarlo
    public void OnButtonRecord()
    {
        // These checks repeat the ones in SelectType, so a call while recording is not allowed
        // does nothing.
        if (!recordButton.interactable || !HasSelection() || player == null)
        {
            return;
        }

        YoutuberController maker = player.youtuber;
        VideoMaker current = Engine.Get().GetCurrentWorkingVideo(maker.GetID());
        // A current video whose status does not allow starting a new one blocks recording with an
        // alert.
        if (current != null && !VideoMaker.CanCreateNewVideo(current.status))
        {
            UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_video_in_progress"), null);
            return;
        }

        // The computer is found before CreateVideo, so no video is built when every PC is busy.
        TComputer computer = GetComputer();
        if (computer == null)
        {
            UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_pc_ocupado"), null);
            return;
        }

        VideoMaker video = CreateVideo(maker);
        if (partner != null)
        {
            video.collaborator = partner;
            video.data.Id_interviewed = partner.GetID();
        }
        if (computer != null)
        {
            // Storing the group makes GetComputer prefer this PC the next time.
            UIController.instance.pc_group_selected = computer.GetGroup();
            video.data.Id_group_pc = computer.GetGroup();
        }
        Engine.Get().videoMaker.Add(video);
        // The video is registered and advanced one step before the order is queued. If the player
        // refuses the order, the working video is cancelled and the screen stays open with the
        // pending flag unchanged.
        video.NextStep();

        OrderQueue order = new OrderQueue(EOrderActions.OA_CreateVideo, player, computer);
        order.playerIsActive = true;
        if (!player.EnqueueAction(order))
        {
            Engine.Get().CancelCurrentWorkingVideo(maker.GetID());
            return;
        }

        // The pending flag is cleared only after the order has been accepted.
        MultiplayerPending = false;
        OnVideoRecorded();
        Out();
    }

    // El del puesto elegido o el mas cercano libre; uno que renderiza o sube un video no se puede usar hasta que acabe
    TComputer GetComputer()
    {
        int group = UIController.instance.pc_group_selected;
        // The PC of the previously chosen group is used while it is free. Otherwise the closest
        // free computer whose group is complete is used, and the result is null when there is
        // none.
        TComputer computer = Game.instance.tObjects.Find(o => o is TComputer && o.GetGroup() == group) as TComputer;
        if (computer == null || !IsComputerFree(computer))
        {
            computer = Game.instance.GetCloser(player, typeof(TComputer), o => Game.instance.IsPCGroupComplete(o.GetGroup()) && IsComputerFree((TComputer)o)) as TComputer;
        }
        return computer;
    }

    bool IsComputerFree(TComputer computer)
    {
        // The computer must be free for this player and must not be rendering or uploading.
        return Game.instance.IsComputerFree(computer, player) && !Game.instance.IsComputerRenderingOrUploading(computer);
    }

    public void OnButtonShop()
    {
        if (Engine.Get().tutorial.istutorialActive)
            return;

        // The shop is opened for player 0, whichever player was selected, and the store to show is
        // set before the order runs.
        Out();
        UIWebShopScreen.directOpenStore = ShopStore;
        Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
    }

    public override void ButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        if (IsCloseLocked())
            return;

        // Closing drops the pending multiplayer flag, so the next opening of the screen is solo.
        MultiplayerPending = false;
        Out();
    }
}
