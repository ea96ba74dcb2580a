using UnityEngine;

/// <summary>
/// The delivery box of the house (DeliverySystem): it appears when a purchase arrives, the player opens it
/// (TBoxGift, PlayerBoxOpenState), the item shows out of it and, once delivered, the box goes away.
/// "anim_box" is the box itself; goItem what shows when it is opened.
/// </summary>
public class BoxPresent : MonoBehaviour
{
    public TBoxGift gift;
    public GameObject goItem;
    public float timeToOpen = 1f;
    public float timeShowingItem = 2f;

    [HideInInspector]
    public bool itemShown;
    [HideInInspector]
    public GameObject goUnboxing;

    Transform animBox;
    bool appeared;
    bool opening;
    bool ended;
    float timer;

    void Awake()
    {
        animBox = transform.Find("anim_box");
        if (gift == null)
        {
            gift = GetComponentInChildren<TBoxGift>(true);
        }
        if (gift != null)
        {
            gift.box = this;
        }
        Hide();
    }

    /// <summary>
    /// A delivery arrived: the box shows up to be opened
    /// </summary>
    public void MakeAppear()
    {
        appeared = true;
        opening = false;
        itemShown = false;
        ended = false;
        timer = 0f;
        if (animBox != null)
        {
            animBox.gameObject.SetActive(true);
        }
        SetGiftClickable(true);
        if (goItem != null)
        {
            goItem.SetActive(false);
        }
    }

    /// <summary>
    /// Asked from the box menu, the player goes to open it; called again when he opens it (the animation event),
    /// the item shows and is delivered
    /// </summary>
    public void Open()
    {
        if (!appeared || itemShown)
        {
            return;
        }
        PlayerStateManager player = Game.instance.player[0];
        if (player.currentStateEnum == EPlayerStates.PS_BoxOpen)
        {
            ShowItem();
            return;
        }
        if (!opening && gift != null)
        {
            opening = player.EnqueueAction(new OrderQueue(EOrderActions.OA_BoxOpen, player, gift));
        }
    }

    public bool DidEnd()
    {
        return ended;
    }

    /// <summary>
    /// Puts the box away without opening it
    /// </summary>
    public void ResetBox()
    {
        appeared = false;
        opening = false;
        itemShown = false;
        ended = false;
        timer = 0f;
        if (goUnboxing != null && Game.instance.itemsAssigner != null)
        {
            Game.instance.itemsAssigner.DisposeFactoyItem(goUnboxing);
        }
        goUnboxing = null;
        Hide();
    }

    void Update()
    {
        if (!appeared || ended || Game.instance == null || Game.instance.player == null || Game.instance.player.Length == 0 || Game.instance.player[0] == null)
        {
            return;
        }
        PlayerStateManager player = Game.instance.player[0];

        // The player is at the box: it opens after the time of the opening
        if (opening && !itemShown)
        {
            if (player.currentStateEnum == EPlayerStates.PS_BoxOpen)
            {
                timer += Time.deltaTime;
                if (timer >= timeToOpen)
                {
                    ShowItem();
                }
            }
            else if (player.currentOrder != EOrderActions.OA_BoxOpen && !player.IsOrderEnqueued(EOrderActions.OA_BoxOpen))
            {
                // the order was cancelled: the box waits for another try
                opening = false;
                timer = 0f;
            }
            return;
        }

        if (itemShown)
        {
            timer += Time.deltaTime;
            if (timer >= timeShowingItem)
            {
                End(player);
            }
        }
    }

    void ShowItem()
    {
        itemShown = true;
        opening = true;
        timer = 0f;
        SetGiftClickable(false);
        if (goItem != null)
        {
            goItem.SetActive(true);
        }
    }

    void End(PlayerStateManager player)
    {
        ended = true;
        appeared = false;
        Complete(Engine.Get());
        Engine.Get().deliverySystem.FinishDelivery();
        Hide();
        if (player.currentAction == EPlayerActions.PA_BoxOpen)
        {
            player.currentAction = EPlayerActions.PA_None;
        }
    }

    // The item is the player's now: the engine completes its purchase by its kind
    void Complete(Engine engine)
    {
        DeliverySystem.Item item = engine.deliverySystem.currentItem;
        if (item == null)
        {
            return;
        }
        switch (item.type)
        {
            case DeliverySystem.Item.TYPE.CONSOLE: engine.CompleteConsole(); break;
            case DeliverySystem.Item.TYPE.GAME: engine.CompleteGame(); break;
            case DeliverySystem.Item.TYPE.SONG: engine.CompleteSong(); break;
            case DeliverySystem.Item.TYPE.RECETA: engine.CompleteReceta(); break;
            case DeliverySystem.Item.TYPE.INSTRUMENT: engine.CompleteInstrument(); break;
            case DeliverySystem.Item.TYPE.UTENSILIO: engine.CompleteUtensilio(); break;
            case DeliverySystem.Item.TYPE.DECORATION: engine.CompleteDeco(item.referenceDataDeco, null); break;
            case DeliverySystem.Item.TYPE.TECH: engine.CompleteTech(item.referenceDataTechGroup, null); break;
        }
    }

    void Hide()
    {
        if (animBox != null)
        {
            animBox.gameObject.SetActive(false);
        }
        SetGiftClickable(false);
        if (goItem != null)
        {
            goItem.SetActive(false);
        }
    }

    // Only a box waiting to be opened can be clicked
    void SetGiftClickable(bool value)
    {
        if (gift == null)
        {
            return;
        }
        gift.canDoClick = value;
        Collider[] colliders = gift.GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = value;
        }
    }
}
