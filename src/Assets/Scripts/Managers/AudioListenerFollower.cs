using UnityEngine;

// The one AudioListener of the game: it follows the camera that shows the game, so sounds are heard from where
// the player looks. The listeners that scenes bring with their cameras are removed (CleanOtherListeners).
public class AudioListenerFollower : MonoBehaviour
{
    private static AudioListenerFollower _instance;

    private AudioListener listener;

    public static AudioListenerFollower instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioListenerFollower>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioListenerFollower");
                _instance = go.AddComponent<AudioListenerFollower>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = this;
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
        listener = GetComponent<AudioListener>();
        if (listener == null)
        {
            listener = gameObject.AddComponent<AudioListener>();
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void CleanOtherListeners()
    {
        AudioListener[] listeners = FindObjectsOfType<AudioListener>();
        for (int i = 0; i < listeners.Length; i++)
        {
            if (listeners[i] != listener)
            {
                Destroy(listeners[i]);
            }
        }
    }

    private void LateUpdate()
    {
        Camera cam = null;
        if (Game.instance != null && Game.instance.cameras != null)
        {
            cam = Game.instance.cameras.GetActiveCamera();
        }
        if (cam == null)
        {
            cam = Camera.main;
        }
        if (cam != null)
        {
            transform.position = cam.transform.position;
            transform.rotation = cam.transform.rotation;
        }
    }
}
