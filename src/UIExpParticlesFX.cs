/*
 * Pools twenty copies of a prefab under this UI transform and flies one of them, showing a sprite
 * chosen by FX type, from a start point toward a target. Add takes a free pooled Animator from
 * GetBombilla, sets its sprite, position and callback, and starts an iTween chain. In the full
 * chain the icon rises, dips in OnCompleteFirst, flies to the destination in OnCompleteSecond, and
 * ends in OnCompleteThird. The just-up variant rises once and goes straight to OnCompleteThird,
 * which deactivates the icon so it can be reused and then runs its callback. iTween calls the
 * handlers on this object by name, so renaming them breaks the chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIExpParticlesFX : MonoBehaviour
{
    /// <summary>
    /// Pool of effect instances; an entry counts as free while its GameObject is inactive.
    /// </summary>
    List<Animator> instances;
    public GameObject originalPrefab;
    public Transform desti;
    Transform destitemp;
    public GameObject objXpBar;
    public Sprite xpSprite;
    public Sprite moneySprite;
    public Sprite eSprite;
    public Sprite cSprite;
    public Sprite pSprite;
    public Sprite violet;
    public Sprite blue;
    public Sprite orange;
    public Sprite brown;
    public Sprite green;
    public Sprite views;
    public Sprite subs;
    public Sprite carisma;
    /// <summary>
    /// Durations in seconds for the iTween stages; TimeTotalUp is used only by the just-up path.
    /// </summary>
    public float TimeTotalUp = 2f;
    public float TimeFirstUp = 0.4f;
    public float TimeSecondDown = 0.5f;
    public float TimeThirdDestination = 0.5f;

    // Use this for initialization
    void Start()
    {
        instances = new List<Animator>();

        // The pool size is fixed at 20, so at most 20 effects can be in flight and further Add
        // calls do nothing.
        for (int i = 0; i < 20; i++)
        {
            GameObject t = Instantiate(originalPrefab) as GameObject;
            t.transform.SetParent(transform);
            t.transform.localPosition = Vector3.zero;
            t.transform.localScale = Vector3.one;
            t.transform.localRotation = Quaternion.identity;
            t.SetActive(false);
            instances.Add(t.GetComponent<Animator>());
        }
        // The clones already exist at this point, so switching the prefab off does not affect
        // them.
        originalPrefab.SetActive(false);
    }

	public void Add(GameObject Origin, GameObject destination, YoutubersEnums.FXType type, ParticleFX.OnAnimFinish _callback = null, bool justup = false)
	{
		var fx = GetBombilla();
		// When the pool is exhausted the request is dropped and the callback is never invoked.
		if (fx == null)
		{
			return;
		}
		var partFX = fx.gameObject.GetComponent<ParticleFX> ();
		partFX.callback = _callback;
		fx.GetComponent<Image>().sprite = AssignSprite(type);
		(fx.transform as RectTransform).anchoredPosition3D = Origin.transform.position;
		fx.gameObject.transform.position = Origin.transform.position;
		fx.gameObject.SetActive(true);
		// Starts at 0.4 scale; the ScaleTo in the start animations grows it to 1 after a 0.1 s
		// delay.
		fx.gameObject.transform.localScale = Vector3.one * 0.4f;
		if (!justup)
			startAnimation(fx,destination);
		else
			startAnimatioJustUp(fx);
	}

	public void Add(YoutubersEnums.FXType type, Vector3 worldPos, GameObject destination, ParticleFX.OnAnimFinish _callback = null ,bool down = false, bool justup = false, string t = "")
	{
		// The scene position is projected to screen space through the main camera, then onto this
		// rect's plane through UISpawner.myCamera, and finally made local, so a 3D object's
		// location maps into the UI.
		var screenPoint = Game.instance.cameras.mainCamera.WorldToScreenPoint (worldPos);
		Vector3 p;
		RectTransformUtility.ScreenPointToWorldPointInRectangle (transform as RectTransform, new Vector2(screenPoint.x,screenPoint.y), UISpawner.myCamera,out p);
		var fx = GetBombilla();
		if (fx == null)
		{
			return;
		}
		var partFX = fx.gameObject.GetComponent<ParticleFX> ();
		partFX.callback = _callback;
		fx.GetComponent<Image>().sprite = AssignSprite(type);
		(fx.transform as RectTransform).anchoredPosition3D = transform.InverseTransformPoint(p);
		fx.gameObject.SetActive(true);
		fx.gameObject.transform.localScale = Vector3.one * 0.4f;
		if (!justup)
			startAnimation(fx,destination);
		else
			startAnimatioJustUp(fx);

		// The label appears only for carisma with non-empty text; in every other case it is
		// hidden, because a reused instance could still hold text from an earlier use.
		if (t != string.Empty && type == YoutubersEnums.FXType.carisma) {
			partFX.text.text = t;
			partFX.text.gameObject.SetActive (true);
		}
		else
			partFX.text.gameObject.SetActive (false);

	}
	
	Sprite AssignSprite(YoutubersEnums.FXType type)
	{
		switch (type)
		{
		case YoutubersEnums.FXType.blue:
			return blue;
		case YoutubersEnums.FXType.green:
			return green;
		case YoutubersEnums.FXType.orange:
			return orange;
		case YoutubersEnums.FXType.violet:
			return violet;
		case YoutubersEnums.FXType.brown:
			return brown;
		case YoutubersEnums.FXType.content:
			return cSprite;
		case YoutubersEnums.FXType.exposure:
			return eSprite;
		case YoutubersEnums.FXType.money:
			return moneySprite;
		case YoutubersEnums.FXType.publish:
			return pSprite;
		case YoutubersEnums.FXType.xp:
			return xpSprite;
		case YoutubersEnums.FXType.subs:
			return subs;
		case YoutubersEnums.FXType.views:
			return views;
		case YoutubersEnums.FXType.carisma:
			return carisma;
		// Unmapped types fall back to the XP sprite.
		default:
			return xpSprite;
		}
	}

	void startAnimatioJustUp(Animator anim)
	{
		iTween.ScaleTo(anim.gameObject, iTween.Hash("scale", Vector3.one, "delay", 0.1f, "time", 0.29f, "easetype",
			iTween.EaseType.easeOutBounce));
		
		// Rises 1 unit over TimeTotalUp and then ends directly, without travelling to any
		// destination.
		iTween.MoveTo (anim.gameObject, iTween.Hash ("position", anim.transform.position + Vector3.up * 1f, "time", TimeTotalUp, "easetype",
			iTween.EaseType.easeOutQuad,"oncompletetarget",gameObject,"oncomplete","OnCompleteThird",
			"oncompleteparams", anim.gameObject));
	}

    /// <summary>
    /// animaciones
    /// </summary>
    /// <param name="anim"></param>
    private void startAnimation(Animator anim, GameObject destination)
    {
        iTween.ScaleTo(anim.gameObject, iTween.Hash("scale", Vector3.one, "delay", 0.1f, "time", 0.29f, "easetype", iTween.EaseType.easeOutBounce));

        // A null destination falls back to the desti field.
        if (destination == null)
		{
			destination = desti.gameObject;
		}
		// The handlers run on this object rather than on the icon, so the icon and the destination
		// travel along in oncompleteparams.
		iTween.MoveTo(anim.gameObject, iTween.Hash("position", anim.transform.position + Vector3.up * 1f, "time", TimeFirstUp, "easetype",
            iTween.EaseType.easeOutQuad, "oncomplete", "OnCompleteFirst", "oncompletetarget", gameObject, 
            "oncompleteparams", new UnityEngine.Object[] { anim.gameObject, destination.gameObject }));
    }

    void OnCompleteFirst(UnityEngine.Object[] obj)
    {
        GameObject aa = (GameObject)obj[0];
        Vector3 p1 = aa.transform.position;
        // Dips 0.25 units below where the rise ended.
        Vector3 p2 = aa.transform.position - new Vector3(0, 0.25f, 0);

        List<Vector3> ld = new List<Vector3>();
        ld.Add(p1);
        ld.Add(p2);
        // Sets full scale whether or not the first bounce tween has finished.
        aa.transform.localScale = Vector3.one;
        iTween.ScaleTo(aa, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(aa, iTween.Hash("path", ld.ToArray(), "time", TimeSecondDown, "easetype", iTween.EaseType.easeOutQuad
            , "oncomplete", "OnCompleteSecond", "oncompletetarget", gameObject, "oncompleteparams", new UnityEngine.Object[] { obj[0], obj[1] }));

    }
    void OnCompleteSecond(UnityEngine.Object[] obj)
    {
        GameObject o1 = (GameObject)obj[0];
        GameObject o2 = (GameObject)obj[1];

        // The destination's position is read now, so a target that moved during the first two
        // stages is met where it currently is.
        Vector3 pp = UIController.instance.uiCamera.WorldToScreenPoint(o2.transform.position);
        Vector3 p;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, new Vector2(pp.x, pp.y), UISpawner.myCamera, out p);

        Vector3 p1 = o1.transform.position;
        Vector3 p2 = p;

        List<Vector3> ld = new List<Vector3>();
        ld.Add(p1);
        ld.Add(p2);
        o1.transform.localScale = Vector3.one;
        iTween.ScaleTo(o1, iTween.Hash("scale", Vector3.one,"time",0.6f, "easetype", iTween.EaseType.easeOutBounce));
        iTween.MoveTo(o1, iTween.Hash("path", ld.ToArray(), "time", TimeThirdDestination, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", 
            "OnCompleteThird", "oncompletetarget", gameObject, "oncompleteparams", o1));
    }

    /// <summary>
    /// Deactivating first returns the instance to the pool before the callback runs, so the
    /// callback can start a new effect with it.
    /// </summary>
    void OnCompleteThird(UnityEngine.Object obj)
    {
        ((GameObject)obj).SetActive(false);
		ParticleFX particleFXProp = ((GameObject)obj).GetComponent<ParticleFX>();
		if (particleFXProp.callback != null)
		{
			particleFXProp.callback();
		}
    }

    private Animator GetBombilla()
    {
        // Returns the first inactive instance, or null when all are in use.
        return instances.Find(b => { return !b.gameObject.activeSelf; });
    }
}
