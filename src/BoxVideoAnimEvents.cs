using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine.UI;
using GameVanilla.Core;
using DAO;
using Popups;
using YoutubersEnums;


public class BoxVideoAnimEvents : MonoBehaviour
{
	public UIGameBoxVideo box;
	
	public void OnAnimationOutEnded()
	{
		box.Disable();
	}
}
