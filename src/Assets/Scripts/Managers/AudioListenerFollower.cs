using UnityEngine;

// The one AudioListener of the game: it follows the camera that shows the game, so sounds are heard from where
// the player looks. The listeners that scenes bring with their cameras are removed (CleanOtherListeners).
public class AudioListenerFollower : PersistentSingleton<AudioListenerFollower>
{
    private AudioListener listener;

    public static AudioListenerFollower instance
    {
        get { return FindOrCreate(); }
    }

    protected override void OnAwake()
    {
        listener = GetComponent<AudioListener>();
        if (listener == null)
        {
            listener = gameObject.AddComponent<AudioListener>();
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
