using UnityEngine;
using UnityEngine.EventSystems;

public class UINoRadioPrefabButton : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler
{
	[HideInInspector]
	public GameObject actionButton;

	//Los botones que no son de una radio no tienen accion en la leyenda
	public void OnPointerEnter(PointerEventData data)
	{
		// actionButton is assigned from code. Without it, hovering does nothing.
		if (actionButton != null)
		{
			actionButton.SetActive(false);
		}
	}
}
