/*
 * Holds inspector references for an intro scene variant and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroCinematicPS4Controller : MonoBehaviour
{
	public Camera cam;

	public Image videoImage;

	public Canvas canvas;

	public string MoviePath;

	public GameObject skipButton;
}
