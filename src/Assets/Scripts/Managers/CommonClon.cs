using UnityEngine;

// The object that the splash scene creates once and keeps across scenes, with the parts every scene shares
// (cursor, sound, gamepad navigation, ...). A second copy, from loading the splash scene again, removes itself.
public class CommonClon : MonoBehaviour
{
    public static CommonClon instance;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
