/*
 * Reuses visual effects instead of creating one per call, and is reached through a lazily found
 * singleton. For smoke, the first inactive ParticleSystem in an inspector-assigned array is moved,
 * cleared and replayed; when all are busy, a copy of the first element is instantiated. A click
 * marker is taken from mouseClicksPool, or instantiated from a loaded prefab when the pool is
 * empty. A coroutine parks the marker back in the pool three seconds later, deactivated under
 * mouseClicksParent.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;
using System.Collections;


public class FXPool : MonoBehaviour
{

	public enum EEffect
	{
		SMOKE1,SMOKE2, SMOKE3
}

	static FXPool _instance;

	/// <summary>
	/// The scene is searched only while no instance is cached.
	/// </summary>
	public static FXPool instance
	{
		get
		{
			if (_instance == null)
				_instance = (FXPool)FindObjectOfType(typeof(FXPool));

			return _instance;
		}
	}
	public List<GameObject> mouseClicksPool;
	public Transform mouseClicksParent;
	GameObject WalkClickVFX_prefab;

	void Awake()
	{
		// The pool starts empty; it fills only as markers come back from MouseClickReturnRoutine.
		mouseClicksPool = new List<GameObject>(10);

	}
	void Destroy()
	{
		StopAllCoroutines();
	}

	[Space(5)]
	public ParticleSystem[] fx_smoke1;
	public ParticleSystem[] fx_smoke2;
	public ParticleSystem[] fx_smoke3;
	public GameObject ShowEffect(EEffect effect, Vector3 pos)
	{
		ParticleSystem fx = null;
		GameObject emptyIcon = null;
		if (effect == EEffect.SMOKE1)
		{
			fx = GetFX(fx_smoke1);
		}
		if (effect == EEffect.SMOKE2)
		{
			fx = GetFX(fx_smoke2);
		}
		if (effect == EEffect.SMOKE3)
		{
			fx = GetFX(fx_smoke3);
		}
		if (fx != null)
		{
			fx.gameObject.SetActive(true);
			fx.transform.position = pos;
			// Clear drops leftover particles from the previous use before the effect replays at
			// its new position.
			fx.Clear();
			fx.Play();
			return fx.gameObject;
		}
		else if (emptyIcon)
		{
			emptyIcon.SetActive(true);
			emptyIcon.transform.position = pos;
			return emptyIcon;
		}
		return null;
	}

	GameObject GetFX(GameObject[] pool)
	{
		for (int i = 0; i < pool.Length; i++)
		{
			if (pool[i].activeSelf) continue;
			return pool[i];
		}
		return GameObject.Instantiate(pool[0], Vector3.zero, Quaternion.identity);
	}
	ParticleSystem GetFX(ParticleSystem[] pool)
	{
		for (int i = 0; i < pool.Length; i++)
		{
			if (pool[i].gameObject.activeSelf) continue;
			return pool[i];
		}
		// The copy is not added to the array, so it is never found by later searches.
		return GameObject.Instantiate(pool[0].gameObject, Vector3.zero, Quaternion.identity).GetComponent<ParticleSystem>();
	}

    #region  mouseclick

	/// <summary>
	/// Crea un efecto de click en una determinada posicion
	/// </summary>
	/// <param name="position">La posicion donde se creara el VFX</param>
	/// <returns>La referencia del clickEffect</returns>
	public GameObject SpawnMouseClickEffect(Vector3 position)
	{
		if (mouseClicksPool == null)
			return null;

		GameObject clickEffect = null;
		if (mouseClicksPool.Count > 0)
		{
			clickEffect = mouseClicksPool[0];
			// Taken out of the list while in use, so a second click can't grab the same marker.
			mouseClicksPool.RemoveAt(0);
			clickEffect.transform.position = position;
			clickEffect.SetActive(true);
			clickEffect.transform.SetParent(null);
		}
		else
		{
			if(WalkClickVFX_prefab == null)
				WalkClickVFX_prefab = Resources.Load<GameObject>("Prefabs/VFX/FX_WalkClickEffect");
			clickEffect = GameObject.Instantiate(WalkClickVFX_prefab, position, Quaternion.identity);
		}
		StartCoroutine(MouseClickReturnRoutine(clickEffect));
		return clickEffect;
	}

	IEnumerator MouseClickReturnRoutine(GameObject clickGO)
	{
		if(clickGO == null) yield break;
		yield return new WaitForSeconds(3);
		if (clickGO != null)
		{
			mouseClicksPool.Add(clickGO);
			clickGO.SetActive(false);
			clickGO.transform.SetParent(mouseClicksParent);
		}
		yield break;
	}
    #endregion

}
