/*
 * Callbacks that put props into a character's hands, take them away and fire object animations
 * while its animations play. They work on the parent PlayerStateManager's currentObject or
 * currentState. Start caches that PlayerStateManager and a PlayerCustomizer, and many handlers
 * then check iAmRoot, so only the instance on the object named root_smr acts. Console handlers
 * forward to a ConsolePlay on currentObject, and freezer handlers spawn and destroy dish or drink
 * copies. Gift, purse and mando handlers take items from Game.instance.itemsAssigner and return
 * them through DisposeFactoyItem.
 */
using UnityEngine;

public class CharacterAnimationEventsHandler : MonoBehaviour
{
    PlayerStateManager player;
    PlayerCustomizer customizer;
    bool iAmRoot;

    /// <summary>
    /// Hold the most recent dish and drink copies. Each attach should be followed by its detach,
    /// because a second attach replaces the reference and only the newer copy is then destroyed.
    /// </summary>
    GameObject copydish;
    GameObject copydrink;

    public void OnPrizeRecieved()
    {
        // Returns when no game or place is loaded yet.
        if (Game.instance == null || Game.instance.place == null)
        {
            return;
        }

        if (Game.instance.place is PrizeGiveAway)
        {
            PrizeGiveAway pa = Game.instance.place as PrizeGiveAway;
            // PrizeGiveAway.prize picks the prize to show and must be below prizes.Length: with
            // three prizes, an index of 2 shows the third and 3 shows none.
            if (pa.prizes != null && pa.prizes.Length > PrizeGiveAway.prize)
                pa.prizes[PrizeGiveAway.prize].SetActive(true);
        }
    }

    private void Start()
    {
        // Searches this object and its ancestors, so the component can sit below the
        // PlayerStateManager in the hierarchy.
        player = GetComponentInParent<PlayerStateManager>();
        customizer = GetComponentInParent<PlayerCustomizer>();
        if (customizer == null)
        {
            customizer = gameObject.GetComponent<PlayerCustomizer>();
        }
        // True only when this object is named root_smr; guarded handlers return at once otherwise,
        // which leaves other instances of this component inert.
        iAmRoot = gameObject.name == "root_smr";

    }

    /// <summary>
    /// Moves the console's real mando into the hand through Grab, and OnAnimationEventLeavePad
    /// returns it through Leave. Returns when currentObject has no ConsolePlay.
    /// </summary>
    public void OnAnimationEventGrabPad()
    {
        if (!iAmRoot || player.currentObject == null) return;

        ConsolePlay cp = player.currentObject.gameObject.GetComponent<ConsolePlay>();
        if (cp == null) return;

        cp.Grab(player);
    }
    /// <summary>
    /// Puts a duplicate of the mando in the hand through GrabCopy and leaves the original in place;
    /// OnAnimationEventLeavePadCopy destroys the duplicate.
    /// </summary>
    public void OnAnimationEventGrabPadCopy()
    {
        if (!iAmRoot || player.currentObject == null) return;

        ConsolePlay cp = player.currentObject.gameObject.GetComponent<ConsolePlay>();
        if (cp == null) return;

        cp.GrabCopy(player);
    }
    //! Se llama desde animacion player mando
    public void OnAnimationEventLeavePadCopy()
    {
        if (!iAmRoot || player.currentObject == null) return;

        ConsolePlay cp = player.currentObject.gameObject.GetComponent<ConsolePlay>();
        if (cp == null) return;

        cp.LeaveCopy();
    }

    //! Se llama desde animacion player mando
    public void OnAnimationEventLeavePad()
    {
        if (!iAmRoot || player.currentObject == null) return;

        ConsolePlay cp = player.currentObject.gameObject.GetComponent<ConsolePlay>();
        if (cp == null) return;

        cp.Leave();
    }

    /* BASE BOOK TSHELVESBOOK */

    public void OnAnimationGrabBook()
    {
        if (!iAmRoot || player == null || player.currentObject == null) return;

        // Hands a book from the TShelvesBooks in currentObject to the player, and
        // OnAnimationLeaveBook undoes it with RestoreBook. Other object types are ignored.
        if (player.currentObject is TShelvesBooks)
        {
            TShelvesBooks tsb = (TShelvesBooks)player.currentObject;
            if (tsb != null)
            {
                tsb.SetBookToPlayer(player);
            }
        }
    }

