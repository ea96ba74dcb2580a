/*
 * Caps the alpha of every Image and Text on this object and its descendants, inactive ones
 * included, at one shared value. No element is raised above the alpha it had when scanned. Start
 * scans the hierarchy, and ApplyAlpha then rewrites each color from the recorded originals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AlphaUIComponent : MonoBehaviour
{
	public float actualAlpha = 1f;
	private Color auxColor = Color.white;
	private List<Image> imageComps;
	private List<Text> textComps;

	/// <summary>
	/// Parallel to imageComps and textComps: entry i holds the alpha that component i had when it
	/// was scanned.
	/// </summary>
	private List<float> imageNums;
	private List<float> textNums;

	private bool initialized;


	private void Start()
	{
		InitComponents();
	}

	public void InitComponents()
	{
		// A rescan records the current alphas, so scanning after a fade makes the faded values the
		// new caps.
		initialized = false;
		imageComps = new List<Image>();
		textComps = new List<Text>();
		imageNums = new List<float>();
		textNums = new List<float>();
		RastrearHijos(transform);
		initialized = true;
	}

	public void RastrearHijos(Transform trans)
	{
		var x = trans.GetComponent<Image>();
		if (x != null)
		{
			imageComps.Add(x);
			imageNums.Add(x.color.a);
		}
		var n = trans.GetComponent<Text>();
		if (n != null)
		{
			textComps.Add(n);
			textNums.Add(n.color.a);
		}
		foreach (Transform child in trans)
		{
			RastrearHijos(child);
		}
	}

	public void ApplyAlpha(float newAlpha)
	{
		// Equal values skip the work, so the starting 1 makes ApplyAlpha(1) do nothing until
		// another value has been applied.
		if (!initialized || newAlpha == actualAlpha)
		{
			return;
		}
		actualAlpha = newAlpha;
		int i = 0;
		foreach (var imagen in imageComps)
		{
			auxColor = imagen.color;
			// The applied alpha is min(newAlpha, original): with an original of 0.6,
			// ApplyAlpha(0.3) gives 0.3 and ApplyAlpha(1) restores 0.6.
			if (actualAlpha < imageNums[i])
			{
				auxColor.a = actualAlpha;
			}
			else
			{
				auxColor.a = imageNums[i];
			}
			imagen.color = auxColor;
			i++;
		}
		i = 0;
		foreach (var texto in textComps)
		{
			auxColor = texto.color;
			if (actualAlpha < textNums[i])
			{
				auxColor.a = actualAlpha;
			}
			else
			{
				auxColor.a = textNums[i];
			}
			texto.color = auxColor;
			i++;
		}
	}
}
