/*
 * Each time the screen comes in, FillData takes the engine's working VideoMaker, clears the
 * previous hand and clips, sets the clip limit, the bulbs and the deck, and starts a turn. A turn
 * draws a situation and deals a hand from the deck. A click passes OnCardClicked's checks, then
 * PlayCard spends the bulbs, adds a ClipData to the VideoMaker, shows it and broadcasts the
 * scores. PlayCard then either starts another turn or ends the game one real-time second later.
 * FinishRecording scores the clips and hands the video to its next step, and the energy, finished
 * and clipsRecorded fields carry the game between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

/// <summary>
/// The recording step of a video: the cards game. Each turn a situation comes up (UISituationBox) and a hand of
/// the youtuber's active cards is dealt; playing a card spends its bulbs and records a clip (ClipData) whose
/// skill points the situation changes. The clips played make the recording score of the video. The game ends
/// when the clips are full, the bulbs run out or the player finishes; the video then goes on to editing.
/// </summary>
public class UIVideoCardsGame : UIGenericScreen
{
    [Header("Situation")]
    public UISituationBox situationBox;
    public Text situationText;

    [Header("Cards")]
    public UICardBox cardTemplate;
    public Transform cardsParent;
    /// <summary>
    /// Cards dealt per turn. A smaller deck deals all its cards.
    /// </summary>
    public int handSize = 4;

    [Header("Clips")]
    public ClipMaker clipTemplate;
    public Transform clipsParent;
    public Text clipsCountText;

    [Header("Bulbs")]
    public Text energyText;

    [Header("Buttons")]
    public Button finishButton;

    private VideoMaker videoMaker;
    /// <summary>
    /// Rebuilt on each FillData and never emptied by play, so a card can come up again in a later
    /// turn.
    /// </summary>
    private List<Action_card> deck = new List<Action_card>();
    private List<UICardBox> hand = new List<UICardBox>();
    private List<ClipMaker> clipsRecorded = new List<ClipMaker>();
    /// <summary>
    /// The bulbs left in this game. They start from the video's Energy_points and go down with each
    /// card played.
    /// </summary>
    private long energy;
    private int maxClips;
    /// <summary>
    /// Set once the game ends, and blocks further card clicks and the finish button.
    /// </summary>
    private bool finished;

    void Awake()
    {
        // The templates stay hidden, and only their clones are shown.
        cardTemplate.gameObject.SetActive(false);
        clipTemplate.gameObject.SetActive(false);
        finishButton.onClick.AddListener(OnButtonFinish);
    }

    public override void In(delegate_InFinished callback = null)
    {
        // The callback is not handed to the base. It runs here, right after FillData has filled
        // the screen.
        base.In(null);
        FillData();

        if (callback != null)
        {
            callback();
        }
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        // As in In, the callback runs at once instead of being passed to the base.
        base.Out(null);

        if (callback != null)
        {
            callback();
        }
    }

    protected override void FillData()
    {
        videoMaker = Engine.Get().currentWorkingVideoMaker;
        if (videoMaker == null)
        {
            return;
        }

        // Resets what an earlier game left: the flag, the dealt cards and the clip objects.
        finished = false;
        ClearHand();
        for (int i = 0; i < clipsRecorded.Count; i++)
        {
            Destroy(clipsRecorded[i].gameObject);
        }
        clipsRecorded.Clear();

        // Example: a GetMaxClips of 0 still allows 1 clip, and a value above MAX_CLIPS_IN_VIDEO is
        // cut down to it.
        maxClips = Mathf.Clamp(videoMaker.GetMaxClips(), 1, ClipMaker.MAX_CLIPS_IN_VIDEO);
        energy = videoMaker.data.Energy_points;
        deck = BuildDeck();

        NextTurn();
        // SendScores reads videoMaker.clips, so the first scores shown are those of whatever clips
        // the VideoMaker already holds.
        SendScores();
    }

    // The active cards of the youtuber's album; with none active, the free cards of his level
    private List<Action_card> BuildDeck()
    {
        Action_cards all = CardsDAO.InitializeCards();
        // The owned cards are loaded before GetIfCardOwned is asked about each card.
        CardsDAO.InitializeOwneds();
        List<Action_card> cards = all.FindAll(c =>
        {
            Action_card_owned owned = CardsDAO.GetIfCardOwned(c);
            return owned != null && owned.Active > 0;
        });
        if (cards.Count == 0)
        {
            int level = Engine.Get().youtuber.GetLevel();
            // The fallback deck is every card whose Min_level is at or below the youtuber's level
            // and whose Personality_cost is 0. It can still be empty.
            cards = all.FindAll(c => c.Min_level <= level && c.Personality_cost == 0);
        }
        return cards;
    }

    private void NextTurn()
    {
        Rows<Situation_card> situations = new Rows<Situation_card>();
        situations.FillData(null, null, 1, true);
        // With no situation row, the box is filled with null and the text is left empty.
        Situation_card situation = situations.Count > 0 ? situations[0] : null;
        situationBox.Fill(situation);
        situationText.text = situation != null ? LocaleManager.getLiteral("situation_card_" + situation.Id) : string.Empty;

        DealHand();
        UpdateInfo();
    }

    private void ClearHand()
    {
        for (int i = 0; i < hand.Count; i++)
        {
            hand[i].gameObject.SetActive(false);
            Destroy(hand[i].gameObject);
        }
        hand.Clear();
    }

    private void DealHand()
    {
        ClearHand();

        // The picks come from a copy, so no card is dealt twice in one hand and the deck itself
        // stays whole.
        List<Action_card> pool = new List<Action_card>(deck);
        // Example: with handSize 4 and a deck of 3 cards, 3 cards are dealt.
        int count = Mathf.Min(handSize, pool.Count);
        for (int i = 0; i < count; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so pick is always a valid
            // index of pool.
            int pick = Random.Range(0, pool.Count);
            Action_card card = pool[pick];
            pool.RemoveAt(pick);

            GameObject go = Instantiate(cardTemplate.gameObject);
            go.name = "Card" + i;
            go.transform.SetParent(cardsParent, false);
            go.SetActive(true);

            UICardBox box = go.GetComponent<UICardBox>();
            box.Fill(card, null, false, false, i + 1, null, this);
            // The card shows its skill points as changed by this turn's situation modifiers.
            box.setSkillPoints(situationBox.modifier1_values, situationBox.modifier2_values);
            // Each listener captures its own box, so the click reports the card that was pressed.
            go.GetComponent<Button>().onClick.AddListener(() => OnCardClicked(box));
            // A card costing exactly the bulbs left stays playable, and only a dearer one is
            // disabled.
            if (card.Energy_cost > energy)
            {
                box.DisableCard();
            }
            else
            {
                box.EnableCard();
            }
            hand.Add(box);
        }

        if (hand.Count > 0 && GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.SetFirstItem(hand[0].GetComponent<Button>());
        }
    }

    /// <summary>
    /// No card can be played while the one chosen is being recorded
    /// </summary>
    public void DisableCards()
    {
        for (int i = 0; i < hand.Count; i++)
        {
            hand[i].DisableCard();
        }
    }

    public void OnCardClicked(UICardBox box)
    {
        // A click is ignored after the game ends, for a box with no card, for a card that costs
        // more than the bulbs left, or once the clip limit is reached.
        if (finished || box.card == null || box.card.Energy_cost > energy || clipsRecorded.Count >= maxClips)
        {
            return;
        }

        // The whole hand is locked while the clip records. DealHand then replaces these boxes with
        // new, enabled ones on the next turn.
        DisableCards();
        SoundManager.playSound("click", 0f);
        if (box.anim != null)
        {
            box.anim.Play("AddCard");
        }
        PlayCard(box.card);
    }

    private void PlayCard(Action_card card)
    {
        // Example: 10 bulbs and a card costing 4 leave 6, which is what CanPlayAnyCard and the
        // next hand check against.
        energy -= card.Energy_cost;

        // The clip keeps the card, a webcam snapshot (null when there is none) and the situation's
        // modifiers, which it uses to work out its skill points.
        ClipData clip = new ClipData(card, TakeSnapshot(), situationBox.modifier1_values, situationBox.modifier2_values);
        videoMaker.addClip(clip);

        GameObject go = Instantiate(clipTemplate.gameObject);
        go.name = "Clip" + clipsRecorded.Count;
        go.transform.SetParent(clipsParent, false);
        go.SetActive(true);
        ClipMaker clipMaker = go.GetComponent<ClipMaker>();
        clipMaker.Init(clip);
        long incr1 = 0;
        long incr2 = 0;
        // The two increments are passed only because the call needs them, and their values are not
        // used here.
        clipMaker.IncrementSkillMultiplier(ref incr1, ref incr2);
        clipsRecorded.Add(clipMaker);

        // The VideoMaker's score list gets the clip's two skill point values added together.
        videoMaker.scores.Add(clip.Skill_points + clip.Skill2_points);
        SendScores();

        // The game ends at the clip limit or when no card of the whole deck fits the bulbs left.
        // The check covers the deck, not the hand, so play goes on while any deck card is
        // affordable.
        if (clipsRecorded.Count >= maxClips || !CanPlayAnyCard())
        {
            // finished is set before the wait, so during that second neither the cards nor the
            // finish button can start another ending.
            finished = true;
            UpdateInfo();
            StartCoroutine(FinishAfterRecording());
        }
        else
        {
            NextTurn();
        }
    }

    private bool CanPlayAnyCard()
    {
        return deck.Exists(c => c.Energy_cost <= energy);
    }

    // What the webcam sees when the clip is recorded
    private Texture TakeSnapshot()
    {
        CameraWebCamRealtimeRT webcam = UISituationBox.cameraweb;
        // A preview that is missing or is not a RenderTexture gives no snapshot, and the clip gets
        // null.
        RenderTexture rt = webcam != null && webcam.preview != null ? webcam.preview.texture as RenderTexture : null;
        if (rt == null)
        {
            return null;
        }

        // ReadPixels copies from the active RenderTexture, so the webcam texture is made active
        // for the copy and the previous one is restored afterwards.
        Texture2D shot = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = rt;
        shot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        shot.Apply();
        RenderTexture.active = previous;
        return shot;
    }

    // The recording score so far: the skill points of the clips played, against the targets of the video
    private void SendScores()
    {
        // The array is indexed by skill number: 1 script, 2 acting, 3 recording, 4 audio, 5 edit.
        // Index 0 and any number outside the array are skipped. Example: a clip whose card has
        // Skill 2 and Skill2 4, with 7 and 3 skill points, adds 7 to acting and 3 to audio.
        long[] points = new long[6];
        for (int i = 0; i < videoMaker.clips.Count; i++)
        {
            ClipData clip = videoMaker.clips[i];
            if (clip.card.Skill > 0 && clip.card.Skill < points.Length)
            {
                points[clip.card.Skill] += clip.Skill_points;
            }
            if (clip.card.Skill2 > 0 && clip.card.Skill2 < points.Length)
            {
                points[clip.card.Skill2] += clip.Skill2_points;
            }
        }

        long max_points = videoMaker.getMaxPoints();
        EventVideoScoreUpdate evt = new EventVideoScoreUpdate();
        evt.script = points[1];
        evt.script_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Script);
        evt.acting = points[2];
        evt.acting_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Acting);
        evt.recording = points[3];
        evt.recording_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Video);
        evt.audio = points[4];
        evt.audio_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Audio);
        evt.edit = points[5];
        evt.edit_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Edition);
        // The absolute score is worked out from these summed points and the youtuber, not from the
        // video's saved scores.
        evt.absolute_score = VideoMaker.getAbsoluteScore(evt.script, evt.acting, evt.recording, evt.audio, evt.edit, videoMaker.PlayerManager.youtuber);
        evt.render_points = videoMaker.data.Render_points;
        evt.render_points_total = videoMaker.data.Render_points;
        evt.waitTimeBeforeShow = false;
        EventMessagingManager.TriggerEvent(evt);
    }

    private void UpdateInfo()
    {
        clipsCountText.text = clipsRecorded.Count + "/" + maxClips;
        energyText.text = LocaleManager.formatNumber(energy);
        // Finishing by hand needs at least one clip and a game still running.
        finishButton.interactable = !finished && clipsRecorded.Count > 0;
    }

    IEnumerator FinishAfterRecording()
    {
        // A real-time wait, so a changed time scale does not stretch or freeze it.
        yield return new WaitForSecondsRealtime(1f);
        FinishRecording();
    }

    public void OnButtonFinish()
    {
        if (finished || clipsRecorded.Count == 0)
        {
            return;
        }
        finished = true;
        FinishRecording();
    }

    // The clips go to the video, which moves on to editing
    private void FinishRecording()
    {
        // "this == null" covers a screen destroyed during the coroutine's wait.
        if (this == null || videoMaker == null)
        {
            return;
        }

        DisableCards();
        VideoMaker video = videoMaker;
        // videoMaker is cleared before the hand-off, so any later call returns at the guard above.
        videoMaker = null;

        // The edition score is taken from all the clips with no effects.
        video.calculateEditionScore(video.clips, new List<Video_editor_effects>());
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.GastaBombillas);
        Out();

        // The screen closes first. Then the video moves to its next step and the engine is told
        // which youtuber's video changed.
        video.NextStep();
        Engine.Get().OnVideoStateChanged((int)video.data.Id_youtuber);
    }
}
