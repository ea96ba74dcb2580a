/*
 * Holds only a skip button reference and defines no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroCinematicSwitchController : MonoBehaviour
{
	public GameObject skipButton;
}
