/*
 * Base behaviour for popup panels: a Data object carries the content that a subclass's Show reads,
 * In activates the panel, may pause the engine and registers it with the gamepad controller, and
 * Out resumes time and unregisters it. In also starts a 0.6 s realtime timer that sets
 * HasINAnimationEnded. Button handlers guarded on that flag therefore ignore input right after
 * opening, and they still unlock if OnAnimationInEnded is never called. OnAnimationOutEnded
 * deactivates the object and runs the callback stored by Out. The hasCalledOut flag makes
 * OnDisable run Out whenever the object is disabled before Out has been called.
 */
using UnityEngine;
using System.Collections;

public class UIGenericPopup : MonoBehaviour
{

    /// <summary>
    /// Bag of popup content. Each constructor fills only the fields one kind of popup reads and
    /// leaves the rest at their defaults (null, 0, false). hasCancel is set by none of them, so
    /// callers must assign it directly.
    /// </summary>
    public class Data
    {
        public string namenpc;
        public string title;
        public string des;
        public Sprite sprite;
        public DataLevelUpItem[] datalevelupItems;
        public EType type;
        public int fromRelation;
        public int toRelation;
        public bool isIncrease;
        public int mark;
        public int timesWeek;
        public int timeMonth;

        public delegate_Result callbackResult;

        public int level;
        public DAO.Video video;
        public YoutuberController youtuber;
        public string des2;
        public Sprite spriteMarket;
        public DAO.Action_cards cards;

        public bool hasCancel;

        /// <summary>
        /// The 8 s default survives only in constructors that don't assign waitTime; the
        /// title/message constructor replaces it with its own parameter default of 0.
        /// UIGenericPopupBi treats a positive value as an auto-cancel delay.
        /// </summary>
        public float waitTime=8f;
        /// <summary>
        /// Null means "use the subclass's default label"; UIGenericPopupBi tests for null, not for
        /// an empty string.
        /// </summary>
        public string textOK = null;
        public string textNO = null;
        public Data(EType _type)
        {
            type = _type;
        }
        public Data(EType _type, DAO.Action_cards _cards)
        {
            cards = _cards;
            type = _type;
        }


        public Data(string _title, string _message, EType _type, Sprite _sprite, delegate_Result _callback, float _waitTime = 0)
        {
            title = _title;
            des = _message;
            type = _type;
            sprite = _sprite;
            callbackResult = _callback;
            waitTime = _waitTime;
        }
        public Data(string _title, string _message, string _message2, string _stringButtonOk, EType _type, Sprite _sprite, Sprite _spriteMarket, delegate_Result _callback)
        {
            title = _title;
            des = _message;
            des2 = _message2;
            type = _type;
            sprite = _sprite;
            spriteMarket = _spriteMarket;
            callbackResult = _callback;
            // A null or empty button text keeps textOK null, so the default OK label is used.
            if(!string.IsNullOrEmpty(_stringButtonOk))
            textOK = _stringButtonOk;

        }
        public Data(string _title, string _message, EType _type, Sprite _sprite, int _from, int _to, bool _isIncrease, string _namenpc, delegate_Result _callback)
        {
            title = _title;
            des = _message;
            type = _type;
            sprite = _sprite;
            callbackResult = _callback;
            fromRelation = _from;
            toRelation = _to;
            namenpc = _namenpc;
            isIncrease = _isIncrease;
        }
        public Data(int _mark, delegate_Result _callback)
        {
            mark = _mark;
            type = EType.EXAM;
            callbackResult = _callback;
        }
        public Data(string _message, EType _type, int _level, DataLevelUpItem[] _data, delegate_Result _callback)
        {
            des = _message;
            type = _type;
            level = _level;
            datalevelupItems = _data;
            callbackResult = _callback;
        }

        public Data(EType _type, DAO.Video vid)
        {
            type = _type;
            video = vid;
        }

        public Data(EType _type, string _title, string _question,
                string _textOK, string _textNO,
                Sprite _sprite, delegate_Result _callback)
        {
            type = _type;
            title = _title;
            des = _question;
            textOK = _textOK;
            textNO = _textNO;
            sprite = _sprite;
            callbackResult = _callback;
        }

        public Data(EType _type, string _question, string _des, YoutuberController _yout, delegate_Result _callback)
        {
            type = _type;
            // The question text goes into title, not des.
            title = _question;
            des = _des;
            youtuber = _yout;
            callbackResult = _callback;
        }

