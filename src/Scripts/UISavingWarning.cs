/*
 * Persistent singleton that shows an animated saving icon while SaveGameDataManager reports disk
 * operations and hides it with a sound after they end.
 */
using UnityEngine;
using System.Collections;

public class UISavingWarning : MonoBehaviour {
    private static UISavingWarning _instance;

    public GameObject warningIcon;
    public Animator anim;
    private Coroutine cour;

	// Use this for initialization
	void Awake () {
        // Only the first instance survives scene loads; later copies destroy themselves.
        if (_instance == null) {
            _instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

    private void Start() {
        warningIcon.SetActive(false);
    }

    private void OnEnable() {
        SaveGameDataManager.Instance.OnDiskOperationStarted += OnDiskOperationStarted;
        SaveGameDataManager.Instance.OnDiskOperationEnded += OnDiskOperationEnded;
    }
    
    private void OnDisable() {
        SaveGameDataManager.Instance.OnDiskOperationStarted -= OnDiskOperationStarted;
        SaveGameDataManager.Instance.OnDiskOperationEnded -= OnDiskOperationEnded;
    }

    private void OnDiskOperationStarted() {
        // Plays the show animation only when the icon is hidden, so overlapping operations do not
        // restart it.
        if (!warningIcon.activeSelf) {
            warningIcon.SetActive(true);
            anim.Play("AC_Loading_Icon_Show");
        }
    }

    private void OnDiskOperationEnded() {
        // cour stays set until the hide sequence finishes, so only one runs at a time.
        if (cour == null) {
            cour = StartCoroutine(HideWarningIcon());
        }
    }

    private IEnumerator HideWarningIcon() {
        if (warningIcon.activeSelf) {
            // One second after the end the Hide trigger and sound play, and the icon is
            // deactivated two seconds later, in realtime.
            yield return new WaitForSecondsRealtime(1f);
            anim.SetTrigger("Hide");
            SoundManager.playSound("save_complete", 0.1f);
            yield return new WaitForSecondsRealtime(2f);
            warningIcon.SetActive(false);
            cour = null;
        }
    }
}
