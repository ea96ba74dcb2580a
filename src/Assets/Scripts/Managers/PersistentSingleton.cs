using UnityEngine;

/// <summary>
/// A component the game keeps one of across the scenes: the first one awake stays (kept on load when it is a root
/// object) and any other destroys itself. OnAwake is the Awake of the one that stays.
/// </summary>
public abstract class PersistentSingleton<T> : MonoBehaviour where T : PersistentSingleton<T>
{
    private static T _instance;

    // The one there is, the one in the scene, or else a new one
    protected static T FindOrCreate()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<T>();
        }
        return Create();
    }

    // The one there is, or else a new one
    protected static T Create()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            _instance = go.AddComponent<T>();
        }
        return _instance;
    }

    protected abstract void OnAwake();

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = (T)this;
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
        OnAwake();
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
