/*
 * Drives one character in the scene through a finite state machine: Initialize fills a table that
 * maps each EPlayerStates value to a state object built with this manager, and ChangeState exits
 * the current state and enters the new one. Orders come in through EnqueueAction, which applies
 * per-kind duplicate rules and a limit of four queued orders. Each frame, Update sets animator
 * parameters and playback speed, hides the body on floors above the active one, ends finished
 * orders, and calls CheckQueue to make the first active queued order current. It then runs the
 * current state's OnUpdate. The Pause, Resume and Cancel methods switch orders between active,
 * paused and removed and fire the instance events, while the static events broadcast social and
 * minigame happenings to every listener. Initialize must run before Update does any order work,
 * because it creates stateList and actionQueue; the autoInit path calls it on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using DAO;

public class PlayerStateManager : MonoBehaviour, IPausable
{

    /// <summary>
    /// Static events are shared by every instance, so a subscriber hears them no matter which
    /// player raised them; each is raised through the matching OnEvent_ helper near the end of the
    /// class.
    /// </summary>
    public static event Action<int> event_MetWithSomeone;
    public static event Action<int> event_AskedDate;
    public static event Action<int> event_IncreaseToFriend;
    /// <summary>
    /// Every enabled instance subscribes to this in OnEnable, so one raised score reaches all
    /// active players, and each keeps its own maximum in maxMinigameScoreInScene.
    /// </summary>
    public static event Action<int> event_MinigameCompleteWithScore;
    public static event Action<int> event_IncreasedRelation;
    public static event Action<int> event_TalkedWith;
    public static event Action<int> event_DancedWith;
    public static event Action event_startedMinigame;

    [HideInInspector]
    public List<PlayerTalkState.ETalkSubject> subs;
    /// <summary>
    /// Holds the running BreakIdleCoroutine so that EnableBreakIdle can stop the previous run
    /// before it starts a new one.
    /// </summary>
    Coroutine _breakCoroutine;
    /// <summary>
    /// Loop condition of BreakIdleCoroutine; DisableBreakIdle clears it, and the coroutine ends on
    /// its next frame after sending every part back to break index 0.
    /// </summary>
    bool canBreakIdle;
    [Header("Animator controller")]
    public float animatorBreakIdleWaitTime = 10;
    /// <summary>
    /// Threshold that BreakIdleCoroutine reads each frame; because it is a field, a running
    /// coroutine picks up a new value written by a later EnableBreakIdle.
    /// </summary>
    float breakIdle_Calculated = 10;

    #region Animators

    /// <summary>
    /// Cache for the Animator on the "root_smr" object; it stays null until a lookup succeeds.
    /// </summary>
    Animator _root_animator_player;
    public Animator root_animator_player
    {
        // The first access tries the direct child named "root_smr", then falls back to scanning
        // every descendant, inactive ones included. When both fail the cache stays null, so the
        // search runs again on the next access, and Update keeps returning early until an animator
        // is found.
        get
        {
            if (_root_animator_player == null)
            {

                //	It takes long time to find 
                Transform t = transform.Find("root_smr");

                //if it havent found the object try to find the object anywere
                if (t == null)
                {
                    // The true argument includes inactive objects, and the result also contains
                    // this object's own transform; the first name match wins.
                    Transform[] tt = GetComponentsInChildren<Transform>(true);
                    if (tt != null)
                    {
                        for (int k = 0; k < tt.Length; k++)
                        {
                            if (tt[k].name == "root_smr")
                            {
                                t = tt[k];
                                break;
                            }
                        }
                    }
                }

                if (t != null)
                {
                    // If the matched object has no Animator, the cache stays null and the search
                    // is repeated on later accesses.
                    _root_animator_player = t.gameObject.GetComponent<Animator>();
                }
            }
            return _root_animator_player;
        }
    }


    Animator _animator;

    Animator _animatorExpression;
    /// <summary>
    /// Resolves the facial animator from the eye bone of the BipedBones found under the first
    /// child. GetChild(0) needs at least one child to exist, and a missing BipedBones or eye bone
    /// leaves the cache null so the lookup is retried on the next access.
    /// </summary>
    public Animator animatorExpression
    {
        get
        {
            if (_animatorExpression == null)
            {

                //	It takes long time to find 
                Transform t = transform.GetChild(0);

                //if it havent found the object try to find the object anywere
                if (t)
                {
                    BipedBones bb = t.GetComponentInChildren<BipedBones>();
                    if (bb != null)
                    {
                        if (bb.eyeBone)
                        {
                            _animatorExpression = bb.eyeBone.GetComponent<Animator>();
                        }
                    }
                }
            }
            return _animatorExpression;
        }
    }

    /// <summary>
    /// Built once on first access and never rebuilt, so animators added to the hierarchy later are
    /// not driven by the Animator helpers below.
    /// </summary>
    Animator[] _animatorParts;
    /// <summary>
    /// Collects the Animators under this object that are not named "emoticon", "bubble" or
    /// "root_smr", then appends root_animator_player as the last entry. The root animator is left
    /// out by name so that it appears only once, through the lookup that also searches inactive
    /// children. The appended entry can be null, which is why every loop over this array checks
    /// each element.
    /// </summary>
    public Animator[] animatorParts
    {
        get
        {
            if (_animatorParts == null)
            {
                List<Animator> animators = new List<Animator>();
                // Without the true argument, GetComponentsInChildren skips inactive objects, so
                // parts that are inactive at first access are left out for good.
                Animator[] aaaa = GetComponentsInChildren<Animator>();
                for (int i = 0; i < aaaa.Length; i++)
                {
                    if (aaaa[i].gameObject.name != "emoticon" &&
                        aaaa[i].gameObject.name != "bubble" &&
                        aaaa[i].gameObject.name != "root_smr")
                    {
                        animators.Add(aaaa[i]);
                    }
                }

                animators.Add(root_animator_player);
                // The getter always produces an array, possibly one holding a single null entry,
                // so callers only have to check the elements.
                _animatorParts = animators.ToArray();
            }
            return _animatorParts;
        }
    }

    /// <summary>
    /// Resets the break-idle selector to 0 on every part so the character starts in its plain idle.
    /// </summary>
    public void InitAnimator()
    {
        AnimatorSetInteger("Break_Idle_Index", 0);
    }

    /// <summary>
    /// The key is used only in the error message, to identify which animator call hit the problem.
    /// </summary>
    public bool CheckAnimatorState(string key)
    {
        if (animatorParts == null)
        {
            Debug.LogError("CheckAnimatorState, animator parts is null (" + key + ")");
            return false;
        }
        return true;
    }

    #region AnimatorFunctions
    /// <summary>
    /// Any trigger other than "idle" clears canBreakIdle, so a running break-idle coroutine stops
    /// on its next frame instead of interrupting the new animation.
    /// </summary>
    public void AnimatorSetTrigger(string trigger)
    {
        if (!CheckAnimatorState("speed"))
        {
            return;
        }
        if (!trigger.Equals("idle"))
        {
            DisableBreakIdle();
        }
        // The same trigger is sent to every part so that body, clothes and root animators stay in
        // step.
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null)
            {
                animatorParts[i].SetTrigger(trigger);
            }
        }
    }

    /// <summary>
    /// Called from Update every frame with the speed computed from the engine's time settings.
    /// </summary>
    public void SetAnimatorSpeed(float _speed)
    {
        if (!CheckAnimatorState("speed"))
        {
            return;
        }
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null)
            {
                animatorParts[i].speed = _speed;
            }
        }
    }

    public void AnimatorSetBool(string key, bool value)
    {
        if (!CheckAnimatorState(key))
        {
            return;
        }
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null)
            {
                animatorParts[i].SetBool(key, value);
            }
        }
    }

    public void AnimatorSetInteger(string key, int value)
    {
        if (!CheckAnimatorState(key))
        {
            return;
        }
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null)
            {
                animatorParts[i].SetInteger(key, value);
            }
        }
    }
    public void AnimatorSetFloat(string key, float value)
    {
        if (!CheckAnimatorState(key))
        {
            return;
        }
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null)
            {
                animatorParts[i].SetFloat(key, value);
            }
        }
    }
    /// <summary>
    /// Plays the state only on parts that are initialized and contain a state with that name on the
    /// given layer, so parts without the state are skipped rather than asked to play a missing one;
    /// nt is the normalized start time.
    /// </summary>
    public void AnimatorPlay(string anim, int layer = 0, float nt = 0.0f)
    {
        if (!CheckAnimatorState(anim.ToString()))
        {
            return;
        }
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null &&
                animatorParts[i].isInitialized &&
                animatorParts[i].HasState(layer, Animator.StringToHash(anim)))
            {
                animatorParts[i].Play(anim, layer, nt);
            }
        }
    }
    /// <summary>
    /// Same as the string overload, but anim is already a state hash and is passed to HasState and
    /// Play unchanged.
    /// </summary>
    public void AnimatorPlay(int anim, int layer = 0, float nt = 0.0f)
    {
        if (!CheckAnimatorState(anim.ToString()))
        {
            return;
        }
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null &&
                animatorParts[i].isInitialized &&
                animatorParts[i].HasState(layer, anim))
            {
                animatorParts[i].Play(anim, layer, nt);
            }
        }
    }
    /// <summary>
    /// Clears a pending trigger on every part; CancelCurrentAction uses this so that freezer
    /// triggers left over from an exit-house sequence do not fire later.
    /// </summary>
    public void AnimatorResetTrigger(string trigger)
    {
        if (!CheckAnimatorState(trigger))
        {
            return;
        }
        for (int i = 0; i < animatorParts.Length; i++)
        {
            if (animatorParts[i] != null)
            {
                animatorParts[i].ResetTrigger(trigger);
            }
        }
    }

    /// <summary>
    /// Celebrates only while the root animator's current layer 0 state is tagged "idle"; during any
    /// other animation the call does nothing. root_animator_player must already be resolved,
    /// because it is used here without a null check.
    /// </summary>
    public void TriggerCelebrateLevel()
    {
        if (root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("idle"))
        {
            AnimatorSetTrigger("hurra");
        }
    }

    public void TriggerCelebrateDone()
    {
        AnimatorSetTrigger("targetdone");
    }

    public void TriggerLevel()
    {
        AnimatorSetTrigger("levelup");
    }

    /// <summary>
    /// Entry point that restarts the break-idle timer each time the character enters idle.
    /// </summary>
    public void OnAnimatorIdleEnter()
    {
        EnableBreakIdle();
    }

    /// <summary>
    /// Example: with a wait time of 10 and a random factor of 1.1 the threshold is 11, so a
    /// non-main player starts the coroutine; a main player gets 11 / 3 ≈ 3.67, which is at most 10,
    /// so the method returns without starting it. canBreakIdle is set first, so an early return
    /// still lets a coroutine already running keep going with the new threshold.
    /// </summary>
    void EnableBreakIdle()
    {
        canBreakIdle = true;
        breakIdle_Calculated = animatorBreakIdleWaitTime * UnityEngine.Random.Range(0.75f, 1.25f);
        if (IsMainPlayer)
        {
            breakIdle_Calculated /= 3;
        }
        if (breakIdle_Calculated <= 10)
        {
            return;
        }
        // Stopping the old coroutine first keeps exactly one timer per character, so break
        // animations are not fired twice.
        if (_breakCoroutine != null)
        {
            StopCoroutine(_breakCoroutine);
        }
        _breakCoroutine = StartCoroutine(BreakIdleCoroutine());
    }


    void DisableBreakIdle()
    {
        canBreakIdle = false;
    }

    /// <summary>
    /// First resets the trigger and sets index 0 on every part. It then adds Time.deltaTime each
    /// frame; when the total reaches breakIdle_Calculated it picks a random break animation, fires
    /// it on all parts and restarts the count. Once canBreakIdle turns false it fires the
    /// transition with index 0 so every part returns to plain idle.
    /// </summary>
    IEnumerator BreakIdleCoroutine()
    {
        float timeCount = 0;
        for (int j = 0; j < animatorParts.Length; j++)
        {
            if (animatorParts[j] != null)
            {
                animatorParts[j].ResetTrigger("Break_Idle_Transition");
                animatorParts[j].SetInteger("Break_Idle_Index", 0);
            }
        }

        while (canBreakIdle)
        {
            if (timeCount >= breakIdle_Calculated)
            {
                // The integer overload of Random.Range excludes its upper bound, so newIndex is 1,
                // 2 or 3, and 0 stays reserved for plain idle.
                int newIndex = UnityEngine.Random.Range(1, 4);
                for (int j = 0; j < animatorParts.Length; j++)
                {
                    if (animatorParts[j] != null)
                    {
                        animatorParts[j].SetInteger("Break_Idle_Index", newIndex);
                        animatorParts[j].SetTrigger("Break_Idle_Transition");
                    }
                }
                timeCount = 0;
            }
            // The timer uses Time.deltaTime and not the animator speed set in Update, so the wait
            // is in real game-loop seconds even when animations run faster.
            timeCount += Time.deltaTime;
            yield return null;
        }
        for (int j = 0; j < animatorParts.Length; j++)
        {
            if (animatorParts[j] != null)
            {
                animatorParts[j].SetTrigger("Break_Idle_Transition");
                animatorParts[j].SetInteger("Break_Idle_Index", 0);
            }
        }
    }

    #endregion
    #endregion

    /// <summary>
    /// Initialize resets this to PS_Idle before calling ChangeState with it, so a value set in the
    /// inspector does not survive initialization.
    /// </summary>
    [Header("States")]
    public EPlayerStates initialStateEnum = EPlayerStates.PS_Idle;

    #region MAIN SCENE VARIABLES
    [Header("Order")]
    public EOrderActions currentOrder = EOrderActions.OA_None;

    //Keep in this queue unfinished actions (due to OutOfEnergy or OutOfHunger - talkState references this to do the BreakRelation automatically)
    public List<OrderQueue> actionQueue;

    [Header("Action")]
    public EPlayerActions _currentAction;
    /// <summary>
    /// The setter copies the old value into lastAction on every assignment, even when the new value
    /// is the same.
    /// </summary>
    public EPlayerActions currentAction
    {
        get
        {
            return _currentAction;
        }

        set
        {
            lastAction = _currentAction;
            _currentAction = value;
        }
    }

    /// <summary>
    /// Cleared whenever a video order is cancelled, either a current one about a vlog or a queued
    /// OA_CreateVideo order.
    /// </summary>
    public bool hasDoneVlog = false;

    public EPlayerActions lastAction;
    #endregion

    /// <summary>
    /// Updated only by ChangeState, which stores the outgoing value in previousStateEnum before
    /// replacing it.
    /// </summary>
    public EPlayerStates currentStateEnum = EPlayerStates.PS_Idle;

    public EPlayerStates previousStateEnum = EPlayerStates.PS_Idle;


    #region REFERENCES

    [Header("References")]
    public bool autoInit = false;
    /// <summary>
    /// ChangeState and Update call GetAgent on this without a null check, so it must be assigned
    /// before Initialize runs.
    /// </summary>
    public CharacterMoveTo chrMoveto;
    public PlayerCustomizer customizer;

    public UIBubble uiBubble;

    public GameObject goLevelUp;


    //1-v-1
    public CameraWebCamRealtimeRT cameraWebVlog, cameraWebUnboxing, cameraWebInterview;
    #endregion

    #region DATA

    [Header("Data")]
    public YoutuberController youtuber = null;
    /// <summary>
    /// Written by GoTo together with didUpdateGoToPosition; no navigation starts here.
    /// </summary>
    public Vector3 gotoPosition;
    /// <summary>
    /// Copied from the order that CheckQueue makes current, at the end of CheckQueue.
    /// </summary>
    public PlayerStateManager targetPlayer = null;
    /// <summary>
    /// Set by GoTo and by the OA_WalkTo case in CheckQueue to flag a new destination.
    /// </summary>
    public bool didUpdateGoToPosition = false;
    public bool playerIsActive = false;
    /// <summary>
    /// Pushed to the animator's "hasDrink" bool every frame in Update; GiveDrink sets it and
    /// DisposeDrink clears it.
    /// </summary>
    public bool hasDrink = false;
    [Space(5f)]
    public AI_Base currentAI;
    /// <summary>
    /// Together with isCollaborator this decides IsMainPlayer; the autoInit path in Update sets it
    /// to true after initializing.
    /// </summary>
    public bool isFriend = false;
    /// <summary>
    /// Collaborators count as tired below 20 energy in Update like the main player, while plain
    /// friends never do.
    /// </summary>
    public bool isCollaborator = false;
    [Space(5f)]
    public bool isMom = false;
    public bool isXaxa = false;
    public bool isTechnician = false;
    public bool isArrow = false;
    /// <summary>
    /// Gives this character NavMeshAgent avoidance priority 1 in Update, so other agents steer
    /// around it.
    /// </summary>
    public bool isSegurata = false;
    public bool isVIP = false;

    [Space(5f)]
    //SELL
    public bool sellsStuff = false;
    //type 0 : consoles
    //type 1 : games
    //type 2 : tops
    //type 3 : pants
    //type 4 : shoes
    //type 5 : decos
    public int sellType = -1;
    public int questNumber;
    public int completedQuest;
    public UnityEngine.Sprite caratulaGameForSell;
    public Decoration_item rewardDeco;
    public Cloth_item rewardCloth;
    public Gaming_platform consoleForSell;
    public Gaming_game gameForSell;

    [Space(5f)]
    public bool isStoryNPC = false;
    /// <summary>
    /// Created by SetAsStoryNPC; OnDestroy cancels it when it has data but is not active.
    /// </summary>
    public Story npcStory;

    /// <summary>
    /// Stays -1 until Initialize assigns it; the autoInit path passes -1 to Initialize.
    /// </summary>
    public int youtuberID = -1;
    /// <summary>
    /// Set by CollectionEnter from the order's id_youtuber_video.
    /// </summary>
    public int id_youtuber_collection;

    #endregion

    #region HOOKS
    [Header("Hooks")]
    //hook that is used to make rest
    public Transform HookExtern1;
    //hook that is used to eat
    public Transform HookExtern2;
    public Transform HookExtern3;
    public Transform HookExtern4;
    public Transform HookExtern5;
    public Transform HookExtern6;


    [Header("special Hooks")]
    //Used to set the drink gameObject in scene that you can grab
    public GameObject goDrink;
    /// <summary>
    /// Replaced by a new factory item on every GiveMicro call.
    /// </summary>
    public GameObject goMicro;
    /// <summary>
    /// ShowAlertSign fetches an item only while this is null, so repeated calls do not stack signs;
    /// HideAlertSign detaches it and clears the reference.
    /// </summary>
    public GameObject goAlertSign;


    public Transform goInstrument;

    //explicit codeflow for walking to places
    public Transform goToTransform;

    #endregion

    /// <summary>
    /// Public as well, so it can be written directly; the currentOrderQueue property only passes
    /// the value through.
    /// </summary>
    public OrderQueue _currentOrderQueue;
    public OrderQueue currentOrderQueue
    {
        get
        {
            return _currentOrderQueue;
        }
        set
        {
            _currentOrderQueue = value;
        }
    }
    public PlayerSoundManager soundManager;


    #region INTERACTION_VARS
    [Header("Interactions")]
    //use this to store the object that is used to interact with the player
    public TObject currentObject;
    public GameObject monitorToGive;
    //current talk subject
    public PlayerTalkState.ETalkSubject talkSubject = PlayerTalkState.ETalkSubject.anything;
    //current kind of talk
    public int talkAdequation = PlayerTalkState.ParseKindOfTalk(PlayerTalkState.EKindOfTalk.Appropiate);
    public bool hasGamePresentation = false;
    public int gamePresentationID = -1;
    /// <summary>
    /// Reset to 0 in Initialize.
    /// </summary>
    public int timesTalkedInCurrentAppearence;

    /// <summary>
    /// Compared in Update with Game.instance.currentActiveFloor; while this is greater, the
    /// character's renderers and head and pad bones are hidden.
    /// </summary>
    public int currentFloor = 0;

    //Exam
    public bool canGoToExam = false;

    /// <summary>
    /// Created empty in Initialize; HasCompletedMarketMiniMissions reads it and OnDestroy calls
    /// DestroyController on each entry.
    /// </summary>
    public List<EventMiniGameController> eventMinigameController;

    //Concert public minigame
    public ConciertoPublicoSpot concertPublicSpot;

    /// <summary>
    /// Assigned from outside; nothing in this class plays it.
    /// </summary>
    public ParticleSystem fxcorazoncitos;

    #endregion

    #region PROPERTIES
    /// <summary>
    /// True for any character that is neither friend nor collaborator; it controls store flags, the
    /// break-idle divisor and the tired check.
    /// </summary>
    public bool IsMainPlayer
    {
        get { return !isFriend && !isCollaborator; }
    }
    #endregion
    #region CONSTANTS
    public const float DISTANCE_TALK = 0.6f;
    public const float DISTANCE_BLACKMARKET = 2f;

    //default movement speed
    public const float defaultSpeed = 1.54f;
    #endregion
    #region PRIVATE VARIABLES
    /// <summary>
    /// Filled by SetUpColliders; SetColliders does nothing until then.
    /// </summary>
    Collider[] colliders;
    public OutlineObject[] outlines;

    #endregion
    /// <summary>
    /// Seconds of engine delta_time spent with nothing to do; CheckIdle accumulates it, and it is
    /// reset when an order is taken or an automatic eat or rest order is queued.
    /// </summary>
    float timeIdle = 0;
    /// <summary>
    /// Set when an eat order is issued automatically, or when another youtuber eats a specific food
    /// from its order.
    /// </summary>
    public bool autoEat = false;
    public Food_data foodToEat;


    public GameObject estropajo;

    GameObject listener_temp;

    /// <summary>
    /// Static, so the counter is shared by every player and order ids do not repeat across players;
    /// the first id handed out is 1.
    /// </summary>
    private static int orderId = 0;

    //current state of the player. Updated once per frame in FSM logic fade
    public BasePlayerState currentState;

    //as our FSM is implemented using a hastable, states are stored here
    Hashtable stateList;

    public enum CollectioType { Games, Consoles }

    //state variables (freezed or pause state)
    BipedBones bipedBones = null;

    /// <summary>
    /// Cleared in Initialize; while it is true, Update returns before doing any work.
    /// </summary>
    bool pause = false;

    /// <summary>
    /// Returns null until SetUpColliders has run.
    /// </summary>
    public BipedBones GetBipedbones()
    {
        return bipedBones;
    }

    /// <summary>
    /// Filled by UpdateRenderers with every SkinnedMeshRenderer, inactive ones included; the
    /// floor-hiding code in Update switches these on and off.
    /// </summary>
    Renderer[] allRenderers;
    /// <summary>
    /// Sets up colliders.
    /// </summary>
    public void SetUpColliders()
    {
        bipedBones = gameObject.GetComponentInChildren<BipedBones>();
        bool vlogValue = false;
        if (youtuberID == Game.instance.GetEngine().youtuber.GetID())
        {
            vlogValue = true;
        }
        colliders = bipedBones.AddColliders(vlogValue);
        outlines = gameObject.GetComponentsInChildren<OutlineObject>();
    }
    /// <summary>
    /// Switches every body collider on or off together.
    /// </summary>
    public void SetColliders(bool value)
    {
        if (colliders == null)
        {
            return;
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = value;
        }
    }

    /// <summary>
    /// The highest minigame score reported through the static event while this player was enabled;
    /// Initialize resets it to 0.
    /// </summary>
    public int maxMinigameScoreInScene = 0;

    [HideInInspector]
    public float pendingCollaboratorSalary = 0;

    [HideInInspector]
    public float pendingCollaboratorDuration = 0;

    /// <summary>
    /// Initializein done once, immediately after player is created.
    /// resets states, loads human data
    /// </summary>
    public void Initialize(int _id)
    {
        pause = false;
        canGoToExam = false;
        isMom = false;
        isXaxa = false;
        initialStateEnum = EPlayerStates.PS_Idle;
        gameForSell = null;
        rewardDeco = null;
        rewardCloth = null;
        consoleForSell = null;
        maxMinigameScoreInScene = 0;
        timesTalkedInCurrentAppearence = 0;
        youtuberID = _id;
        // If the looked-up controller belongs to the engine's current youtuber, it is replaced by
        // the engine's own instance, so this player and the engine share the same controller
        // object.
        youtuber = YoutuberDAO.GetYoutuberController(youtuberID);
        if (youtuber != null)
        {
            if (youtuber.GetID() == Game.instance.GetEngine().youtuber.GetID())
            {
                youtuber = Game.instance.GetEngine().youtuber;
            }
        }
        currentFloor = 0;
        // Registers for pause notifications; OnDestroy removes this entry again.
        Game.instance.AddPausableElement(this);
        stateList = new Hashtable();
        eventMinigameController = new List<EventMiniGameController>();
        actionQueue = new List<OrderQueue>();
        #region FILL STATES HASHTABLE
        stateList.Add(EPlayerStates.PS_Walk, new PlayerWalkingState(this));
        stateList.Add(EPlayerStates.PS_Idle, new PlayerIdleState(this));
        stateList.Add(EPlayerStates.PS_ComputerUse, new PlayerComputerUseState(this));
        stateList.Add(EPlayerStates.PS_BedUse, new PlayerUseBedState(this));
        stateList.Add(EPlayerStates.PS_ClosetUse, new PlayerClosetUseState(this));
        stateList.Add(EPlayerStates.PS_ConsoleUse, new PlayerConsoleUseState(this));
        stateList.Add(EPlayerStates.PS_Study, new PlayerStudyState(this));
        stateList.Add(EPlayerStates.PS_UseMobile, new PlayerUseMobileState(this));
        stateList.Add(EPlayerStates.PS_PhoneCall, new PlayerPhoneCallState(this));
        stateList.Add(EPlayerStates.PS_UseFreezer, new PlayerUseFreezerState(this));
        stateList.Add(EPlayerStates.PS_UseTablet, new PlayerUseTabletState(this));
        stateList.Add(EPlayerStates.PS_Talk, new PlayerTalkState(this));
        stateList.Add(EPlayerStates.PS_Dance, new PlayerDanceState(this));
        stateList.Add(EPlayerStates.PS_PrepareParty, new PlayerPreparePartyState(this));
        stateList.Add(EPlayerStates.PS_BoxOpen, new PlayerBoxOpenState(this));
        stateList.Add(EPlayerStates.PS_ExitHouse, new PlayerExitHouseState(this));
        stateList.Add(EPlayerStates.PS_Drink, new PlayerDrinkState(this));
        stateList.Add(EPlayerStates.PS_UsePortable, new PlayerUsePortableState(this));
        stateList.Add(EPlayerStates.PS_Butaca, new PlayerButacaState(this));
        stateList.Add(EPlayerStates.PS_Speech, new PlayerSpeechState(this));
        stateList.Add(EPlayerStates.PS_GuitarUse, new PlayerGuitarUseState(this));
        stateList.Add(EPlayerStates.PS_StandThink, new PlayerStandThink(this));
        stateList.Add(EPlayerStates.PS_Bronca, new PlayerBroncaState(this));
        stateList.Add(EPlayerStates.PS_Congratulate, new PlayerCongratulateState(this));
        stateList.Add(EPlayerStates.PS_Paga, new PlayerPagaState(this));
        stateList.Add(EPlayerStates.PS_StealPC, new PlayerStealPC(this));
        stateList.Add(EPlayerStates.PS_Present, new PlayerPresentState(this));
        stateList.Add(EPlayerStates.PS_GiveMonitor, new PlayerGiveMonitorState(this));
        stateList.Add(EPlayerStates.PS_AskDate, new PlayerAskDateState(this));
        stateList.Add(EPlayerStates.PS_AskEngage, new PlayerAskEngageState(this));
        stateList.Add(EPlayerStates.PS_AskCollaboration, new PlayerAskCollaborationState(this));
        stateList.Add(EPlayerStates.PS_Flirt, new PlayerFlirtState(this));
        stateList.Add(EPlayerStates.PS_Kiss, new PlayerKissState(this));
        stateList.Add(EPlayerStates.PS_BreakPartner, new PlayerBreakCollaboratorState(this));
        stateList.Add(EPlayerStates.PS_Gift, new PlayerGiftRelationState(this));
        stateList.Add(EPlayerStates.PS_Hug, new PlayerHugState(this));
        stateList.Add(EPlayerStates.PS_AskRelation, new PlayerAskRelationState(this));
        stateList.Add(EPlayerStates.PS_BreakRelation, new PlayerBreakRelationState(this));
        stateList.Add(EPlayerStates.PS_SuperKiss, new PlayerSuperKissState(this));
        stateList.Add(EPlayerStates.PS_Selfie, new PlayerSelfieState(this));
        stateList.Add(EPlayerStates.PS_Tweet, new PlayerTweetState(this));
        stateList.Add(EPlayerStates.PS_Mobile, new PlayerMobileState(this));
        stateList.Add(EPlayerStates.PS_DanceGangnam, new PlayerDanceGangnamState(this));
        stateList.Add(EPlayerStates.PS_PlayConvention, new PlayerPlayConventionState(this));
        stateList.Add(EPlayerStates.PS_InterviewConvention, new PlayerInterviewState(this));
        stateList.Add(EPlayerStates.PS_Collection, new PlayerCollectionState(this));
        stateList.Add(EPlayerStates.PS_EnterHouse, new PlayerEnterHouseState(this));
        stateList.Add(EPlayerStates.PS_Repair, new PlayerRepairState(this));
        stateList.Add(EPlayerStates.PS_Clean, new PlayerCleanState(this));
        stateList.Add(EPlayerStates.PS_ArrowIn, new PlayerArrowInState(this));
        stateList.Add(EPlayerStates.PS_ArrowOut, new PlayerArrowOutState(this));
        stateList.Add(EPlayerStates.PS_ArrowShot, new PlayerArrowShotState(this));
        stateList.Add(EPlayerStates.PS_Pose, new PlayerPoseForPhotoState(this));
        stateList.Add(EPlayerStates.PS_PhotocallExit, new PlayerExitPhotocallState(this));
        stateList.Add(EPlayerStates.PS_Recreativa, new PlayerRecreativaState(this));
        stateList.Add(EPlayerStates.PS_RecordVlog, new PlayerRecordVlogState(this));
        stateList.Add(EPlayerStates.PS_RecordInterview, new PlayerRecordInterview(this));
        stateList.Add(EPlayerStates.PS_PlayComputerDuo, new PlayerPlayPcDuo(this));
        stateList.Add(EPlayerStates.PS_PlayConsoleDuo, new PlayerPlayConsoleDuo(this));
        stateList.Add(EPlayerStates.PS_PlayPortableDuo, new PlayerPlayPortableDuo(this));
        stateList.Add(EPlayerStates.PS_PlayTabletDuo, new PlayerPlayTabletDuo(this));
        stateList.Add(EPlayerStates.PS_ComputerUseAuto, new PlayerComputerUseAutoState(this));
        stateList.Add(EPlayerStates.PS_ComputerPlayAuto, new PlayerComputerPlayAutoState(this));
        stateList.Add(EPlayerStates.PS_ConsolePlayAuto, new PlayerConsolePlayAutoState(this));
        stateList.Add(EPlayerStates.PS_PortablePlayAuto, new PlayerPortablePlayAutoState(this));
        stateList.Add(EPlayerStates.PS_TabletPlayAuto, new PlayerTabletPlayAutoState(this));
        stateList.Add(EPlayerStates.PS_PlayMusic, new PlayerPlayMusicState(this));
        stateList.Add(EPlayerStates.PS_PublicConcert, new PlayerConcertPublicState(this));
        stateList.Add(EPlayerStates.PS_EndConcertPlayer, new PlayerEndConcertState(this));
        stateList.Add(EPlayerStates.PS_PlayMusicDuo, new PlayerPlayMusicDuoState(this));
        stateList.Add(EPlayerStates.PS_PlayMusicAuto, new PlayerPlayMusicAutoState(this));
        stateList.Add(EPlayerStates.PS_CreateMusic, new PlayerCreateMusicState(this));
        stateList.Add(EPlayerStates.PS_HouseCocina, new PlayerHouseCocinaState(this));
        stateList.Add(EPlayerStates.PS_HouseCocinaAuto, new PlayerHouseCocinaStateAuto(this));
        stateList.Add(EPlayerStates.PS_HouseCocinaDuo, new PlayerHouseCocinaStateDuo(this));
        stateList.Add(EPlayerStates.PS_HouseCocinaTecnica, new PlayerHouseCocinaStateTecnica(this));
        stateList.Add(EPlayerStates.PS_HouseCocinaTecnicaAuto, new PlayerHouseCocinaStateTecnicaAuto(this));
        stateList.Add(EPlayerStates.PS_CreateRecetaAuto, new PlayerCreateRecetaAuto(this));
        stateList.Add(EPlayerStates.PS_StandAngry, new PlayerStandAngry(this));
        #endregion
        // The first access to animatorParts usually happens here; logWarnings is turned off on
        // each part so that parameters a part does not define do not flood the console when the
        // helpers set them on every part.
        foreach (Animator a in animatorParts)
        {
            if (a != null)
            {
                a.logWarnings = false;
            }
            else
            {
                Debug.LogWarning("Warning! animator in animatorParts NULL");
            }
        }
        InitAnimator();
        SetUpColliders();
        // Each Cloth receives every capsule collider of the body, so the simulated cloth collides
        // with the character's bones; this needs colliders from SetUpColliders and therefore must
        // run after it.
        Cloth[] allClothes = GetComponentsInChildren<Cloth>();
        foreach (Cloth cloth in allClothes)
        {
            List<CapsuleCollider> listCapsulas = new List<CapsuleCollider>();
            List<SphereCollider> listSpheres = new List<SphereCollider>();
            foreach (Collider c in colliders)
            {
                if (c is CapsuleCollider)
                {
                    listCapsulas.Add(c as CapsuleCollider);
                }
                else if (c is SphereCollider)
                {
                    listSpheres.Add(c as SphereCollider);
                }
            }
            cloth.capsuleColliders = listCapsulas.ToArray();
        }
        UpdateRenderers();

        // Sex value 1 is treated as female; any other value, or a missing youtuber, leaves the
        // character male.
        bool male = true;
        if (youtuber != null)
        {
            if (youtuber.data.Sex == 1)
            {
                male = false;
            }
        }

        AnimatorSetBool("isMacho", male);

        // Always enters PS_Idle, because initialStateEnum was reset at the start of this method.
        ChangeState(initialStateEnum);

        if (youtuber != null)
        {
            // Done last, so the controller only receives a fully initialized manager.
            youtuber.SetPlayerStateManager(this);
        }
    }

    /// <summary>
    /// Reading Renderer.materials gives per-renderer material instances, so setting _VisibleThrough
    /// affects only this character. Only materials using either of the game's two shaders are
    /// changed.
    /// </summary>
    public void UpdateRenderers()
    {
        allRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; allRenderers != null && i < allRenderers.Length; i++)
        {
            Renderer r = allRenderers[i];
            for (int j = 0; j < r.materials.Length; j++)
            {
                if (r.materials[j].shader == Game.instance.myShader || r.materials[j].shader == Game.instance.myShaderDoubleSided)
                {
                    r.materials[j].SetInt("_VisibleThrough", 0);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the maximum: with a stored 40, a report of 55 raises it to 55 and a later 30 leaves it
    /// at 55.
    /// </summary>
    private void PlayerStateManager_event_MinigameCompleteWithScore(int obj)
    {
        if (obj > maxMinigameScoreInScene)
        {
            maxMinigameScoreInScene = obj;
        }
    }

    /// <summary>
    /// The subscription follows the component's enabled state, so a disabled player does not record
    /// scores.
    /// </summary>
    private void OnEnable()
    {
        event_MinigameCompleteWithScore += PlayerStateManager_event_MinigameCompleteWithScore;
    }

    private void OnDisable()
    {
        event_MinigameCompleteWithScore -= PlayerStateManager_event_MinigameCompleteWithScore;
    }

    /// <summary>
    /// The sign is parented with worldPositionStays false and then reset to local zero, identity
    /// and unit scale, so it sits at the character's origin.
    /// </summary>
    public void ShowAlertSign()
    {
        if (goAlertSign == null)
        {
            goAlertSign = Game.instance.itemsAssigner.GetFactoryItem("player_alert_sign");
            if (goAlertSign)
            {
                goAlertSign.SetActive(true);
                goAlertSign.transform.SetParent(transform, false);
                goAlertSign.transform.localPosition = Vector3.zero;
                goAlertSign.transform.localRotation = Quaternion.identity;
                goAlertSign.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Deactivates and detaches the sign and drops the reference, so the next ShowAlertSign fetches
    /// a new item.
    /// </summary>
    public void HideAlertSign()
    {
        if (goAlertSign != null)
        {
            goAlertSign.SetActive(false);
            goAlertSign.transform.SetParent(null);
            goAlertSign = null;
        }
    }

    /// <summary>
    /// Fetches a new microphone item and attaches it to the right hand bone at the local origin.
    /// customizer.smc.root must hold a BipedBones, because it is used without a check.
    /// </summary>
    public void GiveMicro()
    {
        goMicro = Game.instance.itemsAssigner.GetFactoryItem("micro");
        if (goMicro)
        {
            goMicro.SetActive(true);
            goMicro.transform.SetParent(customizer.smc.root.GetComponent<BipedBones>().handBoneR);
            goMicro.transform.localPosition = Vector3.zero;
            goMicro.transform.localRotation = Quaternion.identity;
            goMicro.transform.localScale = Vector3.one;
        }
        else
        {
            Debug.LogError("Micro was not given");
        }
    }

    /// <summary>
    /// Like GiveMicro, but the item sits at a small fixed offset in the right hand. hasDrink
    /// becomes true only when the factory returns an item.
    /// </summary>
    public void GiveDrink()
    {
        goDrink = Game.instance.itemsAssigner.GetFactoryItem("vasotubo");
        if (goDrink)
        {
            hasDrink = true;
            goDrink.SetActive(true);
            goDrink.transform.SetParent(customizer.smc.root.GetComponent<BipedBones>().handBoneR);
            goDrink.transform.localPosition = new Vector3(-0.05f, 0f, -0.031f);
            goDrink.transform.localRotation = Quaternion.Euler(0, 0, 0);
            goDrink.transform.localScale = Vector3.one;
        }
        else
        {
            Debug.LogError("Drink was not given");
        }
    }
    /// <summary>
    /// Only deactivates the item and keeps the reference; hasDrink is cleared even when no drink
    /// was held.
    /// </summary>
    public void DisposeDrink()
    {
        if (goDrink)
        {
            goDrink.SetActive(false);
        }
        hasDrink = false;
    }

    /// <summary>
    /// Change the state of the player. THIS IS THE IMPORTANT FUNCTION
    /// </summary>
    /// <param name="newState">New state.</param>
    public void ChangeState(EPlayerStates newState)
    {
        if (newState == EPlayerStates.PS_None)
        {
            newState = EPlayerStates.PS_Idle;
        }
        previousStateEnum = currentStateEnum;
        currentStateEnum = newState;
        if (currentState != null)
        {
            currentState.OnExitState();
        }
        // isStopped is only written when the agent sits on a NavMesh, because Unity rejects that
        // call for an agent that is not on a mesh.
        if (chrMoveto.GetAgent().isOnNavMesh)
        {
            chrMoveto.GetAgent().isStopped = true;
        }
        if (stateList.ContainsKey(newState))
        {
            currentState = stateList[newState] as BasePlayerState;
            currentState.OnEnterState();
        }
        else
        {
            // By this point currentStateEnum has already changed and the old state has exited,
            // while currentState still holds the old object.
            Debug.LogError("RED CODE! STATE IS NOT CONTAINED IN STATES LIST");
        }
    }

    /// <summary>
    /// Sets the target destination using transform only
    /// </summary>
    /// <param name="pos">Position.</param>
    public void GoTo(Vector3 pos)
    {
        gotoPosition = pos;
        currentAction = EPlayerActions.PA_Goto;
        didUpdateGoToPosition = true;
    }

    #region IPausable implementation

    public void OnPause()
    {
        //was paused
    }

    public void OnResum()
    {
        //was unpaused
    }
    #endregion

    /// <summary>
    /// Remembers whether the renderers are currently shown, so Update walks the renderer list only
    /// when the visibility actually changes and not every frame.
    /// </summary>
    bool lastWasEnabled = true;

    #region UTILS
    /// <summary>
    /// Looks at the current order first and then at the queue, so an order counts whether it is
    /// running or waiting.
    /// </summary>
    public bool IsOrderEnqueued(EOrderActions order)
    {
        if (currentOrderQueue != null && currentOrderQueue.order == order)
        {
            return true;
        }
        if (actionQueue.Find(q => q.order == order) != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Per-instance order lifecycle events: pause, resume (with the youtuber id), queued, ended,
    /// and cancelled (with the order id).
    /// </summary>
    public event Action event_OrderPaused;
    public event Action<long> event_OrderResumed;
    public event Action<OrderQueue> event_OrdererQueued;
    public event Action<OrderQueue> event_OrdererEnded;
    public event Action<int> event_OrderCancelled;


    /// <summary>
    /// For gaming channels the engine is paused if it is running, and the camera transition is
    /// chosen by comparing the target's exact runtime type name with TCollectionGames, so
    /// subclasses take the second transition. Music channels open the music collection screen and
    /// every other channel opens the recipes screen.
    /// </summary>
    void CollectionEnter(OrderQueue order)
    {
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
        {
            if (Engine.Get() != null && !Engine.Get().game_paused)
            {
                Engine.Get().pause();
            }
            if (typeof(TCollectionGames).ToString() == order.targetObject.GetType().ToString())
            {
                Debug.Log("primera transicion");
                Game.instance.GetEngine().gamesShelf.StartFirstCameraTransition();
            }
            else
            {
                Debug.Log("segunda transicion");
                Game.instance.GetEngine().gamesShelf.StartSecondCameraTransition();
            }
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            UIController.instance.ShowScreen(UIController.EPopup.CollectionMusic);
        }
        else
        {
            UIController.instance.ShowScreen(UIController.EPopup.CollectionRecetas);
        }
        id_youtuber_collection = order.id_youtuber_video;
    }


    /// <summary>
    /// Checks only actionQueue and not currentOrderQueue; a null queue counts as empty.
    /// </summary>
    public bool QueueContainsAction(EOrderActions action)
    {
        if (actionQueue != null)
        {
            foreach (OrderQueue o in actionQueue)
            {
                if (o.order == action)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Enqueues the action.
    /// </summary>
    /// <returns><c>true</c>, if action was enqueued, <c>false</c> otherwise.</returns>
    /// <param name="order">Order.</param>
    public bool EnqueueAction(OrderQueue order)
    {
        if (order.order == EOrderActions.OA_Collection)
        {
            // The collection opens only if the selected youtuber has no video waiting in Pending
            // state; otherwise that video's result screen is shown.
            VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(Engine.Get().GetSelectedYoutuber().data.Id);
            if (vm != null && vm.status == VideoMaker.EState.Pending)
            {
                UIController.instance.ShowVideoResult(vm);
            }
            else
            {
                CollectionEnter(order);
            }
            return false;
        }

        if (order.order == EOrderActions.OA_Mobile)
        {
            UIController.instance.ShowScreen(UIController.EPopup.Mobile);
            return false;
        }

        if (order.order == EOrderActions.OA_Pose)
        {
            if (QueueContainsAction(EOrderActions.OA_Pose))
            {
                return false;
            }
        }

        // While seated in a butaca in the cinema scene, only orders that want the butaca state or
        // talk orders are accepted.
        if (currentAction == EPlayerActions.PA_Butaca || currentStateEnum == EPlayerStates.PS_Butaca)
        {
            if (Loader.ActualScene == Loader.Escenario.cine && order.wantedState != EPlayerStates.PS_Butaca && order.order != EOrderActions.OA_Talk)
            {
                return false;
            }
        }
        // Example: with four orders already queued, any new order is refused; with an OA_BoxOpen
        // order current, another OA_BoxOpen is refused even when the queue is short.
        if (actionQueue.Count >= 4 || (currentOrder == order.order && (currentOrder == EOrderActions.OA_CreateVideo || currentOrder == EOrderActions.OA_BoxOpen || currentOrder == EOrderActions.OA_WaitVideo)))
        {
            return false;
        }

        // Only one box opening may be current or queued at a time; the search runs on a copied
        // list.
        if (order.order == EOrderActions.OA_BoxOpen)
        {
            if (currentOrder == EOrderActions.OA_BoxOpen || (actionQueue.Count > 0 && new List<OrderQueue>(actionQueue.ToArray()).Find(o => o.order == EOrderActions.OA_BoxOpen) != null))
            {
                return false;
            }
        }

        if (order.order == EOrderActions.OA_ResponseComents)
        {

            // && binds tighter than ||, so the order is refused when the current order has the
            // same kind or when any queued order has it.
            if (currentOrderQueue != null && currentOrderQueue.order == EOrderActions.OA_ResponseComents || actionQueue.Find(o => o.order == EOrderActions.OA_ResponseComents) != null)
            {
                return false;
            }
        }
        if (order.order == EOrderActions.OA_CreateVideo)
        {
            if (currentOrderQueue != null && currentOrderQueue.order == EOrderActions.OA_CreateVideo || actionQueue.Find(o => o.order == EOrderActions.OA_CreateVideo) != null)
            {
                return false;
            }
        }
        if (order.order == EOrderActions.OA_WaitVideo)
        {
            if (currentOrderQueue != null && currentOrderQueue.order == EOrderActions.OA_WaitVideo || actionQueue.Find(o => o.order == EOrderActions.OA_WaitVideo) != null)
            {
                return false;
            }
        }
        if (order.order == EOrderActions.OA_Course)
        {
            if (currentOrderQueue != null && currentOrderQueue.order == EOrderActions.OA_Course || actionQueue.Find(o => o.order == EOrderActions.OA_Course) != null)
            {
                return false;
            }
        }

        if (order.order == EOrderActions.OA_Mobile)
        {
            if (currentOrderQueue != null && currentOrderQueue.order == EOrderActions.OA_Mobile || actionQueue.Find(o => o.order == EOrderActions.OA_Mobile) != null)
            {
                return false;
            }
        }


        // A walk is accepted only when the player is idle or already walking.
        if (order.order == EOrderActions.OA_WalkTo && currentOrder != EOrderActions.OA_WalkTo && currentOrder != EOrderActions.OA_None)
        {
            return false;
        }
        // When the current order is a walk, any other kind of order cancels it and then continues
        // to be queued. A new walk replaces the current one instead: the old entry leaves the
        // queue, and the new order becomes current without being added to actionQueue or given an
        // id, although the counter still advances.
        if (currentOrderQueue != null && currentOrderQueue.order == EOrderActions.OA_WalkTo)
        {
            if (order.order != EOrderActions.OA_WalkTo)
            {
                CancelCurrentAction();
            }
            else
            {
                RemoveOrderFromQueue(actionQueue.Find(o => o.id == currentOrderQueue.id));
                currentOrderQueue = order;
                currentOrderQueue.wantedState = EPlayerStates.PS_Idle;
                currentAction = EPlayerActions.PA_Goto;
                orderId++;
                return false;
            }
        }

        // The shared counter is incremented before use, so ids are unique across all players, and
        // every queued order carries an id that is positive and larger than any earlier one.
        orderId++;
        order.id = orderId;
        actionQueue.Add(order);

        if (event_OrdererQueued != null)
        {
            event_OrdererQueued(order);
        }
        return true;
    }

    //Hemos tenido problema porque el jugador cancelaba su accion anterior,
    //entonces, este YT no conseguia completar esta orden.
    public OrderQueue getVideoCreateActionQueue(out int index)
    {
        index = -1;
        for (int i = 0; i < actionQueue.Count; i++)
        {
            if (actionQueue[i].order == EOrderActions.OA_CreateVideo)
            {
                index = i;
                return actionQueue[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The step order each frame: bail out while loading, without a root animator or while paused;
    /// run a pending autoInit; hide or show the body by floor; set animator flags and speed; end
    /// orders that have finished; start the next order through CheckQueue; set avoidance priority;
    /// and run the current state.
    /// </summary>
    void Update()
    {
        //check if the GameData exist. Otherwise, game is not initialized and is useless to update the playerstate.
        if (Game.instanceLight == null || Game.instance.loading)
        {
            return;
        }
        if (root_animator_player == null || pause)
        {
            return;
        }

        // One-shot initialization for characters placed directly in a scene: the flag is cleared
        // first so the block runs once. It calls Initialize with -1, sets the eye animator to
        // animate even offscreen, initializes any AI_Base, marks the character as a friend, and
        // skips the rest of the frame.
        if (autoInit)
        {
            autoInit = false;
            Initialize(-1);
            if (customizer.smc.root.GetComponent<BipedBones>() != null)
            {
                if (customizer.smc.root.GetComponent<BipedBones>().eyeBone != null)
                {
                    Animator aniEye = customizer.smc.root.GetComponent<BipedBones>().eyeBone.gameObject.GetComponent<Animator>();
                    if (aniEye)
                    {
                        aniEye.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                        customizer.SetAnimatorExpression(aniEye);
                    }
                }
            }
            if (GetComponent<AI_Base>())
            {
                GetComponent<AI_Base>().Init();
            }
            isFriend = true;
            return;
        }

        // Example: with currentFloor 1 and active floor 0 the renderers and the head and pad bones
        // are hidden once; when the active floor becomes 1 or higher they are shown again.
        if (Loader.IsInHouse())
        {
            if (currentFloor > Game.instance.currentActiveFloor)
            {
                if (lastWasEnabled)
                {
                    //Disable Renderers
                    for (int i = 0; allRenderers != null && i < allRenderers.Length; i++)
                    {
                        if (allRenderers[i] == null)
                        {
                            continue;
                        }
                        // Sprite renderers are left alone unless their object name contains
                        // "base".
                        if (allRenderers[i] is SpriteRenderer && !allRenderers[i].gameObject.name.Contains("base"))
                        {
                            continue;
                        }
                        if (allRenderers[i].enabled)
                        {
                            allRenderers[i].enabled = false;
                        }
                    }
                    if (bipedBones != null)
                    {
                        if (bipedBones.headBone && bipedBones.headBone.gameObject.activeSelf)
                        {
                            bipedBones.headBone.gameObject.SetActive(false);
                        }
                        if (bipedBones.padBone)
                        {
                            bipedBones.padBone.gameObject.SetActive(false);
                        }
                    }
                    lastWasEnabled = false;
                }
            }
            else
            {
                if (!lastWasEnabled)
                {
                    for (int i = 0; allRenderers != null && i < allRenderers.Length; i++)
                    {
                        if (allRenderers[i] == null)
                        {
                            continue;
                        }
                        if (allRenderers[i] is SpriteRenderer && !allRenderers[i].gameObject.name.Contains("base"))
                        {
                            continue;
                        }
                        if (!allRenderers[i].enabled)
                        {
                            allRenderers[i].enabled = true;
                        }
                    }
                    if (bipedBones != null)
                    {
                        if (bipedBones.headBone && !bipedBones.headBone.gameObject.activeSelf)
                        {
                            bipedBones.headBone.gameObject.SetActive(true);
                        }
                        if (bipedBones.padBone)
                        {
                            bipedBones.padBone.gameObject.SetActive(true);
                        }
                    }
                    lastWasEnabled = true;
                }
            }
        }
        AnimatorSetBool("hasDrink", hasDrink);
        if (youtuber != null)
        {
            // Only the main player and collaborators show tiredness, which triggers below 20
            // energy; with energy 15 "isTired" is true, and plain friends always get false.
            if (!isFriend || isCollaborator)
            {
                AnimatorSetBool("isTired", (youtuber.energy < 20f));
            }
            else
            {
                AnimatorSetBool("isTired", false);
            }
        }
        else
        {
            AnimatorSetBool("isTired", false);
        }


        // Set only for the engine's own youtuber while it waits for a PC; it freezes the
        // animation, the order processing and the state update for that character.
        bool isPaused = false;

        if (youtuber != null)
        {
            if (youtuber.GetID() == Engine.Get().youtuber.GetID())
            {
                if (Engine.Get().youtuber.action == YoutuberController.YoutuberAction.WaitingForPC)
                {
                    isPaused = true;
                }
            }
        }

        //animator time speed
        float baseSpeed;
        // With the game running, time not paused and SpeedFactor 0, the animations stand still.
        if (!Engine.Get().game_paused && !Engine.Get().isTimePaused && Engine.Get().SpeedFactor == 0)
        {
            baseSpeed = 0;
        }
        else
        {
            if (!isPaused && !Engine.Get().game_paused)
            {
                // Examples: seconds_per_day 60 gives speed 1, 25 gives 50 / 25 = 2, and 10 gives
                // 5, which the clamp below cuts to 3. Values under 0.001 give 0, which avoids a
                // huge or infinite ratio.
                if (Engine.Get().seconds_per_day >= 50f || Engine.Get().isTimePaused)
                {
                    baseSpeed = 1f;
                }
                else
                {
                    if (!isPaused)
                    {
                        if (!Engine.Get().game_paused)
                        {
                            if (Engine.Get().seconds_per_day >= 0.001f)
                            {
                                baseSpeed = 50f / Engine.Get().seconds_per_day;
                            }
                            else
                            {
                                baseSpeed = 0;
                            }
                        }
                        else
                        {
                            baseSpeed = 0;
                        }
                    }
                    else
                    {
                        baseSpeed = 0;
                    }
                }
            }
            else
            {
                baseSpeed = 0;
            }
        }
        // While the game is paused behind a popup that does not pause animations, the character
        // keeps animating at normal speed.
        if (Engine.Get().game_paused && UIController.instance.activePopup != null && !Engine.Get().is_animation_pausable_screen(UIController.instance.activePopup))
        {
            baseSpeed = 1;
        }
        baseSpeed = Mathf.Clamp(baseSpeed, 0f, 3f);
        SetAnimatorSpeed(baseSpeed);
        // The expression animator gets the same speed separately, so the face stays in step with
        // the body.
        if (animatorExpression != null)
        {
            animatorExpression.speed = baseSpeed;
        }
        AnimatorSetInteger("num_house", Game.instance.GetEngine().current_house);

        AnimatorSetBool("isFriend", isFriend);

        // Ends orders whose work is done: for a non-friend with no action left but an order still
        // set (other than waiting for a video), it waits until the root animator is in an
        // idle-tagged state and not in a transition. Video creation is handled differently below,
        // and any other order is removed and reported as ended.
        if (!isFriend && currentAction == EPlayerActions.PA_None && currentOrder != EOrderActions.OA_None && currentOrder != EOrderActions.OA_WaitVideo)
        {
            if (root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("idle") && !root_animator_player.IsInTransition(0))
            {
                if (currentOrder == EOrderActions.OA_CreateVideo)
                {
                    // An id of 0 in the order means the engine's own youtuber.
                    int id_youtuber_search = currentOrderQueue.id_youtuber_video == 0 ? Engine.Get().youtuber.GetID() : currentOrderQueue.id_youtuber_video;
                    VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(id_youtuber_search);
                    // An unpublished video in Recording or Editing is pushed on to its next step,
                    // and the order is paused if that cannot happen; any other status pauses the
                    // order. A missing or published video ends it.
                    if (vm != null && !VideoMaker.IsVideoPublished(vm))
                    {
                        if (vm.status == VideoMaker.EState.Recording || vm.status == VideoMaker.EState.Editing)
                        {
                            if (!CreateVideo())
                            {
                                PauseCurrentAction();
                            }
                        }
                        else
                        {
                            PauseCurrentAction();
                        }
                    }
                    else
                    {
                        RemoveOrderFromQueue(currentOrderQueue);
                        if (event_OrdererEnded != null)
                        {
                            // The ended event receives the order before currentOrderQueue is
                            // cleared, so listeners still see which order finished.
                            event_OrdererEnded(currentOrderQueue);
                        }
                        currentOrder = EOrderActions.OA_None;
                        currentOrderQueue = null;
                    }
                }
                else
                {
                    RemoveOrderFromQueue(currentOrderQueue);
                    if (event_OrdererEnded != null)
                    {
                        event_OrdererEnded(currentOrderQueue);
                    }
                    currentOrder = EOrderActions.OA_None;
                    currentOrderQueue = null;
                }
            }
        }

        // A wait order ends as soon as the awaited video no longer exists or has been published.
        if (currentOrderQueue != null && currentOrderQueue.order == EOrderActions.OA_WaitVideo && currentOrder == EOrderActions.OA_WaitVideo)
        {
            VideoMaker v = Game.instance.GetEngine().GetCurrentWorkingVideo(currentOrderQueue.id_youtuber_video);
            if (v == null || VideoMaker.IsVideoPublished(v))
            {
                RemoveOrderFromQueue(currentOrderQueue);
                if (event_OrdererEnded != null)
                {
                    event_OrdererEnded(currentOrderQueue);
                }
                currentOrder = EOrderActions.OA_None;
                currentOrderQueue = null;
            }
        }

        if (!isPaused)
        {
            CheckQueue();
        }

        // In Unity a lower avoidance priority number is more important: the segurata (1) is
        // avoided by everyone, and walking characters (100) give way to standing ones (99).
        if (isSegurata) //segurata
        {
            chrMoveto.GetAgent().avoidancePriority = 1;
        }
        else if (currentStateEnum == EPlayerStates.PS_Walk)
        {
            chrMoveto.GetAgent().avoidancePriority = 100;
        }
        else
        {
            chrMoveto.GetAgent().avoidancePriority = 99;
        }

        if (currentState != null)
        {
            if (!Game.instance.GetEngine().game_paused && !isPaused)
            {
                currentState.OnUpdate();
            }
            else
            {
                // While paused, the state is not updated and the agent speed is set to 0, so a
                // walking character stops where it is.
                chrMoveto.GetAgent().speed = 0;
            }
        }
    }
    #endregion
    /// <summary>
    /// Remove the specified order from queue
    /// </summary>
    /// <param name="order">Order.</param>
    void RemoveOrderFromQueue(OrderQueue order)
    {
        if (order == null)
        {
            return;
        }
        actionQueue.Remove(order);
        if (order.targetObject != null && order.targetObject is TGenericInstrument)
        {
            TGenericInstrument musicObj = (TGenericInstrument)order.targetObject;
            if (musicObj.assignedPlaySeat != null)
            {
                Engine.Get().objectsLoader.ReturnAndSetFreeMusicSeat(this, musicObj.assignedPlaySeat);
                musicObj.assignedPlaySeat = null;
            }
        }
    }

    /// <summary>
    /// Check if there are pending actions in the queue. If so, and if the player can act, sets the it current with the new action
    /// </summary>
    void CheckQueue()
    {
        if (currentOrder != EOrderActions.OA_None)
        {
            return;
        }
        if (actionQueue == null || actionQueue.Count == 0)
        {
            if (Game.instance.place == null && Engine.Get().youtuber.action != YoutuberController.YoutuberAction.WaitingForPC)
            {
                CheckIdle();
                return;
            }
        }

        if (currentStateEnum != EPlayerStates.PS_Idle && currentStateEnum != EPlayerStates.PS_Butaca)
        {
            return;
        }
        List<OrderQueue> active = actionQueue.FindAll(q => q.isActive);
        if (active.Count == 0)
        {
            CheckIdle();
            return;
        }
        timeIdle = 0;
        OrderQueue newActionQueue = active[0];

        // A collection order waits while any player's working video is in Pending state; it stays
        // queued and is tried again next frame.
        if (newActionQueue.order == EOrderActions.OA_Collection)
        {
            for (int i = 0; i < Game.instance.player.Length; i++)
            {
                if (Game.instance.player[i] == null)
                {
                    continue;
                }
                // Every non-null player must have a youtuber here, because it is used without a
                // check.
                VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(Game.instance.player[i].youtuber.GetID());
                if (vm == null)
                {
                    continue;
                }
                if (vm.status == VideoMaker.EState.Pending)
                {
                    return;
                }
            }
        }
        // The order becomes current before the switch, so a CancelCurrentAction in any case clears
        // it again and removes it from the queue.
        currentOrderQueue = newActionQueue;
        currentOrder = newActionQueue.order;
        switch (newActionQueue.order)
        {
            case EOrderActions.OA_WaitVideo:
                WaitCreateVideo();
                break;
            case EOrderActions.OA_BoxOpen:

                // Cancelled if another player is about to use the same box, or if the delivery
                // system is not showing.
                if (Game.instance.CheckIfAnyPlayerIsWillBeUsing(currentOrderQueue.targetObject, this) || !Engine.Get().deliverySystem.isShowing)
                {
                    CancelCurrentAction();
                }
                else
                {
                    currentOrderQueue.wantedState = EPlayerStates.PS_BoxOpen;
                    currentAction = EPlayerActions.PA_BoxOpen;
                    if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                    {
                        youtuber.action = YoutuberController.YoutuberAction.Idle;
                    }
                }
                break;
            case EOrderActions.OA_PartyInvite:
                currentOrderQueue.wantedState = EPlayerStates.PS_PrepareParty;
                currentAction = EPlayerActions.PA_PreparePartyInvite;
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_Pose:
                currentOrderQueue.wantedState = EPlayerStates.PS_Pose;
                currentAction = EPlayerActions.PA_Pose;
                youtuber.action = YoutuberController.YoutuberAction.Idle;
                break;
            //Talking
            case EOrderActions.OA_Talk:
                currentOrderQueue.wantedState = EPlayerStates.PS_Talk;
                currentAction = EPlayerActions.PA_Talk_Interaction;
                talkSubject = currentOrderQueue.talkSubject;
                talkAdequation = currentOrderQueue.talkAdequation;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_Recreativa:
                currentOrderQueue.wantedState = EPlayerStates.PS_Recreativa;
                currentAction = EPlayerActions.PA_Recreativa;
                youtuber.action = YoutuberController.YoutuberAction.Idle;
                break;
            //Go
            case EOrderActions.OA_WalkTo:
                didUpdateGoToPosition = true;
                currentOrderQueue.wantedState = EPlayerStates.PS_Idle;
                currentAction = EPlayerActions.PA_Goto;
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            //SELF ACTIONS
            case EOrderActions.OA_Rest:
                if (Game.instance.CheckIfAnyPlayerIsWillBeUsing(currentOrderQueue.targetObject, this))
                {
                    CancelCurrentAction();
                }
                else
                {
                    currentOrderQueue.wantedState = EPlayerStates.PS_BedUse;
                    currentAction = EPlayerActions.PA_UseBed;
                    youtuber.SetFutureAction(YoutuberController.YoutuberAction.Resting);
                }
                break;
            // In house 0 the character leaves the house to eat; in other houses it uses the
            // freezer. Outside parties, the main youtuber just goes idle, while another youtuber
            // eats at once through EatFood, using the order's food if it has one or a new
            // Food_data otherwise.
            case EOrderActions.OA_Eat:
                if (Game.instance.CheckIfAnyPlayerIsWillBeUsing(currentOrderQueue.targetObject, this))
                {
                    CancelCurrentAction();
                }
                else
                {
                    if (Game.instance.GetEngine().current_house == 0)
                    {
                        currentOrderQueue.wantedState = EPlayerStates.PS_ExitHouse;
                        currentAction = EPlayerActions.PA_ExitHouse;
                    }
                    else
                    {
                        currentOrderQueue.wantedState = EPlayerStates.PS_UseFreezer;
                        currentAction = EPlayerActions.PA_UseFreezer;
                    }
                    if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                    {
                        if (youtuberID == Engine.Get().youtuber.GetID())
                        {
                            youtuber.action = YoutuberController.YoutuberAction.Idle;
                        }
                        else
                        {
                            Debug.Log(2);
                            Food_data fd = null;
                            if (newActionQueue.foodToEat == null)
                            {
                                fd = new Food_data();
                            }
                            else
                            {
                                fd = newActionQueue.foodToEat;
                                foodToEat = fd;
                                autoEat = true;
                            }
                            Game.instance.GetEngine().EatFood(fd, this, true, 100f);
                        }
                    }
                }
                break;
            case EOrderActions.OA_ChangeAppearance:
            case EOrderActions.OA_ClothingPreparty:
                currentOrderQueue.wantedState = EPlayerStates.PS_ClosetUse;
                currentAction = EPlayerActions.PA_UseCloset;
                break;
            case EOrderActions.OA_PhotocallExit:
            case EOrderActions.OA_PhotocallEnter:
                currentOrderQueue.wantedState = EPlayerStates.PS_PhotocallExit;
                currentAction = EPlayerActions.PA_PhotocallExit;
                break;
            // Outside the tutorial, a job paying less than 0.0001 is a study job. It is refused
            // when there is no next exam, when 5 or more study sessions were done this week, or
            // when studying is not allowed today. The popup's callback cancels the order only when
            // the popup is closed, so the order stays current until then.
            case EOrderActions.OA_GoParty:
            case EOrderActions.OA_Job:
                #region tutorial
                if (!Engine.Get().tutorial.istutorialActive)
                {
                    if (currentOrderQueue.jobData != null)
                    {
                        //STUDY job
                        if (currentOrderQueue.jobData.work.Money < 0.0001f)
                        {
                            if (ExamDAO.GetNext() == null || ExamDAO.GetNext().Times_study_week >= 5f || !ExamDAO.CanStudy(Game.instance.GetEngine().current_day))
                            {
                                UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_study_maxed_title"), LocaleManager.getLiteral("_study_maxed_des"), youtuber, delegate (bool ok)
                                {
                                    CancelCurrentAction();
                                    return;
                                }, 0f, false);
                                break;
                            }
                        }
                    }
                    if (currentOrderQueue.jobData != null)
                    {
                        // A paid job is cancelled when energy × 10 plus the pay comes out
                        // negative.
                        if (currentOrderQueue.jobData.work.Money > 0.001f && (Engine.Get().youtuber.energy * 10f) + currentOrderQueue.jobData.work.Money < 0f)
                        {
                            CancelCurrentAction();
                            break;
                        }
                    }
                }
                #endregion

                if (newActionQueue.order == EOrderActions.OA_Job)
                {
                    Engine.Get().youtuber.SetFutureAction(YoutuberController.YoutuberAction.DoingJob);
                    //energy  = (energy/work time (24h)) * energy decrease --- takes (energyDecrease in hours perday) hours to consume all energy
                    Engine.Get().youtuber.SetEnergySpeed(YoutuberController.YoutuberAction.DoingJob, -((currentOrderQueue.jobData.work.Energy * 24f) / currentOrderQueue.jobData.work.Hours));
                    //hunger  = (energy/work time (24h)) * hunger decrease --- takes (hungerDecrease in hours perday) hours to consume all hunger
                    Engine.Get().youtuber.SetHungerSpeed(YoutuberController.YoutuberAction.DoingJob, -((currentOrderQueue.jobData.work.Hunger * 24f) / currentOrderQueue.jobData.work.Hours));
                    Engine.Get().youtuber.SetFutureWork(currentOrderQueue.jobData.work);
                    Engine.Get().youtuber.SetJobRemainingTime(currentOrderQueue.jobData.remaining);
                }
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                currentOrderQueue.wantedState = EPlayerStates.PS_ExitHouse;
                currentAction = EPlayerActions.PA_ExitHouse;
                break;
            case EOrderActions.OA_Course:
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                // A course needs a book shelf that nobody is using; the shelf becomes the order's
                // target and the youtuber's chosen course is started at once.
                TShelvesBooks bookShelf = Game.instance.tObjects.Find(o => o is TShelvesBooks && !o.isBeingUsed) as TShelvesBooks;

                if (bookShelf != null)
                {
                    currentOrderQueue.wantedState = EPlayerStates.PS_Study;
                    currentAction = EPlayerActions.PA_Study;
                    currentOrderQueue.targetObject = bookShelf;

                    Engine.Get().courses.StartCourse(youtuber.GetFutureCocurse());

                    youtuber.SetFutureAction(YoutuberController.YoutuberAction.Coursing);
                }
                else
                {
                    CancelCurrentAction();
                }
                break;
            // Sets a composition time and the future action; the state itself does the work.
            case EOrderActions.OA_CreateMusic:
                currentOrderQueue.wantedState = EPlayerStates.PS_CreateMusic;
                currentAction = EPlayerActions.PA_CreateMusic;
                Engine.Get().youtuber.SetCreateCompositionRemainingTime(0.4f);
                youtuber.SetFutureAction(YoutuberController.YoutuberAction.CreateMusic);
                break;
            case EOrderActions.OA_CreateRecetaAuto:
                currentOrderQueue.wantedState = EPlayerStates.PS_CreateRecetaAuto;
                currentAction = EPlayerActions.PA_CreateRecetaAuto;
                break;
            case EOrderActions.OA_GoExam:
                if (!canGoToExam)
                {
                    CancelCurrentAction();
                }
                else
                {
                    Game.instance.GetEngine().youtuber.SetFutureAction(YoutuberController.YoutuberAction.Exam);
                    if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                    {
                        youtuber.action = YoutuberController.YoutuberAction.Idle;
                    }
                    currentOrderQueue.wantedState = EPlayerStates.PS_ExitHouse;
                    currentAction = EPlayerActions.PA_ExitHouse;
                }
                break;
            case EOrderActions.OA_VideoOutside:
                Game.instance.GetEngine().youtuber.SetFutureAction(YoutuberController.YoutuberAction.VideoOutside);
                Game.instance.GetEngine().youtuber.SetJobRemainingTime(0.5f); //ir un poco mas rapido
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                currentOrderQueue.wantedState = EPlayerStates.PS_ExitHouse;
                currentAction = EPlayerActions.PA_ExitHouse;
                break;
            case EOrderActions.OA_Move:
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                currentOrderQueue.wantedState = EPlayerStates.PS_ExitHouse;
                currentAction = EPlayerActions.PA_ExitHouse;
                break;
            case EOrderActions.OA_Study:
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                // Example: a perk value of 0.25 gives a weekly cap of 20 × 1.25 = 25 study hours,
                // and studying needs a free book shelf. ExamDAO.GetNext must not be null here,
                // because it is used without a check.
                float valueMod = 1f + Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.StudyTime);
                if (ExamDAO.GetNext().Hours_study_week < (20f * valueMod))
                {
                    bookShelf = Game.instance.tObjects.Find(o => o is TShelvesBooks && !o.isBeingUsed) as TShelvesBooks;
                    if (bookShelf != null)
                    {
                        currentOrderQueue.wantedState = EPlayerStates.PS_Study;
                        currentAction = EPlayerActions.PA_Study;
                        currentOrderQueue.targetObject = bookShelf;
                        youtuber.SetFutureAction(YoutuberController.YoutuberAction.Studying);
                    }
                    else
                    {
                        CancelCurrentAction();
                    }
                }
                else
                {
                    CancelCurrentAction();
                }
                break;
            // The result of CreateVideo is not checked here; if it starts nothing, the finishing
            // branch in Update later retries or pauses the order.
            case EOrderActions.OA_CreateVideo:
                if (IsMainPlayer)
                {
                    UIController.instance.openStore = false;
                }
                CreateVideo();
                break;
            // In the Casa1 scene an active monitor must exist; in other scenes the order always
            // proceeds. The video comes from the in-progress maker when there is one, otherwise
            // from the table data by id, and a missing video cancels the order.
            case EOrderActions.OA_ResponseComents:
                if (IsMainPlayer)
                {
                    UIController.instance.openStore = false;
                }
                TMonitor monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.gameObject.activeSelf) as TMonitor;
                if ((monitor != null && monitor.gameObject.activeSelf && Loader.ActualScene == Loader.Escenario.Casa1) || Loader.ActualScene != Loader.Escenario.Casa1)
                {
                    currentOrderQueue.wantedState = EPlayerStates.PS_ComputerUse;
                    currentAction = EPlayerActions.PA_ResponseComents;

                    VideoMaker videoInProgress = Engine.Get().GetVideoInProgressByID(newActionQueue.id_youtuber_video);
                    DAO.Video video = videoInProgress != null ? videoInProgress.data : DAO.DAOExcel.Video.getByid(newActionQueue.id_youtuber_video);
                    if (video != null)
                    {
                        UISpawner.ShowCommentsBox(video, youtuberID);
                        ReponseComents(newActionQueue);
                    }
                    else
                    {
                        CancelCurrentAction();
                    }
                }
                else
                {
                    CancelCurrentAction();
                }
                break;
            case EOrderActions.OA_Tweeting:
                currentOrderQueue.wantedState = EPlayerStates.PS_Tweet;
                currentAction = EPlayerActions.PA_Tweeting;
                break;
            // Uses the closest unused computer whose group is complete and that is free for this
            // player. The chat is cancelled when the friend is already present as a character in
            // the scene.
            case EOrderActions.OA_ChatWithFriend:
                UISpawner.ShowRelationBox();
                TComputer computer = (TComputer)Game.instance.GetCloser(this, typeof(TComputer), delegate (TObject obj)
                {
                    return !obj.isBeingUsed && Game.instance.IsComputerFree((TComputer)obj, this) && Game.instance.IsPCGroupComplete(obj.GetGroup());
                });
                if (computer != null)
                {
                    bool isActive = false;
                    PlayerStateManager[] players = FindObjectsOfType<PlayerStateManager>();
                    foreach (PlayerStateManager aPlayer in players)
                    {
                        if (aPlayer == null || aPlayer.youtuber == null)
                        {
                            continue;
                        }
                        if (aPlayer.youtuber.GetID() == currentOrderQueue.friend.Youtuber)
                        {
                            isActive = true;
                        }
                    }
                    if (isActive)
                    {
                        CancelCurrentAction();
                    }
                    else
                    {
                        currentOrderQueue.targetObject = computer;
                        Game.instance.GetEngine().youtuber.SetFutureFriendChat(currentOrderQueue.friend);
                        youtuber.SetFutureAction(YoutuberController.YoutuberAction.ChatingFriend);
                        currentOrderQueue.wantedState = EPlayerStates.PS_ComputerUse;
                        currentAction = EPlayerActions.PA_UseComputer;
                        if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                        {
                            youtuber.action = YoutuberController.YoutuberAction.Idle;
                        }
                    }
                }
                else
                {
                    CancelCurrentAction();
                }
                break;
            // Prefers the order's own computer. Otherwise it picks the closest one with a complete
            // group, no next user and nothing rendering or uploading, and falls back to the
            // closest with a complete group.
            case EOrderActions.OA_Shop:
                TComputer computerOrder = currentOrderQueue.targetObject as TComputer;
                //Que no haya nadie usandolo
                if (computerOrder == null)
                {
                    computerOrder = (TComputer)Game.instance.GetCloser(this, typeof(TComputer), delegate (TObject obj)
                    {
                        return Game.instance.IsPCGroupComplete(obj.GetGroup()) && obj.NextUser() == null && !Game.instance.IsComputerRenderingOrUploading(obj as TComputer);
                    });
                    if (computerOrder == null)
                    {
                        computerOrder = (TComputer)Game.instance.GetCloser(this, typeof(TComputer), delegate (TObject obj)
                        {
                            return Game.instance.IsPCGroupComplete(obj.GetGroup());
                        });
                    }
                }

                if (computerOrder != null)
                {
                    UIController.instance.openStore = true;
                    UIController.instance.openVideoEditor = false;
                    currentOrderQueue.targetObject = computerOrder;
                    currentOrderQueue.wantedState = EPlayerStates.PS_ComputerUse;
                    currentAction = EPlayerActions.PA_UseComputer;
                }
                else
                {
                    CancelCurrentAction();
                }
                break;
            case EOrderActions.OA_AskDate:
                currentOrderQueue.wantedState = EPlayerStates.PS_AskDate;
                currentAction = EPlayerActions.PA_AskDate_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_AskEngage:
                currentOrderQueue.wantedState = EPlayerStates.PS_AskEngage;
                currentAction = EPlayerActions.PA_AskEngage_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_AskCollaboration:
                currentOrderQueue.wantedState = EPlayerStates.PS_AskCollaboration;
                currentAction = EPlayerActions.PA_AskCollaboration_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_Flirt:
                currentOrderQueue.wantedState = EPlayerStates.PS_Flirt;
                currentAction = EPlayerActions.PA_Flirt_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_Kiss:
                currentOrderQueue.wantedState = EPlayerStates.PS_Kiss;
                currentAction = EPlayerActions.PA_Kiss_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_BreakCol:
                currentOrderQueue.wantedState = EPlayerStates.PS_BreakPartner;
                currentAction = EPlayerActions.PA_BreakPartner_Interaction;
                UISpawner.ShowRelationBox();


                // The order must carry a target player, because it is used without a check; that
                // colleague's first queued needs task, or else its first video order, is
                // cancelled, and then its current one if it is of either kind.
                PlayerStateManager colToBreak = currentOrderQueue.targetPlayer;

                OrderQueue needsEncargo = colToBreak.actionQueue.Find(a => a.order == EOrderActions.OA_WaitingNeedsEncargo);

                if (needsEncargo != null)
                {
                    colToBreak.CancelCurrentAction(needsEncargo.id);
                }
                else
                {
                    OrderQueue videoEncargo = colToBreak.actionQueue.Find(a => a.order == EOrderActions.OA_CreateVideo);
                    if (videoEncargo != null)
                    {
                        colToBreak.CancelCurrentAction(videoEncargo.id);
                    }
                }

                if (colToBreak.currentOrderQueue != null)
                {
                    if (colToBreak.currentOrderQueue.order == EOrderActions.OA_WaitingNeedsEncargo || colToBreak.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
                    {
                        colToBreak.CancelCurrentAction();
                    }
                }

                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_Gift:
                // Charges 2 through SpendMoney first; if the money cannot be spent, the gift is
                // cancelled.
                if (Game.instance.GetEngine().SpendMoney(2f))
                {
                    if (currentOrderQueue != null)
                    {
                        currentOrderQueue.wantedState = EPlayerStates.PS_Gift;
                        currentAction = EPlayerActions.PA_Gift_Interaction;
                        UISpawner.ShowRelationBox();
                        if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                        {
                            youtuber.action = YoutuberController.YoutuberAction.Idle;
                        }
                    }
                }
                else
                {
                    CancelCurrentAction();
                }
                break;
            case EOrderActions.OA_Hug:
                currentOrderQueue.wantedState = EPlayerStates.PS_Hug;
                currentAction = EPlayerActions.PA_Hug_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_AskRelation:
                currentOrderQueue.wantedState = EPlayerStates.PS_AskRelation;
                currentAction = EPlayerActions.PA_AskRelation_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_BreakRel:
                currentOrderQueue.wantedState = EPlayerStates.PS_BreakRelation;
                currentAction = EPlayerActions.PA_BreakRelation_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_SuperKiss:
                currentOrderQueue.wantedState = EPlayerStates.PS_SuperKiss;
                currentAction = EPlayerActions.PA_SuperKiss_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_Dance:
                currentOrderQueue.wantedState = EPlayerStates.PS_DanceGangnam;
                currentAction = EPlayerActions.PA_DanceGangnam_Interaction;
                UISpawner.ShowRelationBox();
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            case EOrderActions.OA_Mobile:
                currentOrderQueue.wantedState = EPlayerStates.PS_Mobile;
                currentAction = EPlayerActions.PA_Mobile;
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;
            // Sets no state or action, so the finishing branch in Update ends the order once the
            // animator is idle.
            case EOrderActions.OA_Collection:
                break;
            case EOrderActions.OA_Repair:
                currentOrderQueue.wantedState = EPlayerStates.PS_Repair;
                currentAction = EPlayerActions.PA_Repair;
                if (!Game.instance.isParty && !Game.instance.isPartyOutside)
                {
                    youtuber.action = YoutuberController.YoutuberAction.Idle;
                }
                break;

            case EOrderActions.OA_PlayMusic:
                currentOrderQueue.wantedState = EPlayerStates.PS_PlayMusic;
                currentAction = EPlayerActions.PA_PlayMusic;
                youtuber.action = YoutuberController.YoutuberAction.Idle;
                break;
        }

        // Skipped when a case cancelled the order, since the cancel clears currentOrderQueue.
        if (currentOrderQueue != null)
        {
            playerIsActive = currentOrderQueue.playerIsActive;
            targetPlayer = currentOrderQueue.targetPlayer;
        }
    }

    /// <summary>
    /// Only for the engine's own youtuber, inside the house, with no place loaded and no outside
    /// party. After 0.2 units of idle engine time, and with no intruder and no tutorial, low hunger
    /// takes priority over low energy.
    /// </summary>
    void CheckIdle()
    {
        if (Game.instance.isPartyOutside || Game.instance.place != null)
        {
            return;
        }
        if (!Loader.IsInHouse())
        {
            return;
        }
        if (youtuber == Game.instance.GetEngine().youtuber)
        {
            timeIdle += Game.instance.GetEngine().delta_time;
            if (timeIdle >= 0.2f)
            {
                if (!Game.instance.GetEngine().unexpectedIntruders.IsThereIntruder() && !Engine.Get().tutorial.istutorialActive)
                {
                    // Example: hunger 15 in house 2 with owned food queues OA_Eat at the freezer
                    // and sets autoEat; with no owned food nothing is queued and the timer
                    // restarts. Orders go to Game.instance.player[0], not to this instance.
                    if (youtuber.hunger < 19f && !Game.instance.isPartyOutside)
                    {
                        PauseAllOrders_CancelOthers();
                        if (Game.instance.num_house == 0)
                        {
                            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Eat, Game.instance.player[0], Game.instance.tObjects.Find(o => o is TDoor)));
                        }
                        else
                        {
                            Food_datas availableFoods = FoodDAO.GetOwnedFoods();

                            timeIdle = 0;
                            if (availableFoods.Count == 0)
                            {
                                return;
                            }
                            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Eat, Game.instance.player[0], Game.instance.tObjects.Find(o => o is TFreezer) as TFreezer));
                        }
                        autoEat = true;
                        foodToEat = null;
                        timeIdle = 0;
                    }
                    else if (youtuber.energy < 19f && !Game.instance.isPartyOutside && !Game.instance.player[0].is_action_in_queue(EOrderActions.OA_Rest))
                    {
                        PauseAllOrders_CancelOthers();

                        Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Rest, Game.instance.player[0], Game.instance.tObjects.Find(o => o is TBed) as TBed));
                        timeIdle = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the youtuber, game or engine is missing; otherwise the helper decides.
    /// </summary>
    public bool ReponseComents(OrderQueue order)
    {
        if (youtuber == null)
        {
            return false;
        }
        Game gi = Game.instance;
        if (gi == null)
        {
            return false;
        }
        Engine e = gi.GetEngine();
        if (e == null)
        {
            return false;
        }
        return PlayerCreateVideoHelper.GoCommnet(this);
    }

    /// <summary>
    /// Marks the working video as the engine's pending one and, when no video order is current,
    /// makes a new OA_CreateVideo order current without adding it to actionQueue. Then it branches
    /// on the video's status: Thinking, Recording or Editing each go to the matching helper step,
    /// and any other status returns false.
    /// </summary>
    public bool CreateVideo(int _id_youtuber_video = 0)
    {
        if (youtuber == null)
        {
            return false;
        }
        Game gi = Game.instance;
        if (gi == null)
        {
            return false;
        }
        Engine e = gi.GetEngine();
        if (e == null)
        {
            return false;
        }
        VideoMaker vid = e.GetCurrentWorkingVideo(youtuber.GetID());
        if (vid == null)
        {
            return false;
        }
        if (vid.data == null)
        {
            return false;
        }
        e.pendingWorkingVideoMaker = vid;
        if (currentOrder != EOrderActions.OA_CreateVideo)
        {
            currentOrder = EOrderActions.OA_CreateVideo;
            OrderQueue o = new OrderQueue(EOrderActions.OA_CreateVideo, this, _id_youtuber_video);
            currentOrderQueue = o;
        }
        if (vid.status == VideoMaker.EState.Thinking)
        {
            return PlayerCreateVideoHelper.GoThink(this);
        }
        else if (vid.status == VideoMaker.EState.Recording)
        {
            // A gaming unboxing in the house pauses while the box's "anim_box" child is inactive
            // and records when there is no box at all. Outside the house the working video is
            // cancelled.
            if (vid.channelType == ChannelDAO.ChannelType.Gaming && vid.videoType == VideoMaker.VideoType.Game_Unboxing)
            {
                if (Loader.IsInHouse())
                {
                    Transform anim_box;
                    BoxPresent box = gi.box;
                    if (box != null)
                    {
                        anim_box = box.transform.Find("anim_box");
                        if (anim_box != null && anim_box.gameObject != null && !anim_box.gameObject.activeSelf)
                        {
                            PauseCurrentAction();
                        }
                    }
                    else
                    {
                        return PlayerCreateVideoHelper.GoRecord(this);
                    }
                }
                else
                {
                    e.CancelCurrentWorkingVideo(youtuber.GetID());
                }
            }
            else
            {
                return PlayerCreateVideoHelper.GoRecord(this);
            }
        }
        else if (vid.status == VideoMaker.EState.Editing)
        {
            return PlayerCreateVideoHelper.GoEdit(this);
        }
        return false;
    }


    /// <summary>
    /// WaitCreateVideo occurs if T0 you click on camera to create a vlog,
    /// 	the player is busy creating another video (maybe from another action) so the camera encargado is canceled
    /// 	on T0+1 the player finished his action, sees the video is still canceled and sets the wait order.
    /// on T0+2 the "Waiting for video" action is evaluated and sees that the scene video is waiting for him.
    /// </summary>
    public void WaitCreateVideo()
    {
        currentAction = EPlayerActions.PA_None;
        VideoMaker vid = Game.instance.GetEngine().GetCurrentWorkingVideo(currentOrderQueue.id_youtuber_video);
        if (vid == null)
        {
            CancelAllOrders();
            return;
        }
        PlayerStateManager scenePlayer = Game.instance.GetPlayerFromId(vid.data.Id_youtuber, false);
        //Si el jugador no esta en la misma escena que yo, entonces le espero.
        if (scenePlayer == null || !scenePlayer.gameObject.activeInHierarchy)
        {
            PauseCurrentAction();
        }
        //en caso contrario, cancelo la espera y me pongo a grabar.
        else
        {
            Debug.Log("frito estoy");
            scenePlayer.CreateVideo();
        }
    }

    /// <summary>
    /// Cancel all actions
    /// </summary>
    public void PauseAllOrders_CancelOthers()
    {
        if (currentOrderQueue != null)
        {
            if (currentOrderQueue.order == EOrderActions.OA_CreateVideo ||
              currentOrderQueue.order == EOrderActions.OA_Course ||
              currentOrderQueue.order == EOrderActions.OA_WaitVideo)
            {
                PauseCurrentAction();
            }
            else
            {
                CancelCurrentAction();
            }
        }

        // Cancelled orders are collected first because cancelling removes them from actionQueue,
        // and changing the list during the foreach would throw.
        List<OrderQueue> queuesToDelete = new List<OrderQueue>();
        foreach (OrderQueue o in actionQueue)
        {
            if (o.order == EOrderActions.OA_CreateVideo ||
                o.order == EOrderActions.OA_Course)
            {
                PauseCurrentAction(o.id);
            }
            else
            {
                queuesToDelete.Add(o);
            }
        }

        for (int i = 0; i < queuesToDelete.Count; i++)
        {
            CancelCurrentAction(queuesToDelete[i].id);
        }
    }

    /// <summary>
    /// Cancels the current order and then works on a copy of the queue, since each cancel removes
    /// an entry.
    /// </summary>
    public void CancelAllOrders()
    {
        CancelCurrentAction();
        List<OrderQueue> listaAuxiliar = new List<OrderQueue>(actionQueue);
        foreach (OrderQueue o in listaAuxiliar)
        {
            if (o == null)
            {
                continue;
            }
            CancelCurrentAction(o.id);
        }
    }

    /// <summary>
    /// Pauses all orders.
    /// bye-bye state and action, keep the order for future times
    /// </summary>
    public void PauseCurrentAction(int index = -1)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so calls
        // made after destruction do nothing.
        if (this == null)
        {
            return;
        }
        if (index == -1 || (currentOrderQueue != null && currentOrderQueue.id == index))
        {
            if (currentOrderQueue != null)
            {
                if (!currentOrderQueue.isActive)
                {
                    return;
                }
                currentOrderQueue.isActive = false;
            }
            currentOrder = EOrderActions.OA_None;
            currentAction = EPlayerActions.PA_None;
            if (youtuber != null)
            {
                youtuber.action = YoutuberController.YoutuberAction.Idle;
                youtuber.nextAction = YoutuberController.YoutuberAction.Idle;
            }

            // Any unboxing item is disposed and the working video is moved on to its next step, so
            // the video does not stay stuck on the paused order.
            VideoMaker v = Engine.Get().GetCurrentWorkingVideo(youtuberID);

            if (v != null)
            {
                if (Loader.IsInHouse() && v.videoType == VideoMaker.VideoType.Game_Unboxing)
                {
                    if (Game.instance.box.goUnboxing)
                    {
                        Game.instance.itemsAssigner.DisposeFactoyItem(Game.instance.box.goUnboxing);
                        Game.instance.box.goUnboxing = null;
                    }
                }
                v.FireEvent_VideoNextStep();
            }

            if (event_OrderPaused != null)
            {
                event_OrderPaused();
            }
        }
        else if (index != -1 && actionQueue != null)
        {
            OrderQueue o = actionQueue.Find(q => q.id == index);

            if (o != null)
            {
                if (!o.isActive)
                {
                    return;
                }
                o.isActive = false;
                if (event_OrderPaused != null)
                {
                    event_OrderPaused();
                }

            }
        }
    }

    /// <summary>
    /// Looks up the order by id but sets isActive on the instance that was passed in. The resume
    /// event carries the youtuber id and therefore needs youtuber to be set.
    /// </summary>
    public void ResumAction(OrderQueue orden)
    {
        bool aResume = false;

        OrderQueue o = actionQueue.Find(s => s.id == orden.id);
        if (o != null)
        {
            orden.isActive = true;
            aResume = true;
        }

        if (aResume)
        {
            if (event_OrderResumed != null)
            {
                event_OrderResumed(youtuber.GetID());

            }
        }
    }
    /// <summary>
    /// FindAll never returns null, so the result reflects only whether the count is above zero.
    /// </summary>
    public bool is_action_in_queue(EOrderActions action)
    {
        List<OrderQueue> ss = actionQueue.FindAll(o => o.order == action);
        if (ss != null)
        {
            return ss.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Checks the current order first and then the queue; an unknown id changes nothing and fires
    /// no event.
    /// </summary>
    public void ResumAction(int index)
    {
        bool aResume = false;
        if (currentOrderQueue != null && currentOrderQueue.id == index)
        {
            currentOrderQueue.isActive = true;
            aResume = true;
        }
        else
        {
            OrderQueue o = actionQueue.Find(s => s.id == index);
            if (o != null)
            {
                o.isActive = true;
                aResume = true;
            }
        }
        if (aResume)
        {
            if (event_OrderResumed != null)
            {
                event_OrderResumed(youtuber.GetID());
            }
        }
    }

    /// <summary>
    /// To be used when the player cancels a order, or an order cancels itself.
    /// This is used by the state player, to cancel order when reasons arise. it resets the main varibales for orders.
    /// </summary>
    public void CancelCurrentAction(int index = -1)
    {
        if (index == -1 || (currentOrderQueue != null && currentOrderQueue.id == index))
        {
            if (currentOrder == EOrderActions.OA_Shop || currentOrder == EOrderActions.OA_CreateVideo)
            {
                VideoMaker v = Game.instance.GetEngine().GetCurrentWorkingVideo(youtuberID);
                if (v != null)
                {
                    // The active screen is hidden only for videos whose Automatic value is 0.
                    if (v.data.Automatic == 0)
                    {
                        UIController.instance.HideActiveScreen(true);
                    }
                    if (v.videoType == VideoMaker.VideoType.Vlog)
                    {
                        hasDoneVlog = false;
                    }
                    if (v.videoType == VideoMaker.VideoType.Game_Unboxing)
                    {
                        if (Game.instance.box.goUnboxing)
                        {
                            Game.instance.itemsAssigner.DisposeFactoyItem(Game.instance.box.goUnboxing);
                            Game.instance.box.goUnboxing = null;
                        }
                    }
                    v.FireEvent_VideoNextStep();
                }
            }
            if (currentStateEnum == EPlayerStates.PS_ExitHouse)
            {
                AnimatorResetTrigger("freezer_in");
                AnimatorResetTrigger("freezer_out");
                // Stale freezer triggers are cleared, and a character caught in a freezer_eat
                // state is sent back out.
                if (root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("freezer_eat"))
                {
                    AnimatorSetTrigger("freezer_out");
                }
            }

            if (currentStateEnum == EPlayerStates.PS_PlayMusic || currentStateEnum == EPlayerStates.PS_PlayMusicAuto)
            {
                currentObject = null;
            }
            if (currentStateEnum == EPlayerStates.PS_Tweet)
            {
                Debug.Log("cancelando la orden de tweeting");
            }

            if (currentOrderQueue != null)
            {
                index = currentOrderQueue.id;
            }
            currentOrder = EOrderActions.OA_None;
            currentAction = EPlayerActions.PA_None;
            if (youtuber != null)
            {
                youtuber.action = YoutuberController.YoutuberAction.Idle;
            }
            currentOrderQueue = null;

            if (currentObject != null)
            {
                if (currentObject is TGenericInstrument)
                {
                    TGenericInstrument i = (TGenericInstrument)currentObject;
                    if (i.assignedPlaySeat != null)
                    {
                        Engine.Get().objectsLoader.ReturnAndSetFreeMusicSeat(this, i.assignedPlaySeat);
                    }
                }
            }

            // An inactive non-friend character reports its job as finished with 0.
            if (!gameObject.activeSelf)
            {
                if (!isFriend)
                {
                    Game.instance.OnJobFinished(0);
                }
            }
        }
        if (index != -1)
        {
            OrderQueue o = actionQueue.Find(q => q.id == index);
            if (o != null && o.order == EOrderActions.OA_CreateVideo)
            {
                hasDoneVlog = false;
            }
            RemoveOrderFromQueue(o);
        }

        if (index != -1)
        {
            TriggerOrderCancelled(index);
        }
    }

    public void TriggerOrderCancelled(int index)
    {
        if (event_OrderCancelled != null)
        {
            event_OrderCancelled(index);
        }
    }

    /// <summary>
    /// Unregisters from pausing, destroys the minigame controllers, and cancels a story NPC's story
    /// that has data but is not active.
    /// </summary>
    void OnDestroy()
    {
        if (Game.instance != null && Game.instance.pausableElements != null && Game.instance.pausableElements.Contains(this))
        {
            Game.instance.pausableElements.Remove(this);
        }
        if (eventMinigameController != null)
        {
            if (eventMinigameController.Count > 0)
            {
                foreach (EventMiniGameController e in eventMinigameController)
                {
                    e.DestroyController();
                }
            }
        }
        if (npcStory != null)
        {
            if (npcStory.data != null)
            {
                if (!npcStory.active)
                {
                    npcStory.CancelStory();
                }
            }
        }
    }

    /// <summary>
    /// Writes a static field, so the chosen screen applies to the next mobile device opened by
    /// anyone.
    /// </summary>
    public void SetMobileScreen(UIMobileDevice.ScreenType screen)
    {
        UIMobileDevice.screenToOpen = screen;
    }

    /// <summary>
    /// Each helper does nothing when nobody has subscribed.
    /// </summary>
    public static void OnEvent_MetWithSomeone(int _id)
    {
        if (event_MetWithSomeone != null)
        {
            event_MetWithSomeone.Invoke(_id);
        }
    }

    public static void OnEvent_AskedDate(int _id)
    {
        if (event_AskedDate != null)
        {
            event_AskedDate.Invoke(_id);
        }
    }

    public static void OnEvent_event_IncreaseToFriend(int _id)
    {
        if (event_IncreaseToFriend != null)
        {
            event_IncreaseToFriend.Invoke(_id);
        }
    }

    public static void OnEvent_eventMinigameCompleteWithScore(int score)
    {
        if (event_MinigameCompleteWithScore != null)
        {
            event_MinigameCompleteWithScore.Invoke(score);
        }
    }

    public static void OnEvent_event_IncreasedRelation(int _id)
    {
        if (event_IncreasedRelation != null)
        {
            event_IncreasedRelation.Invoke(_id);
        }
    }

    public static void OnEvent_event_TalkedWith(int _id)
    {
        if (event_TalkedWith != null)
        {
            event_TalkedWith.Invoke(_id);
        }
    }

    public static void OnEvent_event_DancedWith(int _id)
    {
        if (event_DancedWith != null)
        {
            event_DancedWith.Invoke(_id);
        }
    }

    public static void OnEvent_StartedMinigame()
    {
        if (event_startedMinigame != null)
        {
            event_startedMinigame.Invoke();
        }
    }

    #region MARKET MINIGAME
    /// <summary>
    /// Returns false for an empty list and true only when every controller reports complete; the
    /// list must exist, so Initialize must have run.
    /// </summary>
    public bool HasCompletedMarketMiniMissions()
    {
        if (eventMinigameController.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < eventMinigameController.Count; i++)
        {
            if (!eventMinigameController[i].IsComplete())
            {
                return false;
            }
        }
        return true;
    }
    #endregion
    /// <summary>
    /// Plain storage for a progress value that states write and read back.
    /// </summary>
    float _stateActionPercentage = 0f;

    public void SetStatePercentage(float percentage)
    {
        _stateActionPercentage = percentage;
    }

    public float GetstatePercentage()
    {
        return _stateActionPercentage;
    }

    /// <summary>
    /// Chooses the story type from the channel, with gaming as the default and Cocina or Music
    /// overriding it, then creates a random story of that type and shows the alert sign. With no
    /// story available isStoryNPC is still set, but no story or sign is created.
    /// </summary>
    public void SetAsStoryNPC()
    {
        isStoryNPC = true;
        StoryDAO.EStoryType type = StoryDAO.EStoryType.MakeVideoGaming;
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            type = StoryDAO.EStoryType.MakeVideoCocina;
        }
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            type = StoryDAO.EStoryType.MakeVideoMusic;
        }
        List<Story_data> storyPLayer1 = Engine.Get().storyFactory.GetAllStoriesOfType(type);
        if (storyPLayer1 != null && storyPLayer1.Count > 0)
        {
            Story_data f = storyPLayer1[UnityEngine.Random.Range(0, storyPLayer1.Count)];
            npcStory = Engine.Get().storyFactory.createStory(f, -1, youtuber, false);
            ShowAlertSign();
        }

    }
}
