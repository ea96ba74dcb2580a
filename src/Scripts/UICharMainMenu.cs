/*
 * On start, loads game data through DAOExcel, then, if the customizer is assigned and its object
 * active, dresses it with a random avatar and plays the sitting idle animation.
 */
using UnityEngine;

public class UICharMainMenu : MonoBehaviour {
	public Animator anim;
	public PlayerCustomizer customizer;

	// Use this for initialization
	public void Start () {
		DAO.DAOExcel.loadGame (null, null, false);
		CustomizeSimple ();
	}

	public void CustomizeSimple(){
		if (customizer != null && customizer.gameObject.activeSelf) {
			AvatarData data = AvatarData.CreateRandom();
				StartCoroutine (customizer.cCustomize (data, null, true, false));
				anim.Play ("anim_sit_idle");
		}
	}
}
