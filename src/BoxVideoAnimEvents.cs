/*
 * Animation event target that disables the assigned UIGameBoxVideo once its out animation
 * finishes.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine.UI;
using DAO;
using YoutubersEnums;


public class BoxVideoAnimEvents : MonoBehaviour
{
	public UIGameBoxVideo box;
	
	public void OnAnimationOutEnded()
	{
		box.Disable();
	}
}