    public void OnAnimationLeaveBook()
    {
        if (!iAmRoot || player == null || player.currentObject == null) return;

        if (player.currentObject is TShelvesBooks)
        {
            TShelvesBooks tsb = (TShelvesBooks)player.currentObject;
            if (tsb != null)
            {
                tsb.RestoreBook();

            }
        }
    }


    public void OnAnimationGrabMobile()
    {
        // Acts only when currentObject is a TMobile; OnAnimationLeaveMobile calls LeaveMobile to
        // undo it.
        if (!iAmRoot || player == null || player.currentObject == null || !(player.currentObject is TMobile)) return;

        (player.currentObject as TMobile).SetToPlayer(player);
    }


    public void OnAnimationLeaveMobile()
    {
        if (!iAmRoot || player == null || player.currentObject == null || !(player.currentObject is TMobile)) return;

        (player.currentObject as TMobile).LeaveMobile();
    }

    /// <summary>
    /// The iPad and portable handlers below require currentObject to carry a ConsolePlay, since
    /// they call it without checking.
    /// </summary>
    public void OnAnimationEventGrabiPad()
    {
        if (!iAmRoot || player.currentObject == null) return;

        player.currentObject.gameObject.GetComponent<ConsolePlay>().GrabIpad(player);
    }

    public void OnAnimationEventGrabiPadCopy()
    {
        if (!iAmRoot || player.currentObject == null) return;

        player.currentObject.gameObject.GetComponent<ConsolePlay>().GrabIpadCopy(player);
    }

    //! Se llama desde animacion player mando
    public void OnAnimationEventLeaveiPadCopy()
    {
        if (!iAmRoot || player.currentObject == null) return;

        player.currentObject.gameObject.GetComponent<ConsolePlay>().LeaveTabletCopy();
    }

    //! Se llama desde animacion player mando
    public void OnAnimationEventLeaveiPad()
    {
        if (!iAmRoot || player.currentObject == null) return;

        // The iPad leave and the portable leave both go through LeaveNonPad, which restores the
        // pose saved by GrabIpad or GrabPortable.
        player.currentObject.gameObject.GetComponent<ConsolePlay>().LeaveNonPad();
    }

    //! Se llama desde animacion player mando
    public void OnAnimationEventLeavePortableCopy()
    {
        if (!iAmRoot || player.currentObject == null) return;

        player.currentObject.gameObject.GetComponent<ConsolePlay>().LeavePortableCopy();
    }


    //! Se llama desde animacion player mando
    public void OnAnimationGrabPortableCopy()
    {
        if (!iAmRoot || player.currentObject == null) return;

        player.currentObject.gameObject.GetComponent<ConsolePlay>().GrabPortableCopy(player);
    }

    public void OnAnimationGrabPortable()
    {
        if (!iAmRoot || player.currentObject == null) return;

        player.currentObject.gameObject.GetComponent<ConsolePlay>().GrabPortable(player);
    }

    public void OnAnimationLeavePortable()
    {
        if (!iAmRoot || player.currentObject == null) return;

        player.currentObject.gameObject.GetComponent<ConsolePlay>().LeaveNonPad();
    }


    /* END BASE BOOK TSHELVESBOOK */


    public void OnAnimationEventOpenBox()
    {
        // Runs on every instance, not only root_smr, and requires Game.instance.box to be set.
        Game.instance.box.Open();
    }

    public void OnAnimationShowItem()
    {
    }

    public void OnAnimationEventShowMenu()
    {

    }

    public void OnAnimationOpenFreezer()
    {
        if (!iAmRoot)
            return;

        if (player == null || player.currentObject == null)
            return;


        // Fires the open trigger on the held object's Animator if it has one;
        // OnAnimationCloseFreezer fires close on the same object.
        Animator ani = player.currentObject.GetComponent<Animator>();

        if (ani)
            ani.SetTrigger("open");

    }

    public void OnAnimationCloseFreezer()
    {
        if (!iAmRoot)
            return;


        Animator ani = player.currentObject.GetComponent<Animator>();

        if (ani)
            ani.SetTrigger("close");

        // Uses the PlayerStateManager on the direct parent, not the cached player. For a friend,
        // the current action resets to PA_None once the freezer closes.
        if (transform.parent.GetComponent<PlayerStateManager>().isFriend)
        {

            transform.parent.GetComponent<PlayerStateManager>().currentAction = EPlayerActions.PA_None;

        }
        else if (transform.parent.GetComponent<AI_Colaborator>() != null)
        {
        }
    }

