/*
 * Component that only exposes a RectTransform reference and has no behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuFletxaFollowCursor : MonoBehaviour {

public RectTransform rectTransform;

}
