/*
 * Base pointer handler for minigame buttons: it stores its HandlerButtonType and leaves the down,
 * up and click handlers empty for subclasses.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MinigameBaseHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public HandlerButtonType buttonType;

	public virtual void OnPointerDown (PointerEventData eventData)
	{
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
             
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
	}
}
