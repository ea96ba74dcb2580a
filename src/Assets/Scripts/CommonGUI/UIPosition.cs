/*
 * Moves a UI element to a position chosen for the screen's aspect ratio while it is enabled, and
 * puts it back when it is disabled. PositionValues holds one ratio's target position and an
 * optional anchor preset. Awake records the original anchored position and anchors. OnEnable picks
 * the value set that matches Utils.CheckAspectRatio, and any ratio other than 4:3 or 16:9 falls to
 * the 16:10 set. OnDisable restores what Awake recorded.
 */
using UnityEngine;

[System.Serializable]
public class PositionValues
{
	public bool changeAnchor;
	public Anchor newAnchor;
	public Vector2 newPosition = Vector2.zero;
}

public class UIPosition : MonoBehaviour 
{
	public PositionValues values_4_3;
	public PositionValues values_16_9;
	public PositionValues values_16_10;

	Vector2 newPosition = Vector2.zero;
	Vector2 originalPosition;
	RectTransform rectTransform;
	Vector2 originalAnchorMax;
	Vector2 originalAnchorMin;
	bool changeAnchor;
	Anchor newAnchor;
	EAspectRatio currentAspectRatio;

	/// <summary>
	/// Without a RectTransform, only the localPosition x and y are kept; the z value is preserved
	/// separately on each move.
	/// </summary>
	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		if(rectTransform)
		{
			originalPosition = rectTransform.anchoredPosition;
			originalAnchorMax = rectTransform.anchorMax;
			originalAnchorMin = rectTransform.anchorMin;
		}else if(transform)
		{
			originalPosition = this.transform.localPosition;
		}
	}

	void OnEnable()
	{
		if(rectTransform)
		{
			currentAspectRatio = Utils.CheckAspectRatio();
			if(currentAspectRatio == EAspectRatio.AR_4_3)
			{
				newPosition = values_4_3.newPosition;
				changeAnchor = values_4_3.changeAnchor;
				newAnchor = values_4_3.newAnchor;
			}else if(currentAspectRatio == EAspectRatio.AR_16_9)
			{
				newPosition = values_16_9.newPosition;
				changeAnchor = values_16_9.changeAnchor;
				newAnchor = values_16_9.newAnchor;
			}else
			{
				newPosition = values_16_10.newPosition;
				changeAnchor = values_16_10.changeAnchor;
				newAnchor = values_16_10.newAnchor;
			}
			// The position is applied before the anchor change; setAnchor only sets anchorMin and
			// anchorMax and never touches anchoredPosition.
			rectTransform.anchoredPosition = newPosition;
			if(changeAnchor)
			{
				setAnchor();
			}
		}else if(transform)
		{
			this.transform.localPosition = new Vector3(newPosition.x, newPosition.y, this.transform.localPosition.z);
		}
	}

	void OnDisable()
	{
		if(rectTransform)
		{
			rectTransform.anchoredPosition = originalPosition;
			// Anchors are restored only if the last enable changed them, because changeAnchor
			// still holds that enable's choice.
			if(changeAnchor)
			{
				rectTransform.anchorMax = originalAnchorMax;
				rectTransform.anchorMin = originalAnchorMin;
			}
		}else if(transform)
		{
			this.transform.localPosition = new Vector3(originalPosition.x, originalPosition.y, this.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Turns the Anchor preset into a point anchor, with min equal to max. x is 0, 0.5 or 1 for
	/// left, center or right, and y is 0, 0.5 or 1 for bottom, center or top. Any other value
	/// leaves both anchors at (0,0).
	/// </summary>
	void setAnchor()
	{
		Vector2 newAnchorMax = Vector2.zero;
		Vector2 newAnchorMin = Vector2.zero;

		if(newAnchor == Anchor.BOTTOM_CENTER)
		{
			newAnchorMax = new Vector2(0.5f, 0f);
			newAnchorMin = new Vector2(0.5f, 0f);
		}
		else if(newAnchor == Anchor.BOTTOM_LEFT)
		{
			newAnchorMax = new Vector2(0f, 0f);
			newAnchorMin = new Vector2(0f, 0f);
		}
		else if(newAnchor == Anchor.BOTTOM_RIGHT)
		{
			newAnchorMax = new Vector2(1f, 0f);
			newAnchorMin = new Vector2(1f, 0f);
		}
		else if(newAnchor == Anchor.CENTER_CENTER)
		{
			newAnchorMax = new Vector2(0.5f, 0.5f);
			newAnchorMin = new Vector2(0.5f, 0.5f);
		}
		else if(newAnchor == Anchor.CENTER_LEFT)
		{
			newAnchorMax = new Vector2(0f, 0.5f);
			newAnchorMin = new Vector2(0f, 0.5f);
		}
		else if(newAnchor == Anchor.CENTER_RIGHT)
		{
			newAnchorMax = new Vector2(1f, 0.5f);
			newAnchorMin = new Vector2(1f, 0.5f);
		}
		else if(newAnchor == Anchor.TOP_CENTER)
		{
			newAnchorMax = new Vector2(0.5f, 1f);
			newAnchorMin = new Vector2(0.5f, 1f);
		}
		else if(newAnchor == Anchor.TOP_LEFT)
		{
			newAnchorMax = new Vector2(0f, 1f);
			newAnchorMin = new Vector2(0f, 1f);
		}
		else if(newAnchor == Anchor.TOP_RIGHT)
		{
			newAnchorMax = new Vector2(1f, 1f);
			newAnchorMin = new Vector2(1f, 1f);
		}
		rectTransform.anchorMax = newAnchorMax;
		rectTransform.anchorMin = newAnchorMin;
	}
}
