/*
 * Copies its inspector references into static fields in Start, so static methods called from
 * anywhere can spawn and control UI: a pool of two circular menus, comment and tweet boxes cloned
 * from a template, experience particle effects, the relation status box and the mission-complete
 * banner. Start must run before any static call, because those fields, including the menu pool,
 * are null until then. Opening a menu takes the first inactive pooled menu, places it on the
 * canvas at a clamped screen position and locks camera movement until RemoveMenu hides it. A
 * mission result is staged by ShowMissionComplete or ShowMissionFailed, and Update plays it out
 * over later frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISpawner : MonoBehaviour {

    /// <summary>
    /// Parameterless callback type used for both the mission start and mission end notifications.
    /// </summary>
    public delegate void OnAnimationMisisonEnd ();

    /// <summary>
    /// Template menu; Start makes it pool slot 0 and clones it to fill the other slots.
    /// </summary>
    public GameObject originalCircularPanel;
    public Canvas canvas;
    public UIExpParticlesFX uiExpParticles;
    public UIBoxRelacioStatus uiBoxRelacioStatus;
    /// <summary>
    /// Static mirrors of the inspector fields, filled in Start so the static methods can reach
    /// these scene objects.
    /// </summary>
    static UIExpParticlesFX static_ui_expparticles;
    static UIBoxRelacioStatus static_ui_BoxRelacioStatus;

    public UIBoxComments uiBoxComments;
    static UIBoxComments static_ui_BoxComments;

    public GameObject go_misison_complete;
    public Text labelMissionName;
    public static Text static_labelMissionName;
    public Text labelComplete;
    public static Text static_labelComplete;
    static GameObject static_go_mission_complete;

    static Canvas static_Canvas;

    /// <summary>
    /// Menu pool; an array index is the handle that CreateMenu returns and that RemoveMenu and
    /// IsMenuOpen(int) accept, and an inactive GameObject marks a free slot.
    /// </summary>
    static UICircularMenu[] instances = null;
    public static Camera myCamera;
    /// <summary>
    /// Set in Start; Reset treats null as "not started yet" and returns.
    /// </summary>
    static Transform meAsParent;
    /// <summary>
    /// Stored by ShowMissionComplete and ShowMissionFailed and invoked only by
    /// MissionCompleteAnimation.
    /// </summary>
    static OnAnimationMisisonEnd callback_mission_end;
    /// <summary>
    /// Invoked and then cleared either when Update starts the banner or when a new ShowMission call
    /// replaces a still-pending success, so each stored callback runs at most once.
    /// </summary>
    static OnAnimationMisisonEnd callback_mission_start;
    /// <summary>
    /// First stage of the banner sequence: set by a successful ShowMission call and consumed by
    /// Update once the player is idle.
    /// </summary>
    static bool showMissionCompleteWhenPossible;
    /// <summary>
    /// Second stage: after the celebration trigger, Update waits for the animator to reach the
    /// celebration state before playing the banner.
    /// </summary>
    static bool waitingForCelebration;
    
    // Use this for initialization
    void Start () {

        meAsParent = transform;
        
        static_go_mission_complete = go_misison_complete;
        static_labelComplete = labelComplete;
        static_labelMissionName = labelMissionName;

        static_ui_expparticles = uiExpParticles;
        static_ui_BoxRelacioStatus = uiBoxRelacioStatus;
        static_ui_BoxComments = uiBoxComments;

        static_Canvas = canvas;
        static_Canvas = GetComponent<Canvas>();
        myCamera = static_Canvas.worldCamera;

        // The pool size is fixed at two, so at most two menus can be open at once; with both
        // active, CreateMenu returns -1.
        instances = new UICircularMenu[2];
        // convert the original
        instances[0] = originalCircularPanel.GetComponent<UICircularMenu>();
        // Deactivating the template marks slot 0 as free for GetAvailableUIWorld.
        originalCircularPanel.SetActive(false);


        // Cloning starts at index 1 because slot 0 is the template itself; each clone is parented
        // here with zero local position and rotation and the template's scale, so it renders on
        // the same canvas at the same size.
        for (int i = 1; i < instances.Length; ++i) {
            GameObject g = Instantiate(originalCircularPanel);
            g.transform.SetParent(transform);
            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = originalCircularPanel.transform.localScale;
            g.transform.localRotation = Quaternion.identity;
            instances[i] = g.GetComponent<UICircularMenu>();
            g.SetActive(false);
        }
    }


    // Update is called once per frame
    void Update() {

        // Returning while the game is loading or paused leaves the staged mission flags untouched,
        // so the banner waits rather than being lost.
        if (Game.instance == null || Engine.Get() == null || Game.instance.loading || Engine.Get().game_paused)
            return;

        PlayerStateManager player = Game.instance.player[0];
        if (player == null)
            return;

        // Example: after ShowMissionComplete(success) the flag is set; while the player is in any
        // other state nothing happens, and on the first idle frame the celebration is triggered
        // and the code switches to waiting for the animation.
        if (showMissionCompleteWhenPossible && player != null && player.currentStateEnum == EPlayerStates.PS_Idle) {
            player.TriggerCelebrateDone();
            showMissionCompleteWhenPossible = false;
            waitingForCelebration = true;
        }


        if (player.root_animator_player == null)
            return;

        AnimatorStateInfo state = player.root_animator_player.GetCurrentAnimatorStateInfo(0);
        // The banner starts only when base layer 0 is in the celebration state; the follower is
        // pinned to the player so the banner tracks them, and the clip restarts from normalized
        // time 0.
        if (waitingForCelebration && state.IsName("anim_stand_target_done")) {
            if (static_go_mission_complete != null)
            {
                UIFollowWorld follower = static_go_mission_complete.GetComponentInChildren<UIFollowWorld>(true);
                Animator animator_ = static_go_mission_complete.GetComponent<Animator>();
                if(follower != null)
                {
                    follower.target = player.transform;
                }
                if (animator_ != null) {
                    animator_.Play("AC_HUD_Mission_Completed", 0, 0);
                }

                if (callback_mission_start != null)
                    callback_mission_start();
                callback_mission_start = null;
            }
            // Cleared even when the banner object is missing, so this block does not run again on
            // every frame.
            waitingForCelebration = false;
        }

        
    }

    // Call from new mission
    public static void Reset()
    {
        if (meAsParent == null)
            return;

        // Passing true includes inactive children, so hidden clones and the template also get
        // Hide.
        UIBoxComments[] comments = meAsParent.GetComponentsInChildren<UIBoxComments>(true);
        for(int i = 0;i < comments.Length;i++)
        {
            comments[i].Hide();
        }
    }

    /// <summary>
    /// Returns the pool index of the opened menu or -1; the menu is placed at the cursor pad's
    /// screen position, not at a world point.
    /// </summary>
    public static int CreateMenu( Vector3 pos, string[] items, UICircularMenu.OnItemClicked callback, TObject queEs, bool[] clickable = null) {

        int index = -1;

        UICircularMenu uicm = GetAvailableUIWorld(ref index);

        if (uicm == null) {
            Debug.LogError("Menu null");
            return -1;
        }

        
        // The point is clamped to stay 10% of the screen width from the edges; with a width of
        // 1920, x = 50 becomes 192 and x = 1900 becomes 1728.
        var requestedDisplayPosition = UIBoxCursorPad.instance.ScreenPosition();

        var desiredMenuPosition = new Vector3(
            Mathf.Clamp(requestedDisplayPosition.x, Screen.width * .1f, Screen.width - Screen.width * .1f),
            Mathf.Clamp(requestedDisplayPosition.y, Screen.width * .1f, Screen.height - Screen.width * .1f), 0);

        // Activating before Create also marks the slot busy, so a nested CreateMenu call gets the
        // other slot.
        uicm.gameObject.SetActive(true);

        Vector2 position;
        // convert mouse click to canvas coordinates. canvasRect is the RectTransform of your Canvas
        RectTransformUtility.ScreenPointToLocalPointInRectangle(static_Canvas.transform as RectTransform, desiredMenuPosition, static_Canvas.worldCamera, out position);

        // Screen point to canvas-local point to world position, so the menu lands under the cursor
        // for the canvas's camera setup.
        uicm.transform.position = static_Canvas.transform.TransformPoint(position);

        
        uicm.Create(  items, true, callback, queEs, clickable );

        // Camera movement stays locked until RemoveMenu closes a menu that was actually open.
        Game.instance.cameras.mainCamera.GetComponent<CameraMove>().CanMoveCamera(false);
        // Menu Abierto actualmente


        return index;
    }


    /// <summary>
    /// An empty item list returns -1 before a slot is taken, so no empty menu is shown; the forced
    /// sprite and label are passed on to Create.
    /// </summary>
    public static int CreateMenu(Vector3 pos, UICircularMenu.MenuData[] items, UICircularMenu.OnItemClicked callback, TObject queEs, Sprite _force_sprite = null, string _force_label = null, bool isHudPos = false) {

        if (items.Length == 0)
            return -1;

        int index = -1;

        UICircularMenu uicm = GetAvailableUIWorld(ref index);

        if (uicm == null) {
            Debug.LogError("Menu null");
            return -1;
        }



        Vector3 requestedDisplayPosition;


        // From the large menu, the anchor is the gamepad cursor's first world corner (the
        // bottom-left one in Unity's order), projected to screen space with the HUD canvas camera.
        if (isHudPos)
        {
            //when we come from big menu,we need to calculate position in a different way
            var v3Corners = new Vector3[4];
            RectTransform item_parent = GamepadGUIController.instance.cursor;
            item_parent.GetWorldCorners(v3Corners);

            requestedDisplayPosition = UIController.instance.canvasHUD.worldCamera.WorldToScreenPoint(v3Corners[0]);
        }
        else
        {
            requestedDisplayPosition = UIBoxCursorPad.instance.ScreenPosition();
        }

        var desiredMenuPosition = new Vector3(
            Mathf.Clamp(requestedDisplayPosition.x, Screen.width * .1f, Screen.width - Screen.width * .1f),
            Mathf.Clamp(requestedDisplayPosition.y, Screen.width * .1f, Screen.height - Screen.width * .1f), 0);

        uicm.gameObject.SetActive(true);

        Vector2 position;
        // convert mouse click to canvas coordinates. canvasRect is the RectTransform of your Canvas
        RectTransformUtility.ScreenPointToLocalPointInRectangle(static_Canvas.transform as RectTransform, desiredMenuPosition, static_Canvas.worldCamera, out position);

        uicm.transform.position = static_Canvas.transform.TransformPoint(position);

        uicm.Create(items, true, callback, queEs, _force_sprite, _force_label);

        Game.instance.cameras.mainCamera.GetComponent<CameraMove>().CanMoveCamera(false);

        return index;
    }


    /// <summary>
    /// The default -1 hides every pooled menu; any other value must be a valid pool index.
    /// </summary>
    public static void RemoveMenu(int i = -1) {

        bool wasActive = false ;

        if (i == -1) {
        
            for(int j = 0;j < instances.Length; j++) {

                if (instances[j] == null)
                    continue;

                // The OR makes the camera unlock if any menu was open.
                wasActive |= instances[j].gameObject.activeSelf;
                instances[j].gameObject.SetActive(false);
            }

        }
        else {
        
            wasActive = instances[i].gameObject.activeSelf;
            instances[i].gameObject.SetActive(false);
        }

        // The camera is unlocked only when a menu was actually closed and the camera chain exists,
        // so calling this with nothing open leaves the lock state as it is.
        if (wasActive && Game.instance.cameras != null && Game.instance.cameras.mainCamera != null && Game.instance.cameras.mainCamera.GetComponent<CameraMove>() != null) {
            
            Game.instance.cameras.mainCamera.GetComponent<CameraMove>().CanMoveCamera(true);
        }

    }
    

    /// <summary>
    /// Returns the lowest-index inactive menu; index is written only on success, so the caller's -1
    /// survives when the pool is full.
    /// </summary>
    static UICircularMenu GetAvailableUIWorld(ref int index) {
    
        for(int i = 0;i < instances.Length; ++i) {

            if (instances[i].gameObject.activeSelf)
                continue;

            index = i;
            return instances[i];

        }

        return null;
    }


    public static bool IsMenuOpen () {
    
        for (int i = 0; i < instances.Length; ++i) {

            if (instances[i].gameObject.activeSelf)
                return true;
        }

        return false;
    }


    /// <summary>
    /// Returns the lowest-index active menu, skipping empty slots, or null when none is open.
    /// </summary>
    public static UICircularMenu GetActiveMenu() {

        for (int i = 0; i < instances.Length; ++i) {

            if (instances[i] == null) continue;

            if (instances[i].gameObject.activeSelf)
                return instances[i];
        }

        return null;
    }


    /// <summary>
    /// Out-of-range indices, including -1, and empty slots return false.
    /// </summary>
    public static bool IsMenuOpen(int index) {

        if (index >= 0 && index < instances.Length && instances[index] != null) {

            return instances[index].gameObject.activeSelf ;
        }

        return false;
    }



    public static void HideRelationBox() {

        if (static_ui_BoxRelacioStatus != null) {
            static_ui_BoxRelacioStatus.Dismiss();
        }
    }
    
    public static void ShowRelationBox() {

        if (static_ui_BoxRelacioStatus == null)
            return;

        // Refreshing the data before activation means the box first appears with current values.
        static_ui_BoxRelacioStatus.CheckData();
        static_ui_BoxRelacioStatus.gameObject.SetActive(true);
    }


    public static void ShowCommentsBox (DAO.Video v, int youtuber) {

        if (static_ui_BoxComments == null)
            return;
        
        // Each call clones the template box under the same parent and marks the clone as spawned;
        // the template itself is never shown, and Reset hides the clones.
        GameObject new_object_to_spawn = (GameObject)GameObject.Instantiate(static_ui_BoxComments.gameObject, static_ui_BoxComments.transform.parent);
        UIBoxComments tmp2 = new_object_to_spawn.GetComponent<UIBoxComments>();
        if (tmp2 != null) {
            tmp2.spawned = true;
            tmp2.Show(v, youtuber);
        }
        new_object_to_spawn.SetActive(true);
    }

    public static void showTweetBox (string literal, PlayerStateManager player, float time) {

        if (static_ui_BoxComments == null)
            return;

        // Uses the same cloning path as ShowCommentsBox, but fills the clone with ShowTweet.
        GameObject new_object_to_spawn = (GameObject)GameObject.Instantiate(static_ui_BoxComments.gameObject, static_ui_BoxComments.transform.parent);
        UIBoxComments box = new_object_to_spawn.GetComponent<UIBoxComments>();
        if (box != null) {
            box.spawned = true;
            box.ShowTweet(literal, player);
        }
        new_object_to_spawn.SetActive(true);
    }
    

    public static void StartExpFX(Vector3 worldPosition, ParticleFX.OnAnimFinish _callback, YoutubersEnums.FXType type, GameObject destination = null, bool down = false ,string t = "") {
        


        if (static_ui_expparticles != null) {
            // Publish, exposure and content effects are added only while their matching slider is
            // active; otherwise nothing is added and _callback is not called here.
            switch (type) {
                case YoutubersEnums.FXType.publish:
                    if (UIController.instance.uiGame.publicationslider.IsActive()) {
                        static_ui_expparticles.Add(type, worldPosition, destination, _callback, down);
                    }
                    break;
                case YoutubersEnums.FXType.exposure:
                    if (UIController.instance.uiGame.eventslider.IsActive()) {
                        static_ui_expparticles.Add(type, worldPosition, destination, _callback, down);
                    }
                    break;
                case YoutubersEnums.FXType.content:
                    if (UIController.instance.uiGame.contentslider.IsActive()) {
                        static_ui_expparticles.Add(type, worldPosition, destination, _callback, down);
                    }
                    break;
                case YoutubersEnums.FXType.carisma:
                    // Charisma is the only type that passes the extra flag and the text t.
                    static_ui_expparticles.Add(type, worldPosition, destination, _callback, down, true, t);
                    break;
                default:
                    static_ui_expparticles.Add(type, worldPosition, destination, _callback, down);
                    break;
            }
        }
        else {
            // Without a particle system the callback runs at once, so a caller waiting on it still
            // continues.
            if (_callback != null) { _callback(); }
        }
    }

    public static void StartGUIExpFX(GameObject Origin, GameObject destination, YoutubersEnums.FXType type, ParticleFX.OnAnimFinish _callback = null) {

        //Canvas needs to be on if FX is going to start
        static_Canvas.enabled = true;

        if (static_ui_expparticles != null) {

            static_ui_expparticles.Add(Origin, destination, type, _callback);
        }
        else {
            if (_callback != null) { _callback(); }
        }
    }

    public static void ShowMissionComplete(string localizedText = "_mission_completed", OnAnimationMisisonEnd _callback = null, bool isSuccess = true, OnAnimationMisisonEnd _callback_start = null, string localizedTitle = "_mission_completed")
    {
        if (showMissionCompleteWhenPossible) // ponemos este if para asegurarnos de que llamamos solo 1 vez al callback de inicio si se llama dos seguidas sin haber pasado aun la primera pantalla de mission complete
        {
            // Flushes the start callback of a success that has not played yet before this call
            // overwrites it.
            if(callback_mission_start != null)
                callback_mission_start();
            callback_mission_start = null;
        }

        if (static_labelComplete != null)
            static_labelComplete.text = LocaleManager.getLiteral(isSuccess?localizedTitle:"_mission_failed");
        if (static_labelMissionName != null)
            static_labelMissionName.text = LocaleManager.getLiteral(localizedText).ToUpper();

        callback_mission_end = _callback;
        callback_mission_start = _callback_start;
        waitingForCelebration = false;
        // With isSuccess false the flag ends false, so Update never plays the banner; only the
        // labels and callbacks change.
        showMissionCompleteWhenPossible = isSuccess;
    }

    /// <summary>
    /// Same body as ShowMissionComplete; with the default isSuccess of false it sets the labels and
    /// callbacks but does not schedule the banner.
    /// </summary>
    public static void ShowMissionFailed(string localizedText = "_mission_not_complete", OnAnimationMisisonEnd _callback = null, bool isSuccess = false, OnAnimationMisisonEnd _callback_start = null, string localizedTitle = "_mission_not_complete") {
        if (showMissionCompleteWhenPossible) // ponemos este if para asegurarnos de que llamamos solo 1 vez al callback de inicio si se llama dos seguidas sin haber pasado aun la primera pantalla de mission complete
        {
            if (callback_mission_start != null)
                callback_mission_start();
            callback_mission_start = null;
        }

        if (static_labelComplete != null)
            static_labelComplete.text = LocaleManager.getLiteral(isSuccess ? localizedTitle : "_mission_failed");
        if (static_labelMissionName != null)
            static_labelMissionName.text = LocaleManager.getLiteral(localizedText).ToUpper();

        callback_mission_end = _callback;
        callback_mission_start = _callback_start;
        waitingForCelebration = false;
        showMissionCompleteWhenPossible = isSuccess;
    }

    /// <summary>
    /// The end callback is not cleared, so each call runs it again.
    /// </summary>
    public static void MissionCompleteAnimation()
    {
        if (callback_mission_end != null) {
            callback_mission_end();
        }
    }

    /// <summary>
    /// Triggers the celebration and the banner immediately, without waiting for idle or for the
    /// animation state, and leaves the start callback alone; a null manager falls back to the
    /// staged ShowMissionComplete path with only the text passed on.
    /// </summary>
    public static void ForceCelebrationAnimation(PlayerStateManager managerToCelebrate, string localizedText = "_mission_completed", bool isSuccess = true, string localizedTitle = "_mission_completed") {
        if (managerToCelebrate != null) {
            if (static_labelComplete != null)
                static_labelComplete.text = LocaleManager.getLiteral(isSuccess ? localizedTitle : "_mission_failed");
            if (static_labelMissionName != null)
                static_labelMissionName.text = LocaleManager.getLiteral(localizedText).ToUpper();

            managerToCelebrate.TriggerCelebrateDone();

            if (static_go_mission_complete != null) {
                UIFollowWorld follower = static_go_mission_complete.GetComponentInChildren<UIFollowWorld>(true);
                Animator animator_ = static_go_mission_complete.GetComponent<Animator>();
                if (follower != null) {
                    follower.target = managerToCelebrate.transform;
                }
                if (animator_ != null) {
                    animator_.Play("AC_HUD_Mission_Completed", 0, 0);
                }
            }
        }
        else {
            ShowMissionComplete(localizedText);
        }
    }


}
