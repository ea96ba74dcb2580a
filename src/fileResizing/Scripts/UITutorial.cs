/*
 * Shows the tutorial's three UI layers: a popup closed with its button, a tooltip listing a step's
 * tasks with their checks, and a hint. Tutorial code calls Reset between tutorials and
 * InitObjectives for each new step, then ShowTooltip or ShowPopup. CompleteObjective ticks a task
 * by finding its slot, and the popup hands control back through the callback it was given.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The tutorial layer of the interface: the popup that explains a step (closed with its button), the tooltip with
/// the tasks of a step and their checks, and the hint that reminds the task not done yet.
/// </summary>
public class UITutorial : MonoBehaviour
{
    [Header("Popup")]
    public GameObject popup;
    public Text popupTitle;
    public Text popupText;
    public Button popupButton;

    [Header("Tooltip")]
    public GameObject tooltip;
    public Text tooltipTitle;
    public Text tooltipText;
    /// <summary>
    /// Text slots and check marks are paired by index with the step's objectives. A step with more
    /// objectives than slots still records the extra ones but does not show them.
    /// </summary>
    public Text[] objectiveTexts;
    public GameObject[] objectiveChecks;

    [Header("Hint")]
    public GameObject hint;
    public Text hintText;

    TutorialStep.OnStepCompleted popupCallback;
    List<TutorialState.EObjective> objectives = new List<TutorialState.EObjective>();

    void Awake()
    {
        popupButton.onClick.AddListener(ButtonPopupOK);
    }

    public void Reset()
    {
        // Stops a delayed popup that is still waiting, so it cannot appear over the next tutorial.
        StopAllCoroutines();
        popupCallback = null;
        objectives.Clear();

        popup.SetActive(false);
        tooltip.SetActive(false);
        hint.SetActive(false);
    }

    // A new step: its tasks, if it has any
    public void InitObjectives(int index, Dictionary<TutorialState.EObjective, TutorialObjective> miniObjectives)
    {
        objectives.Clear();
        popup.SetActive(false);
        tooltip.SetActive(false);

        // Slot i gets the i-th objective in the dictionary's enumeration order, and objectives
        // keeps the ids in that same order for CompleteObjective.
        int i = 0;
        if (miniObjectives != null)
        {
            foreach (TutorialObjective objective in miniObjectives.Values)
            {
                objectives.Add(objective.id);
                if (i < objectiveTexts.Length)
                {
                    // An objective with no literal keeps its slot but hides its text.
                    objectiveTexts[i].gameObject.SetActive(!string.IsNullOrEmpty(objective.literal));
                    objectiveTexts[i].text = string.IsNullOrEmpty(objective.literal) ? string.Empty : LocaleManager.getLiteral(objective.literal);
                }
                if (i < objectiveChecks.Length)
                {
                    objectiveChecks[i].SetActive(objective.completed);
                }
                i++;
            }
        }

        // Slots past the last objective are emptied and hidden. Example: a step with two
        // objectives and four text slots clears slots 2 and 3.
        for (; i < objectiveTexts.Length; i++)
        {
            objectiveTexts[i].text = string.Empty;
            objectiveTexts[i].gameObject.SetActive(false);
        }
        // Checks past the objectives are hidden; checks for listed objectives were already set
        // from their completed flag.
        for (i = objectives.Count; i < objectiveChecks.Length; i++)
        {
            objectiveChecks[i].SetActive(false);
        }
    }

    public void CompleteObjective(TutorialState.EObjective id)
    {
        // An id that is not in the current step gives -1 and changes nothing.
        int i = objectives.IndexOf(id);
        if (i >= 0 && i < objectiveChecks.Length)
        {
            objectiveChecks[i].SetActive(true);
        }
    }

    public void ShowTooltip(int index, string title, string literal)
    {
        tooltipTitle.text = string.IsNullOrEmpty(title) ? string.Empty : LocaleManager.getLiteral(title);
        tooltipText.text = string.IsNullOrEmpty(literal) ? string.Empty : LocaleManager.getLiteral(literal);
        tooltip.SetActive(true);
    }

    public void ShowPopup(string title, string literal, TutorialStep.OnStepCompleted callback, float delay)
    {
        popupCallback = callback;
        popupTitle.text = string.IsNullOrEmpty(title) ? string.Empty : LocaleManager.getLiteral(title);
        popupText.text = string.IsNullOrEmpty(literal) ? string.Empty : LocaleManager.getLiteral(literal);

        // A coroutine cannot start on an inactive object, so in that case the popup shows at once.
        // The wait uses real time and is not affected by Time.timeScale.
        if (delay > 0 && gameObject.activeInHierarchy)
        {
            StartCoroutine(cShowPopup(delay));
        }
        else
        {
            popup.SetActive(true);
        }
    }

    IEnumerator cShowPopup(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        popup.SetActive(true);
    }

    public void ButtonPopupOK()
    {
        popup.SetActive(false);

        // The callback is cleared before it runs, so a callback that opens a new popup keeps the
        // new popup's callback, and a second click does not run it again.
        TutorialStep.OnStepCompleted callback = popupCallback;
        popupCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    public void ShowHint(string literal)
    {
        // An empty literal leaves the hint as it is rather than hiding it.
        if (string.IsNullOrEmpty(literal))
            return;

        hintText.text = LocaleManager.getLiteral(literal);
        hint.SetActive(true);
    }

    public void HideHint()
    {
        hint.SetActive(false);
    }
}