    public void OnAnimationAttachDish()
    {
        if (!iAmRoot)
            return;

        if (player.currentObject == null || !(player.currentObject is TFreezer) || (player.currentObject as TFreezer).prefabDish == null)
            return;

        // Spawns a fresh copy of the TFreezer's prefabDish on each call; OnAnimationDetachDish
        // destroys it.
        copydish = GameObject.Instantiate((player.currentObject as TFreezer).prefabDish);
        Transform hand = player.GetComponentInChildren<BipedBones>().handBoneR;
        if (copydish != null)
        {
            // With worldPositionStays false, the prefab's local pose is applied relative to the
            // right hand bone instead of keeping the spawn position.
            copydish.transform.SetParent(hand, false);
            copydish.gameObject.SetActive(true);
        }
    }

    public void OnAnimationDetachDish()
    {
        if (!iAmRoot)
            return;

        if (copydish != null)
        {
            Destroy(copydish);
        }
    }

    public void OnAnimationAttachDrink()
    {
        if (!iAmRoot || player == null || player.currentObject == null || !(player.currentObject is TFreezer) || (player.currentObject as TFreezer).prefabDrink == null)
            return;

        // Same pattern as the dish: the copy is kept in copydrink and destroyed by
        // OnAnimationDetachDrink.
        copydrink = GameObject.Instantiate((player.currentObject as TFreezer).prefabDrink);
        Transform hand = player.GetComponentInChildren<BipedBones>().handBoneR;
        if (copydrink != null)
        {
            copydrink.transform.SetParent(hand, false);
            copydrink.gameObject.SetActive(true);
        }
    }

    public void OnAnimationDetachDrink()
    {
        if (!iAmRoot)
            return;

        if (copydrink != null)
        {
            Destroy(copydrink);
        }
    }


    public void OnAnimationWalkStep()
    {
        if (!iAmRoot)
            return;


    }

    public void EventMomPay()
    {


    }

    //Expressions

    public void PlayFaceAnimation(string name)
    {

        // Does nothing without a customizer or an expression Animator.
        if (customizer == null)
        {
            return;
        }

        Animator anim = customizer.GetAnimatorExpression();
        if (anim == null)
            return;

        // Layer 0 and normalized time 0 restart the named state from its first frame, even if it
        // is already playing.
        anim.Play(name, 0, 0f);
    }


    //END EXPRESSIONS

    //! PLAYER STEAL PC
    public void OnAnimationEventGrapMonitor()
    {
        if (player == null || player.currentState == null || !(player.currentState is PlayerStealPC))
            return;

        PlayerStealPC psp = player.currentState as PlayerStealPC;
        TMonitor mon = psp.GetOriginalMonitor();
        if (mon == null)
            return;

        // The original monitor is hidden and handed to the AI_Mom on the player, which must exist.
        // A copy from the PlayerStealPC state is shown in the left hand instead.
        mon.gameObject.SetActive(false);

        player.gameObject.GetComponent<AI_Mom>().monitorToSteal = mon;


        GameObject copy = psp.GetMonitorCopy();
        Transform t = player.GetComponentInChildren<BipedBones>().handBoneL;
        // SetParent keeps the world pose, so the next lines reset position, rotation and scale to
        // sit exactly on the bone.
        copy.transform.SetParent(t);
        copy.transform.localPosition = Vector3.zero;
        copy.transform.localRotation = Quaternion.identity;
        copy.transform.localScale = Vector3.one;
        copy.gameObject.SetActive(true);
    }
    //! Called from mom gives monitor animation
    public void OnAnimationEventDropMonitor()
    {
        if (player == null || !(player.currentState is PlayerGiveMonitorState))
            return;


        PlayerGiveMonitorState pgm = player.currentState as PlayerGiveMonitorState;
        TMonitor mon = pgm.GetOriginalMonitor();
        if (mon == null)
            return;

        // Shows the original again, then destroys the hand-held copy, which must be the left hand
        // bone's first child.
        mon.gameObject.SetActive(true);


        Transform copy = player.GetComponentInChildren<BipedBones>().handBoneL.GetChild(0);
        if (!copy)
            return;

        GameObject.Destroy(copy.gameObject);
    }

