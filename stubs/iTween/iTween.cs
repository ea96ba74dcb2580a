// Stand-in for the iTween tweening plug-in, with the calls the game makes (MoveTo, ScaleTo, ValueTo, Hash): each
// tween is a component that moves its value over its time, eased, then sends its oncomplete message.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeOutBounce,
        easeOutExpo
    }

    enum Kind
    {
        Move,
        Scale,
        Value
    }

    Kind kind;
    Hashtable args;
    Vector3[] path;
    Vector3 endScale;
    float from;
    float to;
    float delay;
    float duration = 1f;
    float elapsed;
    EaseType ease = EaseType.easeOutExpo;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd count silently drops the last key, while iTween logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        // A tween already running on this object keeps going alongside this one, whereas iTween
        // stops a conflicting one.
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        if (args.Contains("time"))
        {
            tween.duration = System.Convert.ToSingle(args["time"]);
        }
        if (args.Contains("delay"))
        {
            tween.delay = System.Convert.ToSingle(args["delay"]);
        }
        if (args.Contains("easetype"))
        {
            // Only an EaseType value works here, while iTween also takes the ease as a string.
            tween.ease = (EaseType)args["easetype"];
        }
        Vector3 start = kind == Kind.Scale ? target.transform.localScale : target.transform.position;
        if (args.Contains("path"))
        {
            Vector3[] points = (Vector3[])args["path"];
            tween.path = new Vector3[points.Length + 1];
            tween.path[0] = start;
            points.CopyTo(tween.path, 1);
        }
        else if (kind == Kind.Move)
        {
            // Only a Vector3 is read, while iTween also accepts a Transform here.
            tween.path = new[] { start, (Vector3)args["position"] };
        }
        tween.endScale = args.Contains("scale") ? (Vector3)args["scale"] : start;
        if (kind == Kind.Scale)
        {
            tween.path = new[] { start, tween.endScale };
        }
        if (kind == Kind.Value)
        {
            tween.from = System.Convert.ToSingle(args["from"]);
            tween.to = System.Convert.ToSingle(args["to"]);
        }
    }

    float Eased(float t)
    {
        switch (ease)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeOutQuad:
                return -t * (t - 2f);
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f)
                {
                    return 7.5625f * t * t;
                }
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        float e = Eased(t);
        if (kind == Kind.Value)
        {
            Send("onupdate", "onupdatetarget", from + (to - from) * e);
        }
        else
        {
            // Path points are joined by straight lines here, while iTween follows a curved spline
            // through them.
            float along = e * (path.Length - 1);
            int segment = Mathf.Min((int)along, path.Length - 2);
            Vector3 point = path[segment] + (path[segment + 1] - path[segment]) * (along - segment);
            if (kind == Kind.Scale)
            {
                transform.localScale = point;
            }
            else
            {
                transform.position = point;
            }
        }
        if (t >= 1f)
        {
            Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
            Destroy(this);
        }
    }

    void Send(string message, string target, object value)
    {
        if (!args.Contains(message))
        {
            return;
        }
        GameObject receiver = args.Contains(target) ? (GameObject)args[target] : gameObject;
        receiver.SendMessage((string)args[message], value, SendMessageOptions.DontRequireReceiver);
    }
}
