/*
 * Persistent singleton loading screen with a fill bar that eases toward a target percent.
 * ShowLoading opens it, callers report progress through SetPercent, Update moves actualPercent
 * toward desiredPercent, and HideLoading closes it after a short delay. Awake keeps the first
 * instance across scenes and applies seasonal sprites and colours.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DAO;

public class UILoading : MonoBehaviour {
	private static UILoading _instance;
	public GameObject objectLoading;
	public Image fillImage;
	public Text fillText;
	public Text fillLoading;
	public GameObject objectSuperAlertClose;
	public Text textSuperAlertClose;

	public static bool fullLoaded;

	private float actualPercent;
	private float desiredPercent;

	public string[] seasonImages;
	public string[] seasonBackgrounds;
	public string[] seasonForegrounds;
	public Color[] seasonTextColors;
	public Color[] seasonBackgroundColors;
	public Image blankImage;
	public Image backgroundImage;

    /// <summary>
    /// Returns the existing instance, finding one in the scene or creating it from the Resources
    /// prefab, and cancels any pending SelfDestroy invoke so a requested screen is not torn down.
    /// </summary>
    public static UILoading instance{
		get{
			if (_instance == null) {		
				_instance = GameObject.FindObjectOfType<UILoading> ();
				if (_instance == null) {
					GameObject go = Instantiate (Resources.Load ("Prefabs/UILoading"), Vector3.zero, Quaternion.identity) as GameObject;
					_instance = go.GetComponent<UILoading> ();
				} else {
                    _instance.CancelInvoke("SelfDestroy");
				}
			}
			else {
                _instance.CancelInvoke("SelfDestroy");
            }
			return _instance;
		}
	}

	void Awake(){
		DontDestroyOnLoad (gameObject);
		// The first instance becomes the singleton with both panels hidden; later copies destroy
		// themselves.
		if (_instance == null) {
			_instance = this;
			_instance.objectLoading.SetActive (false);
			_instance.objectSuperAlertClose.SetActive (false);
		} else {
			Destroy (gameObject);
		}

		if(SeasonCustomizer.GetCurrentSeason() != SeasonCustomizer.SeasonName.None){
			int s = (int)SeasonCustomizer.GetCurrentSeason();
			// Season values are used 1-based, so season s reads index s - 1 of each array; the
			// length check guards that index on seasonBackgrounds.
			if(seasonBackgrounds.Length >= s){
				Sprite[] allSprites = Resources.LoadAll<Sprite>(seasonImages[s - 1]);
				for(int i=0; i<allSprites.Length; i++){
					if(allSprites[i].name == seasonBackgrounds[s - 1]){
						backgroundImage.sprite = allSprites[i];
					}else if(allSprites[i].name == seasonForegrounds[s - 1]){
						fillImage.sprite = allSprites[i];
					}
				}
				fillText.color = seasonTextColors[s-1];
				fillLoading.color = seasonTextColors[s-1];
				blankImage.color = seasonBackgroundColors[s-1];
			}
		}
	}
	
	public delegate void OnAnimationFinish();
	public OnAnimationFinish callback = null;

	public void ShowLoading(OnAnimationFinish _callback = null){
		Debug.Log ("show loading");
		UILoading.fullLoaded = false;
        GameCursor.instance.SetCursor(GameCursor.CursorType.LOAD, false);
		// If already showing, the bar jumps to full and the callback runs at once without
		// reopening.
		if (objectLoading.activeSelf) {
			SetPercent(1f);
			if(_callback!=null)
				_callback();
			return;
		} 
		SetPercent (0);
		objectLoading.SetActive (true);
		if (_callback != null)
			_callback ();

		// Starts a 60-second timeout check when a report log exists; HideLoading stops it.
		if (UIReportLog.instance) {
			UIReportLog.instance.startTimeoutCheck (60f);
		}
	}

	/// <summary>
	/// Sets the percent.
	/// </summary>
	/// <param name="zer_to_one">From 0 to 1</param>
	public void SetPercent(float zer_to_one){
        Debug.Log("Loading " + Loader.ActualScene.ToString() + " " + zer_to_one + " " + actualPercent);
        // The displayed value is first raised to the previous target, and above 0.1 the new target
        // cannot fall below it, so the bar does not move backwards. Example: actual 0.3, previous
        // target 0.5, SetPercent(0.4) leaves both at 0.5.
        actualPercent = Mathf.Max (actualPercent, desiredPercent);
        desiredPercent = Mathf.Clamp (zer_to_one, 0f, 1f);
		if (desiredPercent > 0.1f) {
			desiredPercent = Mathf.Max (actualPercent,desiredPercent);
		}
		// Full and empty targets are applied at once instead of being animated by Update.
		if (desiredPercent >= 1f) {
			actualPercent = 1f;
			fillImage.fillAmount = 1f;
			fillText.text = string.Empty;
		} else if (desiredPercent <= 0f) {
			actualPercent = 0f;
			fillImage.fillAmount = 0f;
			fillText.text = string.Empty;
		}
	}

	public void HideLoading(){
		Debug.Log ("HideLoading 0");
		// The flag stops repeated calls from starting overlapping hide coroutines; cHideLoading
		// clears it.
		if (_processHidingStarted) {
			return;
		}
		Debug.Log ("HideLoading 1");
		_processHidingStarted = true;
		StartCoroutine (cHideLoading());

		if (UIReportLog.instance) {
            UIReportLog.instance.stopTimeoutCheck ();
		}
	}

	private bool _processHidingStarted = false;

	public IEnumerator cHideLoading(){
		fullLoaded = true;
        fillText.text = string.Empty;
        Debug.Log ("HideLoading 3");
        GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);
        // Realtime wait, so the half-second delay still passes when time scale is zero.
        yield return new WaitForSecondsRealtime (0.5f);
		objectLoading.SetActive (false);
        _processHidingStarted = false;
        Debug.Log ("HideLoading 4");
        yield return null;
        Debug.Log ("HideLoading 5");
        SetPercent (0f);
        Debug.Log ("HideLoading 6");
    }

	public void SelfDestroy(){
        // Clearing the static reference lets the next instance access find or create a new screen.
        _instance = null;
        Debug.Log ("HideLoading 6");
        DestroyObject (gameObject);
        Debug.Log ("HideLoading 7");
    }

	public bool IsShowing(){
		return objectLoading.activeSelf;
	}

	public void Update(){
		if (!objectLoading.activeSelf) {
			if (fillImage.fillAmount!=0f) {
				fillImage.fillAmount = 0f;
			}
			return;
		}

		if (Input.GetKey (KeyCode.LeftAlt) && Input.GetKeyUp (KeyCode.F8)) {
            Debug.Log("Hiding loading user requested");
            HideLoading ();
			return;
		}

		if (actualPercent >= 1f && fillImage.fillAmount>=1f) { 
			return;
		}

		// A target of zero resets the bar; any other target below the displayed value is raised to
		// it.
		if (actualPercent > desiredPercent) {
            if (desiredPercent == 0f) {
                desiredPercent = 0f;
                actualPercent = 0f;
            } else {
                desiredPercent = actualPercent;
            }
        }
		if (actualPercent < desiredPercent) {
			// Speed is the remaining gap per second with a floor of 0.05, so a gap of 0.5 at 60
			// fps adds about 0.0083 per frame.
			actualPercent = actualPercent + Mathf.Max(0.05f,(desiredPercent - actualPercent))*Time.deltaTime;
			fillImage.fillAmount = actualPercent;
			// Percent text rounds up and 100 shows as empty text; 0.994 gives 100, so the text is
			// cleared.
			int actualPercentPoints = Mathf.CeilToInt(actualPercent*100);
			if(actualPercentPoints>100){
				actualPercent = 1f;
				actualPercentPoints = 100;
			}
			if(actualPercentPoints<100){
				fillText.text = actualPercentPoints+"%";
			}else{
				fillText.text = string.Empty;
			}
			Debug.Log(fillText.text);
		} 
	}

	public void ShowSuperAlertClose(string text){
		Debug.LogException (new System.Exception ("Show Super Alert"));
		textSuperAlertClose.text = text;
		objectSuperAlertClose.SetActive (true);
		// Shows the alert and quits the application 20 seconds later.
		Invoke ("SuperCloseDelayed", 20f);
	}

	public void SuperCloseDelayed(){
		Application.Quit ();
	}
}