    /// <summary>
    /// FEMALE GIFT
    /// </summary>

    GameObject flowers;

    public void OnShowGift()
    {
        if (player == null)
            return;

        // Taken from the itemsAssigner factory by key, and returned by OnHideGift through
        // DisposeFactoyItem rather than Destroy.
        flowers = Game.instance.itemsAssigner.GetFactoryItem("flowers");
        flowers.transform.SetParent(player.GetComponentInChildren<BipedBones>().handBoneR);
        // Fixed offsets seat the flowers in the right hand, and local scale is reset to one
        // relative to the bone.
        flowers.transform.localPosition = new Vector3(-0.08f, 0.019f, -0.012f);
        flowers.transform.localRotation = Quaternion.Euler(68.4064f, 252.0466f, 258.5111f);
        flowers.transform.localScale = Vector3.one;
    }
    GameObject goPurse;
    public void EventAnimationShowPurse()
    {
        if (player == null)
            return;

        // Same factory pattern in the left hand; EventAnimationHidePurse gives it back.
        goPurse = Game.instance.itemsAssigner.GetFactoryItem("purse");

        goPurse.transform.SetParent(player.GetComponentInChildren<BipedBones>().handBoneL);
        goPurse.transform.localPosition = Vector3.zero;
        goPurse.transform.localRotation = Quaternion.Euler(69.92911f, 0f, 0f);
        goPurse.transform.localScale = Vector3.one;
    }

    public void EventAnimationHidePurse()
    {

        if (goPurse)
        {
            Game.instance.itemsAssigner.DisposeFactoyItem(goPurse);
        }
    }

    public void OnHideGift()
    {
        if (!flowers)
            return;

        Game.instance.itemsAssigner.DisposeFactoyItem(flowers);
    }

    GameObject goMandoPC;

    public void EventGrabMandoPC()
    {
        if (player == null) return;

        // Unlike the gift and purse, the mando is activated explicitly and parented to the padBone
        // reached through PlayerCustomizer.smc.root.
        goMandoPC = Game.instance.itemsAssigner.GetFactoryItem("mando");
        goMandoPC.SetActive(true);
        goMandoPC.transform.SetParent(player.gameObject.GetComponent<PlayerCustomizer>().smc.root.GetComponent<BipedBones>().padBone);

        goMandoPC.transform.localPosition = new Vector3(0.01798999f, 0.005001247f, -0.0009973277f);
        goMandoPC.transform.localRotation = Quaternion.Euler(27.37397f, 95.35004f, 136.6579f);
    }

    public void EventLeaveMandoPC()
    {

        // Disposes whatever goMandoPC last held, so EventGrabMandoPC must have run first.
        Game.instance.itemsAssigner.DisposeFactoyItem(goMandoPC);
    }


    public void EventHideArrow()
    {
        // Requires currentObject to be a TComputer. Its remaining lifetime is set by how many
        // times this has run, a count kept in savegame Arrow_times.
        TComputer tc = player.currentObject as TComputer;
        float finalDurability = tc.GetRemainingLifetime();
        float maxDurability = tc.GetLifeTimeRepair();
        // At or above the repair maximum, count 0 clamps the lifetime to the maximum, count 1 to
        // half of it, and count 2 keeps it. Below the maximum, or past count 2, it drops to 0.
        // Example: maximum 100, remaining 100 and count 1 give min(50, 100) = 50.
        if (finalDurability >= maxDurability && Engine.Get().savegameData.Arrow_times <= 2)
        {
            if (Engine.Get().savegameData.Arrow_times == 0)
            {
                tc.SetRemainingLifetime(Mathf.Min(maxDurability, finalDurability));
            }
            else if (Engine.Get().savegameData.Arrow_times == 1)
            {
                tc.SetRemainingLifetime(Mathf.Min(maxDurability / 2.0f, finalDurability));
            }
        }
        else
        {
            tc.SetRemainingLifetime(0.0f);
        }

        Engine.Get().savegameData.Arrow_times += 1;
        // Transform.Find with a plain name looks only at direct children, so arrow_flecha must be
        // one.
        gameObject.transform.Find("arrow_flecha").gameObject.SetActive(false);
    }

    //! Llamado por animacion
    public void ShowLevelupFX()
    {
        // Requires player and its goLevelUp to be set; this only turns the effect on.
        player.goLevelUp.SetActive(true);
    }
}
