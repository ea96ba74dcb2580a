/*
 * Plays the reward reveal for a box that has just finished its goal. init records and formats the
 * amounts, shows the reward object, then runs ShowRewards. ShowRewards hides the box content and
 * reveals a panel and icon for each positive amount. It then plays Out, clears the box's IsActive
 * and restores the content. The Animator passed in must sit on the same object as the
 * UIHUDMissionsBox, since every step looks the box up through it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIHUDMissionsBoxRewards : MonoBehaviour {

    public GameObject moneyPanel;
    public GameObject personalityPanel;
    public GameObject expPanel;

    public GameObject moneyBox;
    public GameObject personalityBox;
    public GameObject expBox;

    public Text moneyText;
    public Text personalityText;
    public Text expText;

	Animator anim;
	int money = 0;
	int exp = 0;
	int personality = 0;

	/// <summary>
	/// Every reveal starts with all panels and icons hidden.
	/// </summary>
	void OnEnable(){
        moneyPanel.SetActive(false);
        personalityPanel.SetActive(false);
        expPanel.SetActive(false);
        moneyBox.SetActive(false);
        personalityBox.SetActive(false);
        expBox.SetActive(false);
    }

	public void init(Animator _anim, int _money, int _exp, int _personality){
		anim = _anim;
		moneyText.text = LocaleManager.formatMoney(_money, 0);
		expText.text = LocaleManager.formatNumberShort(_exp, 0);
		personalityText.text = LocaleManager.formatNumberShort(_personality, 0);
		money = _money;
		exp = _exp;
		personality = _personality;

        anim.gameObject.GetComponent<UIHUDMissionsBox>().rewardGO.SetActive(true);

        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowRewards());
        }
        else
        {
            // Outside an active hierarchy the coroutine cannot start, so the box is released at
            // once and the rewards hidden.
            anim.gameObject.GetComponent<UIHUDMissionsBox>().IsActive = false;
            anim.gameObject.GetComponent<UIHUDMissionsBox>().rewardGO.SetActive(false);
        }
	}

    /// <summary>
    /// Example: with all three amounts positive the sequence takes 1 + 0.6 + 2.5 + 1 = 5.1 seconds;
    /// with all zero it skips the staggered icons and the hold and takes 2 seconds.
    /// </summary>
    IEnumerator ShowRewards()
    {
        yield return new WaitForSeconds(1f);

        //Oculto caja
        anim.gameObject.GetComponent<UIHUDMissionsBox>().contentGO.SetActive(false);

        //Activo paneles, txt, etc
        if (money > 0)
        {
            moneyPanel.SetActive(true);
        }

        if (exp > 0)
        {
            expPanel.SetActive(true);
        }

        if (personality > 0)
        {
            personalityPanel.SetActive(true);
        }

        //Activo iconos
        if (money > 0)
        {
            moneyBox.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }

        if (exp > 0)
        {
            expBox.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }

        if (personality > 0)
        {
            personalityBox.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }

        //Tiempo para ver las recompensas
        if (personality > 0 || exp > 0 || money > 0)
        {
            yield return new WaitForSeconds(2.5f);
        }

        //Animación de recompensas hacia afuera
        if (anim.gameObject.activeInHierarchy)
            anim.SetTrigger("Out");


        //Permitimos actualizar las nuevas minis
        anim.gameObject.GetComponent<UIHUDMissionsBox>().IsActive = false;
    
        //Oculto recompensas, restaurando caja
        yield return new WaitForSeconds(1f);
        anim.gameObject.GetComponent<UIHUDMissionsBox>().contentGO.SetActive(true);
        anim.gameObject.GetComponent<UIHUDMissionsBox>().rewardGO.SetActive(false);

    }
}
