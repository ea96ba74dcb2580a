/*
 * One job card. Init copies a Jobs_data into the localized name, reward, duration and picture. It
 * disables the accept button and dims the picture when the youtuber lacks the energy or hunger the
 * job costs. Accepting queues a job order for player 0 at UIWork.lastSelectedDoor, closes every
 * screen and cancels the work post-tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIWorkBox : MonoBehaviour
{
    //-------------------------------------------------------------------------
    #region Private vars

    private Jobs_data work;
    /// <summary>
    /// Init runs once per box; later calls are ignored, even with different data.
    /// </summary>
    private bool initialized = false;

    #endregion
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    #region Editor vars

    public Text nombre;
    public Text reward;
    public Text time;
    public Image img;
    public Button buttonAccept;
    public Sprite[] works;
    #endregion

    public void Init(Jobs_data w)
    {
        if (initialized)
            return;

        work = w;

        if (nombre != null)
        {
            nombre.text = LocaleManager.getLiteral(work.Key);
        }

        if (reward != null)
        {
            reward.text = LocaleManager.formatMoneyShortDigits(work.Money, 0, 5);
        }

        if (time != null)
        {
            time.text = LocaleManager.getLiteral("delivery_date", "hours", LocaleManager.formatNumber(work.Hours));
        }

        // Id_texture indexes works; a negative value keeps the prefab's sprite.
        if (img != null && w.Id_texture >= 0)
        {
            img.sprite = works[(int)w.Id_texture];
        }

        // Only going below zero blocks the job: energy 10 against a cost of 10 leaves 0 and stays
        // acceptable. img must be assigned here even though it is null-checked above.
        if ((Engine.Get().youtuber.energy - work.Energy) < 0 || (Engine.Get().youtuber.hunger - work.Hunger) < 0)
        {
            buttonAccept.interactable = false;
            img.color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            buttonAccept.interactable = true;
            img.color = new Color(1f, 1f, 1f, 1f);
        }

        initialized = true;
    }

    /// <summary>
    /// Needs Init to have run first so that work is set.
    /// </summary>
    public void ButtonAcceptJob()
    {
        OrderQueue oq = new OrderQueue(EOrderActions.OA_Job, Game.instance.player[0], UIWork.lastSelectedDoor);
        oq.jobData = new OrderQueue.JobData();
        // Hours are turned into days: a 36-hour job gives 1.5.
        oq.jobData.remaining = work.Hours / 24.0f;
        oq.jobData.work = work;

        Game.instance.player[0].EnqueueAction(oq);

        UIController.instance.HideAllScreens();
        Engine.Get().tutorial.CancelPostTutorial(TutorialManager.PostTutorial.Trabajar);
    }

}
