// Stand-in for Unity's Animator, AnimatorStateInfo, RuntimeAnimatorController, AnimatorOverrideController,
// StateMachineBehaviour and Avatar, with the members the game calls: the Animator keeps its parameters and the
// state last played, and plays nothing; the state it reports has always finished playing. A view may give the
// states' tags (.Animator.tags = state:tag; ...), the children their clips show (.Animator.shows = state:Child; ...)
// and their clips' lengths (.Animator.lengths = state:seconds; ...) where the real controller would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public class Avatar : Object
    {
        public bool isValid
        {
            // This is always true here, even for an avatar Unity would report as not valid.
            get { return true; }
        }

        public bool isHuman { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips
        {
            // This is always empty here, where Unity lists the clips the controller uses.
            get { return new AnimationClip[0]; }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                return overrides.TryGetValue(name, out clip) ? clip : null;
            }
            set { overrides[name] = value; }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return clip == null ? null : this[clip.name]; }
            set
            {
                if (clip != null)
                {
                    this[clip.name] = value;
                }
            }
        }

        public int overridesCount
        {
            get { return overrides.Count; }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public bool isLooping { get; set; }
        public bool legacy { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // The state an Animator reports: the one last played (by Play, CrossFade or a trigger), always finished.
    // IsTag(tag) holds when the tag was given to the state with Animator.SetStateTag, or else when the tag is one or
    // more running words of the state's short name ("anim_sit_idle" has the tags "anim", "sit", "idle", "sit_idle" ...).
    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal string stateTag;
        internal float stateSpeed;
        internal float stateTime;

        public bool IsName(string name)
        {
            if (name == null || stateName == null)
            {
                return false;
            }
            if (name == stateName)
            {
                return true;
            }
            if (name.IndexOf('.') >= 0 && stateName.IndexOf('.') >= 0)
            {
                return false;
            }
            return ShortName(name) == ShortName(stateName);
        }

        public bool IsTag(string tag)
        {
            if (tag == null || stateName == null)
            {
                return false;
            }
            if (stateTag != null)
            {
                return string.Equals(tag, stateTag, StringComparison.OrdinalIgnoreCase);
            }
            string words = "_" + ShortName(stateName).Replace(' ', '_').Replace('-', '_') + "_";
            return words.IndexOf("_" + tag.Replace(' ', '_').Replace('-', '_') + "_", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public float normalizedTime
        {
            get { return stateTime; }
        }

        public float length
        {
            // This is always one second here, whatever the state, where Unity gives the state's
            // length in seconds.
            get { return 1f; }
        }

        public float speed
        {
            get { return stateSpeed; }
        }

        public float speedMultiplier
        {
            get { return 1f; }
        }

        public bool loop
        {
            // This is always false here, even for looping states.
            get { return false; }
        }

        public int shortNameHash
        {
            get { return Animator.StringToHash(ShortName(stateName ?? "")); }
        }

        public int fullPathHash
        {
            get { return Animator.StringToHash(stateName ?? ""); }
        }

        public int nameHash
        {
            get { return fullPathHash; }
        }

        public int tagHash
        {
            get { return Animator.StringToHash(stateTag ?? ""); }
        }

        internal static string ShortName(string name)
        {
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(dot + 1);
        }
    }

    public class Animator : Behaviour
    {
        // The state an Animator is in before anything is played.
        public const string DefaultState = "Idle";

        static readonly Dictionary<int, string> namesByHash = new Dictionary<int, string>();

        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<string, string> stateTags = new Dictionary<string, string>();
        Dictionary<int, string> currentStates = new Dictionary<int, string>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public float speed = 1f;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;
        public bool applyRootMotion;
        public bool keepAnimatorControllerStateOnDisable;
        public bool fireEvents = true;
        public bool logWarnings = true;
        public Avatar avatar;
        public RuntimeAnimatorController runtimeAnimatorController;

        // The animation events of the states, as a view gives them ("state:Method[:argument]; ..."): sent to the
        // GameObject once the state's clip has played (the frame after it is entered, unless the view gives the clip's
        // length in seconds: .Animator.lengths = state:seconds; ...), as the clips' events would be.
        public string events;
        public string lengths;
        List<KeyValuePair<string, string>> pendingEvents = new List<KeyValuePair<string, string>>();
        float playedAt;

        // The controller's transitions, as a view gives them: a state left once it has played ("gosleep>sleep"): the
        // frame after the state is entered the animator moves on to the next one; and the state a trigger leads to
        // ("trigger:state"); a trigger it doesn't name leads to the state of the same name.
        public string transitions;
        string leaving;

        // The children a state's clip shows while it plays, as a view gives them ("state:Child; ..."): made active when
        // the state is entered and inactive again once it has played.
        public string shows;
        List<GameObject> shown = new List<GameObject>();
        int shownFrame;

        float ClipLength(string state)
        {
            float seconds;
            return float.TryParse(ViewEntry(lengths, state), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) ? seconds : 0f;
        }

        // An animator that comes to life with nothing played plays its default state, as Unity's does.
        void OnEnable()
        {
            if (!currentStates.ContainsKey(0))
            {
                Enter(DefaultState);
            }
        }

        void Enter(string state)
        {
            leaving = state;
            playedAt = Time.time + ClipLength(state);
            string show = ViewEntry(shows, state);
            Transform child = show != null ? transform.Find(show) : null;
            if (child != null)
            {
                child.gameObject.SetActive(true);
                shown.Add(child.gameObject);
                shownFrame = Time.frameCount;
            }
            if (string.IsNullOrEmpty(events))
            {
                return;
            }
            foreach (string entry in events.Split(';'))
            {
                string[] parts = entry.Split(':');
                if (parts.Length > 1 && parts[0].Trim() == state)
                {
                    pendingEvents.Add(new KeyValuePair<string, string>(parts[1].Trim(), parts.Length > 2 ? parts[2].Trim() : null));
                }
            }
        }

        void Update()
        {
            if (shown.Count > 0 && Time.frameCount > shownFrame && Time.time >= playedAt)
            {
                foreach (GameObject go in shown)
                {
                    if (go != null)
                    {
                        go.SetActive(false);
                    }
                }
                shown.Clear();
            }
            string from = leaving;
            leaving = null;
            if (from != null && !string.IsNullOrEmpty(transitions) && GetCurrentStateName(0) == from)
            {
                foreach (string entry in transitions.Split(';'))
                {
                    string[] parts = entry.Split('>');
                    if (parts.Length > 1 && parts[0].Trim() == from)
                    {
                        Play(parts[1].Trim(), 0);
                        break;
                    }
                }
            }
            if (pendingEvents.Count == 0 || Time.time < playedAt)
            {
                return;
            }
            KeyValuePair<string, string>[] due = pendingEvents.ToArray();
            pendingEvents.Clear();
            foreach (KeyValuePair<string, string> e in due)
            {
                float number;
                object argument = e.Value == null ? null : float.TryParse(e.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? (object)number : e.Value;
                gameObject.SendMessage(e.Key, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        // The tags of the states, as a view gives them ("state:tag; ..."), where the real controller would give them.
        public string tags;

        string ViewTag(string state)
        {
            return ViewEntry(tags, state);
        }

        // The value a view gives a state in one of its lists ("state:value; ..."), or null
        static string ViewEntry(string list, string state)
        {
            if (string.IsNullOrEmpty(list))
            {
                return null;
            }
            foreach (string entry in list.Split(';'))
            {
                string[] parts = entry.Split(':');
                if (parts.Length == 2 && parts[0].Trim() == state)
                {
                    return parts[1].Trim();
                }
            }
            return null;
        }

        // A copy made by Instantiate starts afresh, as Unity's does (the state tags given are kept).
        internal override void ResetClone(GameObject copy)
        {
            base.ResetClone(copy);
            bools = new Dictionary<string, bool>();
            ints = new Dictionary<string, int>();
            floats = new Dictionary<string, float>();
            triggers = new HashSet<string>();
            stateTags = new Dictionary<string, string>(stateTags);
            currentStates = new Dictionary<int, string>();
            layerWeights = new Dictionary<int, float>();
            pendingEvents = new List<KeyValuePair<string, string>>();
            shown = new List<GameObject>();
            leaving = null;
        }

        public bool isInitialized
        {
            get { return gameObject != null && gameObject.activeInHierarchy; }
        }

        public bool hasBoundPlayables
        {
            get { return runtimeAnimatorController != null; }
        }

        public bool isHuman
        {
            get { return avatar != null && avatar.isHuman; }
        }

        public int layerCount
        {
            // There is one layer only here, and GetLayerIndex knows only the base layer.
            get { return 1; }
        }

        // The name of the state last played on a layer (the trigger's name after SetTrigger).
        public string GetCurrentStateName(int layerIndex)
        {
            string state;
            return currentStates.TryGetValue(layerIndex, out state) ? state : DefaultState;
        }

        // Gives a state the tag its AnimatorStateInfo.IsTag reports (the real controller's tags are not read).
        public void SetStateTag(string stateName, string tag)
        {
            stateTags[AnimatorStateInfo.ShortName(stateName)] = tag;
        }

        public static int StringToHash(string name)
        {
            // Unity uses CRC32 of the name; any stable hash serves the game's comparisons.
            uint crc = 0xffffffffu;
            foreach (char ch in name ?? "")
            {
                crc ^= (byte)ch;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xedb88320u : crc >> 1;
                }
            }
            int hash = (int)~crc;
            lock (namesByHash)
            {
                namesByHash[hash] = name;
            }
            return hash;
        }

        static string NameOf(int hash)
        {
            lock (namesByHash)
            {
                string name;
                return namesByHash.TryGetValue(hash, out name) ? name : hash.ToString();
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetBool(int id, bool value)
        {
            // An id not made by StringToHash here is stored under its number as text, so it
            // doesn't meet the same parameter set by name, unlike Unity, where any id equal to the
            // parameter's hash finds it.
            SetBool(NameOf(id), value);
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) ? value : triggers.Contains(name);
        }

        public bool GetBool(int id)
        {
            return GetBool(NameOf(id));
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public void SetInteger(int id, int value)
        {
            SetInteger(NameOf(id), value);
        }

        public int GetInteger(string name)
        {
            int value;
            // A parameter never set reads as 0 here, where Unity also warns that the parameter
            // doesn't exist.
            return ints.TryGetValue(name, out value) ? value : 0;
        }

        public int GetInteger(int id)
        {
            return GetInteger(NameOf(id));
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            // The damping is ignored and the value is set at once, where Unity moves it toward the
            // value over dampTime.
            floats[name] = value;
        }

        public void SetFloat(int id, float value)
        {
            SetFloat(NameOf(id), value);
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public float GetFloat(int id)
        {
            return GetFloat(NameOf(id));
        }

        // A trigger stays set until reset, and moves the animator to the state of the same name.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            string state = name;
            foreach (string entry in (transitions ?? "").Split(';'))
            {
                string[] parts = entry.Split(':');
                if (parts.Length == 2 && parts[0].Trim() == name)
                {
                    state = parts[1].Trim();
                }
            }
            currentStates[0] = state;
            Enter(state);
        }

        public void SetTrigger(int id)
        {
            SetTrigger(NameOf(id));
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void ResetTrigger(int id)
        {
            ResetTrigger(NameOf(id));
        }

        public bool IsTriggerSet(string name)
        {
            return triggers.Contains(name);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// The normalizedTime is ignored, and the state is entered at once.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName == null)
            {
                return;
            }
            currentStates[layer < 0 ? 0 : layer] = stateName;
            Enter(stateName);
        }

        public void Play(int stateNameHash)
        {
            Play(NameOf(stateNameHash), -1, float.NegativeInfinity);
        }

        public void Play(int stateNameHash, int layer)
        {
            Play(NameOf(stateNameHash), layer, float.NegativeInfinity);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Play(NameOf(stateNameHash), layer, normalizedTime);
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, 0f);
        }

        /// <summary>
        /// There is no blend: the state is played at once, so IsInTransition never reports true.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName, -1, 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f)
        {
            Play(NameOf(stateHashName), layer, normalizedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            Play(stateName, layer, 0f);
        }

        public bool HasState(int layerIndex, int stateID)
        {
            // This is always true here, whether or not the state exists, where Unity checks the
            // controller.
            return true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.stateName = GetCurrentStateName(layerIndex);
            string tag;
            info.stateTag = stateTags.TryGetValue(AnimatorStateInfo.ShortName(info.stateName), out tag) ? tag : ViewTag(AnimatorStateInfo.ShortName(info.stateName));
            info.stateSpeed = speed;
            info.stateTime = 1f;
            return info;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            // This is always an empty state with no name, as no transition is ever under way.
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            return layerWeights.TryGetValue(layerIndex, out weight) ? weight : (layerIndex == 0 ? 1f : 0f);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            layerWeights[layerIndex] = weight;
        }

        public int GetLayerIndex(string layerName)
        {
            return layerName == "Base Layer" ? 0 : -1;
        }

        public void Rebind()
        {
            // This clears the parameters and the state played, so layer 0 falls back to
            // DefaultState, while layer weights and state tags are kept.
            bools.Clear();
            ints.Clear();
            floats.Clear();
            triggers.Clear();
            currentStates.Clear();
        }

        /// <summary>
        /// This does nothing here, and no playback is recorded or replayed.
        /// </summary>
        public void StopPlayback()
        {
        }

        public void StartPlayback()
        {
        }

        /// <summary>
        /// This does nothing here, where Unity writes the default values of the animated
        /// properties.
        /// </summary>
        public void WriteDefaultValues()
        {
        }
    }
}
