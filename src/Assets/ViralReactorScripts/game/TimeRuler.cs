/*
 * Scrolls a day ruler with the game clock and places deadline flags on it. Every frame the ruler
 * moves left by the elapsed fraction of the current day times day_width. Once per new whole day it
 * rechecks the active stories and the next agenda entry, and shows or hides encargoFlag and
 * movingFlag at their day offsets.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeRuler : MonoBehaviour
{
    public RectTransform timeRuler;
    public Sprite blueFlag;
    public Sprite yellowFlag;
    public Image movingFlag;
    public Image encargoFlag;
    public Image staticFlag;
    public float day_width = 300;
    public float offset = 170;
    /// <summary>
    /// Whole day last processed. The starting value of -1 forces a refresh on the first frame.
    /// </summary>
    long last_day = -1;

    // Use this for initialization
    void Start()
    {
        movingFlag.gameObject.SetActive(false);
        staticFlag.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Game.instance == null || Game.instance.loading)
        {
            return;
        }
        float result = Engine.Get().current_day;
        // Keeps only the fractional part. For example, day 12.25 gives 0.25, which with the
        // default values puts the ruler at -0.25*300+170 = 95.
        result -= Mathf.Floor(result);

        Vector3 v = timeRuler.anchoredPosition;
        v.x = (-result) * day_width + offset;
        timeRuler.anchoredPosition = v;

        // The cast truncates, so this block runs once each time the whole-day number changes.
        if (last_day != (long)Engine.Get().current_day)
        {
            last_day = (long)Engine.Get().current_day;
            // Hidden first, then shown for each matching story, so when several stories match, the
            // last one sets the position.
            encargoFlag.gameObject.SetActive(false);

            for (int i = 0; i < Engine.Get().storyFactory.activeStories.Count; i++)
            {
                Story story = Engine.Get().storyFactory.activeStories[i];
                if (story is StoryEventCinemaParty
                    || story is StoryMakeVideoOutside)
                {
                    continue;
                }
                // At day 12.25, finish dates above 11.25 and up to 13.25 match. A finish date of
                // 13 puts the flag at (13-12)*300 = 300.
                if (story.data.Finish_date <= Engine.Get().current_day+1 
                    && story.data.Finish_date > Engine.Get().current_day-1)
                {
                    encargoFlag.gameObject.SetActive(true);
                    v = encargoFlag.rectTransform.anchoredPosition;
                    var result2 = story.data.Finish_date - last_day;
                    v.x = (result2) * day_width;
                    encargoFlag.rectTransform.anchoredPosition = v;
                }
            }

            DAO.Agenda next = Game.instance.GetEngine().agendaDAO.GetNext();
            if (next != null)
            {
                // Shown only once the entry has appeared and falls on the current day or the next.
                // Its x is 0 for the current day and day_width for the next.
                if (next.Appear_day <= Engine.Get().current_day
                    && (next.Day == last_day || next.Day == last_day + 1))
                {
                    movingFlag.gameObject.SetActive(true);
                    movingFlag.sprite = yellowFlag;
                    v = movingFlag.rectTransform.anchoredPosition;
                    var result2 = next.Day - last_day;
                    v.x = (result2) * day_width;
                    movingFlag.rectTransform.anchoredPosition = v;
                }
                else
                {
                    movingFlag.gameObject.SetActive(false);
                }
            }
            else
            {
                movingFlag.gameObject.SetActive(false);
            }
        }
    }
}
