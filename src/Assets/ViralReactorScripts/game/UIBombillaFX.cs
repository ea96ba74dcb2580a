/*
 * Deactivates its own GameObject when OnFinishAnim is called.
 */
using UnityEngine;

public class UIBombillaFX : MonoBehaviour
{
    public void OnFinishAnim()
    {
        this.gameObject.SetActive(false);
    }
}
