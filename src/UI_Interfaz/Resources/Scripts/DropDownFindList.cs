/*
 * Declares a component with an empty constructor and no fields or behavior.
 */
using UnityEngine;
using UnityEngine.UI;


public class DropDownFindList : MonoBehaviour
{
	public DropDownFindList()
	{
	}
}
