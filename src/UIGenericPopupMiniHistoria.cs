/*
 * Runs a two-stage popup for a mini story: the question panel offers two answers, and then
 * Response shows the answer panel with up to one box per stat changed by the chosen outcome. Show
 * fills the texts, randomly swaps which physical button carries which answer, and opens the popup
 * through In, which also starts an auto-close timer. The OK and cancel handlers undo the swap
 * before calling the result callback, so the callback receives the answer the player actually
 * picked. In and Out notify the mini-story manager that a story is showing or has closed.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIGenericPopupMiniHistoria : UIGenericPopup
{
    public GameObject panelQuestion;
    public GameObject panelAnswer;

    public Text popupTitle;

    [Header("Pregunta")]
    
    public Text pregunta;
    
    public Text textOK;
    public Text textNO;
    public Image sprite;


    [Header("Respuesta")]
    public Image sprite2;

    public Color colorGood;
    public Color colorBad;
    public Text respuesta;
    /// <summary>
    /// Parallel arrays: slot i of cajas, iconos, flechasGood, flechasBad, cambios and hovers all
    /// describe the same result box.
    /// </summary>
    public GameObject[] cajas;
    public Image[] iconos;
    public GameObject[] flechasGood;
    public GameObject[] flechasBad;
    public Text[] cambios;
    public Text[] hovers;

    public Animator animator;

    [Header("Respuesta Icons")]
    public Sprite iconMoney;
    public Sprite iconFame;
    public Sprite iconEnergy;
    public Sprite iconHunger;
    public Sprite iconNumSubs;
    public Sprite iconStatusSubs;
    public Sprite iconFriend;
    public Sprite iconItem;

    /// <summary>
    /// Seconds until the popup closes itself when it is not answered; 0 or less disables the timer.
    /// </summary>
    float timeToHide;
    /// <summary>
    /// True when the answer labels were swapped for this question.
    /// </summary>
    bool alternate_buttons;

    public float exitTime = 15f;

    public void Show(Data _data)
    {
        panelAnswer.SetActive(false);
        panelQuestion.SetActive(true);

        if (_data != null)
        {
            popupTitle.text = _data.title;
            pregunta.text = _data.des;

            // Picks 0 or 1 with equal chance, and 1 swaps the two answer labels.
            alternate_buttons = Random.Range(0, 2) == 0 ? false : true;

            if (alternate_buttons)
            {
                textOK.text = _data.textNO;
                textNO.text = _data.textOK;
            }
            else
            {
                textOK.text = _data.textOK;
                textNO.text = _data.textNO;
            }
            sprite.sprite = _data.sprite;
            sprite2.sprite = _data.sprite;
            // callbackResult is only updated from non-null data; with null data the popup still
            // opens with whatever callback it already held.
            callbackResult = _data.callbackResult;
        }
        else
        {
            Debug.LogError("ERROR NULL en el PopupDATA, esto es muy irregular.");
        }
        In(null, callbackResult);
    }

    public override void In(delegate_InFinished callback, delegate_Result _callbackResult)
    {
        base.In(callback, _callbackResult);

        if (animator != null)
        {
            animator.Play("in", 0, 0f);
        }

        if (exitTime > 0)
        {
            // Cancels any earlier pending close, so reopening restarts the countdown instead of
            // closing early.
            CancelInvoke("DelayedOut");
            Invoke("DelayedOut", exitTime);
        }

        Engine.Get().miniHistorias.MiniHistoriaShowing();
    }

    public override void Out(delegate_OutFinished callback)
    {
        if (exitTime > 0)
        {
            // Stops the pending auto-close so it cannot fire after a manual close.
            CancelInvoke("DelayedOut");
        }

        SoundManager.playSound("people_popup_exit");
        base.Out(null);

        // Removes the OK-to-exit binding that Response adds.
        InputEventManager.OnOK -= OnButtonExit;

        if (animator != null)
        {
            animator.Play("out", 0, 0f);
        }
        else
        {
            // Without an animator the popup is hidden at once; with one, the "out" animation
            // handles it.
            gameObject.SetActive(false);
        }

        Engine.Get().miniHistorias.MiniHistoriaClosed();
    }

    void DelayedOut()
    {
        // The timer closes the popup only while it is still visible, going through OnButtonExit,
        // which also waits for the in animation.
        if (isVisible)
        {
            OnButtonExit();
        }
    }

    /// <summary>
    /// Callbacks para el ok y cancel
    /// </summary>
    public void OnButtonOk()
    {
        if (!HasINAnimationEnded)
            return;

        if (callbackResult != null)
        {
            // Reports true for the OK button, or false if the labels were swapped, because the OK
            // button then shows the NO answer. Example: swapped labels, OK shows textNO, so
            // pressing it reports false.
            callbackResult(alternate_buttons ? false : true);
        }
    }
    public void OnButtonCancel()
    {
        if (!HasINAnimationEnded)
            return;

        if (callbackResult != null)
        {
            // The mirror of OnButtonOk: false normally, true when the labels were swapped.
            callbackResult(alternate_buttons ? true : false);
        }
    }

    public void OnButtonExit()
    {
        if (!HasINAnimationEnded)
            return;

        Out(null);
    }

    /// <summary>
    /// Shows the answer panel and fills result boxes from left to right in this fixed order: money,
    /// fame, energy, hunger, subscribers, subscriber status, friend, item. A stat takes a slot only
    /// when its value for the chosen outcome is non-zero. Example: money 0, fame +5, hunger -10
    /// puts fame in box 0 as a green "5%" with the up arrow and hunger in box 1 as a red "-10%".
    /// </summary>
    public void Response(DAO.Mini_historia historia, string text, bool positive)
    {
        panelAnswer.SetActive(true);
        panelQuestion.SetActive(false);

        // From this point the OK input closes the popup; Out removes this binding.
        InputEventManager.OnOK += OnButtonExit;
        respuesta.text = text;

        int index = 0;
        // Hides every box first, so boxes left over from an earlier answer don't stay visible.
        foreach (GameObject box in cajas) // ocultar todo primero
        {
            box.SetActive(false);
        }

        // Each value comes from the positive or negative variant of the story according to the
        // outcome.
        long valorMoney = positive ? historia.Money_positivo : historia.Money_negativo;
        long valorFama = positive ? historia.Fama_positivo : historia.Fama_negativo;
        long valorEnergia = positive ? historia.Cansancio_positivo : historia.Cansancio_negativo;
        long valorHambre = positive ? historia.Hambre_positivo : historia.Hambre_negativo;
        long valorSub = positive ? historia.Subscriptores_positivo : historia.Subscriptores_negativo;
        long valorStatusSub = positive ? historia.Status_subscriptores_positivo : historia.Status_subscriptores_negativo;
        long valorFriend = positive ? historia.Nivel_amigo_positivo : historia.Nivel_amigo_negativo;
        long valorItem = positive ? historia.Item_positivo : historia.Item_negativo;
        
        // Money is checked first, when index is still 0, so it needs no bounds check; every later
        // stat stops once all cambios slots are used.
        if (valorMoney != 0)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconMoney;
            flechasGood[index].SetActive(valorMoney > 0);
            flechasBad[index].SetActive(valorMoney < 0);
            cambios[index].color = valorMoney > 0 ? colorGood : colorBad;
            // Money uses the short money format, while fame, energy, hunger and subscribers are
            // shown as rounded percentages.
            cambios[index].text = LocaleManager.formatMoneyShort(valorMoney);
            hovers[index].text = LocaleManager.getLiteral("_ui_job_money");            
            index++;
        }

        if (valorFama != 0 && index < cambios.Length)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconFame;
            flechasGood[index].SetActive(valorFama > 0);
            flechasBad[index].SetActive(valorFama < 0);
            cambios[index].color = valorFama > 0 ? colorGood : colorBad;
            cambios[index].text = Mathf.RoundToInt(valorFama) + "%";
            hovers[index].text = LocaleManager.getLiteral("_fama");
            index++;
        }

        if (valorEnergia != 0 && index < cambios.Length)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconEnergy;
            flechasGood[index].SetActive(valorEnergia > 0);
            flechasBad[index].SetActive(valorEnergia < 0);
            cambios[index].color = valorEnergia > 0 ? colorGood : colorBad;
            cambios[index].text = Mathf.RoundToInt(valorEnergia) + "%";
            hovers[index].text = LocaleManager.getLiteral("_stats_dormir");            
            index++;
        }

        if (valorHambre != 0 && index < cambios.Length)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconHunger;
            flechasGood[index].SetActive(valorHambre > 0);
            flechasBad[index].SetActive(valorHambre < 0);
            cambios[index].color = valorHambre > 0 ? colorGood : colorBad;
            cambios[index].text = Mathf.RoundToInt(valorHambre) + "%";
            hovers[index].text = LocaleManager.getLiteral("_stats_hambre");            
            index++;
        }

        if (valorSub != 0 && index < cambios.Length)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconNumSubs;
            flechasGood[index].SetActive(valorSub > 0);
            flechasBad[index].SetActive(valorSub < 0);
            cambios[index].color = valorSub > 0 ? colorGood : colorBad;
            cambios[index].text = Mathf.RoundToInt(valorSub) + "%";
            hovers[index].text = LocaleManager.getLiteral("subscribers");            
            index++;
        }

        if (valorStatusSub != 0 && index < cambios.Length)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconStatusSubs;
            flechasGood[index].SetActive(valorStatusSub > 0);
            flechasBad[index].SetActive(valorStatusSub < 0);
            cambios[index].color = valorStatusSub > 0 ? colorGood : colorBad;
            // Status and the later stats show the raw value without a percent sign.
            cambios[index].text = valorStatusSub.ToString();
            hovers[index].text = ChannelDAO.GetStatusStringModifier((int)valorStatusSub);            
            index++;
        }

        // The friend box appears only when the story's Item is the Amigo kind and the friend level
        // changes.
        if (historia.Item == MiniHistorias.Item.Amigo.ToString() && valorFriend != 0 && index < cambios.Length)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconFriend;
            flechasGood[index].SetActive(valorFriend > 0);
            flechasBad[index].SetActive(valorFriend < 0);
            cambios[index].color = valorFriend > 0 ? colorGood : colorBad;
            cambios[index].text = valorFriend.ToString();
            // The hover text is the story's item name, resolved through the mini-story text
            // parser.
            hovers[index].text = Game.instance.GetEngine().miniHistorias.ParsearTexto("[item_name]", historia);
            index++;
        }

        if (valorItem != 0 && index < cambios.Length)
        {
            cajas[index].SetActive(true);
            iconos[index].sprite = iconItem;
            flechasGood[index].SetActive(valorItem > 0);
            flechasBad[index].SetActive(valorItem < 0);
            cambios[index].color = valorItem > 0 ? colorGood : colorBad;
            cambios[index].text = valorItem.ToString();
            hovers[index].text = Game.instance.GetEngine().miniHistorias.ParsearTexto("[item_name]", historia);

            index++;
        }
    }

}
