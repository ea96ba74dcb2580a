/*
 * Forwards the end of an out animation to the parent UIGameBoxAction so it disables itself.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine.UI;
using DAO;
using YoutubersEnums;


public class BoxActionAnimEvents : MonoBehaviour
{

	public void EventOutEnd()
	{
		GetComponentInParent<UIGameBoxAction>().Disable();
	}
}