        public class DataLevelUpItem
        {
            public Sprite sprite;
            public IconTypes iconType;
            public string sUp;
            public string sDown;
            public int numItems;
            public string extraText;
            public string extraTitle;
            /// <summary>
            /// Order matters: UIGenericPopupLevelup indexes listSprites by (int)iconType, so Comida
            /// is 0 and None is 13. Reordering these shifts every row's sprite.
            /// </summary>
            public enum IconTypes
            {
                Comida,
                Consolas,
                Arcade,
                Ropa,
                Decoracion,
                Ordenadores,
                Clips,
                Cartas,
                Bombillas,
                Talent,
                Skill,
                Instruments,
                Ingredients,
                None
            }

        }

    }


    /// <summary>
    /// When true, In pauses the engine unless it is already paused.
    /// </summary>
    public bool StopsTime;
    public bool isVisible;
    /// <summary>
    /// Subclass button handlers return early until this is true. It is set by OnAnimationInEnded or
    /// by the 0.6 s timer, whichever comes first.
    /// </summary>
    protected bool HasINAnimationEnded;

    private delegate_InFinished callbackIn;
    private delegate_OutFinished callbackOut;
    /// <summary>
    /// Replaced on every In call; subclasses invoke it with true for OK and false for cancel.
    /// </summary>
    protected delegate_Result  callbackResult;


    public  enum EType
    {
        HOMO = 0,
        BI = 1,
        RELATION_CHANGE = 2,
        EXAM = 3,
        LEVELUP = 4,
        VIDEO_END = 5,
        RIVAL = 6,
        VIDEO_RESULT = 7,
        VIDEO_COMMENTS = 8,
        MINI_HISTORIAS = 9,
        MARKET_HOMO = 10,
        MARKET_BI = 11,
        CPM = 12
    }

    public delegate void delegate_InFinished();
    public delegate void delegate_OutFinished();
    public delegate void delegate_Result(bool ok);


    /// <summary>
    /// True from Out until the next In, so OnDisable doesn't run Out a second time.
    /// </summary>
    private bool hasCalledOut = false;

    /// <summary>
    /// Deactivating the object without Out, including through OutSilent, calls Out here. The
    /// subclass override runs, and it resumes time and ends the gamepad panel.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (hasCalledOut == false)
            Out();
    }

    public virtual void In(delegate_InFinished callback = null, delegate_Result _callbackResult = null)
    {
        callbackIn = callback;
        callbackResult = _callbackResult;
        // The object must be active before StartCoroutine below, because Unity can't start a
        // coroutine on an inactive object.
        this.gameObject.SetActive(true);
        isVisible = true;
        HasINAnimationEnded = false;
        StartCoroutine(AllowCloseScreen());
        // The already-paused check keeps a popup opened over a paused game from pausing again.
        if (StopsTime && Engine.Get() != null && !Engine.Get().game_paused)
        {
            Engine.Get().pause();
        }
        if (GamepadGUIController.instance != null)
            GamepadGUIController.instance.StartPanel(gameObject);
        hasCalledOut = false;
    }



    /// <summary>
    /// Hides without storing a callback. Because hasCalledOut is still false after In,
    /// SetActive(false) fires OnDisable, which then calls Out.
    /// </summary>
    public void OutSilent()
    {
        isVisible = false;
        this.gameObject.SetActive(false);
        if (GamepadGUIController.instance != null)
            GamepadGUIController.instance.EndPanel(gameObject);
    }
    /// <summary>
    /// Doesn't deactivate the object. That is left to OnAnimationOutEnded or to subclass overrides.
    /// Time resumes only if it is paused and UIController.canResumeTime allows it.
    /// </summary>
    public virtual void Out(delegate_OutFinished callback = null)
    {
        callbackOut = callback;
        isVisible = false;
        if (Engine.Get() != null && Engine.Get().game_paused && UIController.instance.canResumeTime())
        {
            Engine.Get().resume();
        }
        if (GamepadGUIController.instance != null)
            GamepadGUIController.instance.EndPanel(gameObject);
        hasCalledOut = true;
    }

    public void OnAnimationInEnded()
    {
        HasINAnimationEnded = true;
        if (callbackIn != null)
            callbackIn();
    }
    public void OnAnimationOutEnded()
    {
        isVisible = false;
        this.gameObject.SetActive(false);
        if (GamepadGUIController.instance != null)
            GamepadGUIController.instance.EndPanel(gameObject);
        if (callbackOut != null)
            callbackOut();
    }

	/// <summary>
	/// Realtime wait, so it ends even if pausing stops scaled time.
	/// </summary>
	IEnumerator AllowCloseScreen()
    {
        yield return new WaitForSecondsRealtime(0.6f);
        // Unity's overloaded null check is true once the component is destroyed, which avoids
        // touching a destroyed popup.
        if (this != null)
            HasINAnimationEnded = true;
    }
}
