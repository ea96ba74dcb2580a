/*
 * Keeps the card catalogue and the player's owned cards in two static caches, and buys, rewards
 * and switches cards on and off within per-section deck limits. A card is owned when an
 * Action_card_owned row has the same Id, so most queries look up each owned row's card in the
 * catalogue by that Id. New cards come from BuyCard, rewardCard or createDefaultCards; each one
 * saves the row and also appends it to the cached owned list. checkActiveCards reloads the owned
 * rows and then holds every section between its minimum and maximum of active cards. Offers of new
 * cards are drawn at random from the unlocked cards the player does not yet own.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

// The reaction cards of the recording game. An owned card is an Action_card_owned row with the card's Id.
public class CardsDAO
{
    // Action_card.Section and Situation_card.Section
    public enum CardSection
    {
        /// <summary>
        /// Sections start at 1, so section s uses index s - 1 of MAX_CARDS_DECK and MIN_CARDS_DECK.
        /// </summary>
        Humor = 1,
        Drama = 2,
        Accion = 3,
        Informacion = 4
    }

    // a situation of the recording game changes the points of a skill
    public class SituationModifier
    {
        public int skill;
        public string operation;
        public int value;

        // the situation doubles the skill of its own section and adds one to the others
        public void setSituationModifierValues(Situation_card situation, int modifier)
        {
            // A null situation takes the else branch, so every skill gets +1.
            skill = modifier;
            if (situation != null && situation.Section == modifier)
            {
                operation = "x";
                value = 2;
            }
            else
            {
                operation = "+";
                value = 1;
            }
        }

        /// <summary>
        /// Any operation other than "x" adds. For example, 7 points give 14 with "x" and 2, and 8
        /// with "+" and 1.
        /// </summary>
        public long CalculateSkillModified(long points)
        {
            if (operation == "x")
                return points * value;
            return points + value;
        }
    }

    /// <summary>
    /// Each array has one entry per section, indexed by section minus one. SectionHasRoom and
    /// checkActiveCards use the array length as the number of sections.
    /// </summary>
    public static int[] MAX_CARDS_DECK = { 5, 5, 5, 5 };
    public static int[] MIN_CARDS_DECK = { 1, 1, 1, 1 };

    /// <summary>
    /// rewardCard adds one for each card it grants, and createDefaultCards sets it back to zero.
    /// markCardAsRead does not change it.
    /// </summary>
    public static int cards_unread = 0;

    /// <summary>
    /// A percentage rolled against 0 to 99 in rewardNewCardIfAvailable.
    /// </summary>
    private const int commission_card_probability = 40;

    /// <summary>
    /// The catalogue is loaded once and kept until createDefaultCards clears it. The owned list is
    /// replaced each time InitializeOwneds runs.
    /// </summary>
    private static Action_cards allCards = null;
    private static List<Action_card_owned> owneds = null;

    /// <summary>
    /// The first call reads every Action_card row sorted by Id, and later calls return that same
    /// object.
    /// </summary>
    public static Action_cards InitializeCards()
    {
        if (allCards == null)
        {
            allCards = new Action_cards();
            allCards.FillData(null, (a, b) => a.Id.CompareTo(b.Id));
        }
        return allCards;
    }

    /// <summary>
    /// Unlike InitializeCards, this always reloads from the table and replaces the cache, so owned
    /// objects taken from the old list are no longer the ones in the cache.
    /// </summary>
    public static List<Action_card_owned> InitializeOwneds()
    {
        Rows<Action_card_owned> rows = new Rows<Action_card_owned>();
        rows.FillData(null, (a, b) => a.Id.CompareTo(b.Id));
        owneds = new List<Action_card_owned>(rows);
        return owneds;
    }

    private static List<Action_card_owned> Owneds()
    {
        // The owned rows are loaded on first use only.
        return owneds ?? InitializeOwneds();
    }

    public static string GetCardName(long id_card)
    {
        return LocaleManager.getLiteral("_card_name_" + id_card);
    }

    public static Action_card_owned GetIfCardOwned(Action_card card)
    {
        if (card == null)
            return null;
        // Returns null for a null card or a card that has no owned row.
        return Owneds().Find(o => o.Id == card.Id);
    }

    public static void markCardAsRead(Action_card_owned owned)
    {
        if (owned == null)
            return;
        owned.Card_read = 1;
        owned.Save();
    }

    /// <summary>
    /// Counts active cards across all sections together.
    /// </summary>
    public static int GetNumCardsActive()
    {
        return Owneds().FindAll(o => o.Active > 0).Count;
    }

    public static long GetCardsActiveEnergyCost()
    {
        // An active owned row whose card is missing from the catalogue adds nothing to the cost.
        long cost = 0;
        foreach (Action_card_owned owned in Owneds())
        {
            if (owned.Active <= 0)
                continue;
            Action_card card = InitializeCards().Find(c => c.Id == owned.Id);
            if (card != null)
                cost += card.Energy_cost;
        }
        return cost;
    }

    public static int GetNumCardsOnLevel(int level)
    {
        // Counts cards unlocked at this level or any lower one.
        return InitializeCards().FindAll(c => c.Min_level <= level).Count;
    }

    // the most skill points the best cards of a level can give in a video of max_clips clips
    public static long GetBestSkillScore(int level, int max_clips)
    {
        // Each card counts its two skill values together. A level below 1 is treated as 1. The
        // totals are sorted from largest to smallest and the first max_clips are added up: totals
        // 9, 7 and 4 with max_clips 2 give 16.
        List<long> points = new List<long>();
        foreach (Action_card card in InitializeCards())
        {
            if (card.Min_level <= Mathf.Max(1, level))
                points.Add(card.Skill_points + card.Skill2_points);
        }
        points.Sort((a, b) => b.CompareTo(a));

        long best = 0;
        for (int i = 0; i < points.Count && i < max_clips; i++)
        {
            best += points[i];
        }
        // The sum is cast to int and is never less than 1, even when no card qualifies.
        return Mathf.Max(1, (int)best);
    }

    private static List<Action_card> NotOwnedCards(int max_level)
    {
        List<Action_card_owned> mine = Owneds();
        // Returns unlocked cards up to max_level that have no owned row with the same Id.
        return InitializeCards().FindAll(c => c.Min_level <= max_level && mine.Find(o => o.Id == c.Id) == null);
    }

    private static int PlayerLevel()
    {
        // Falls back to level 1 when there is no engine or youtuber.
        return Engine.Get() != null && Engine.Get().youtuber != null ? Engine.Get().youtuber.GetLevel() : 1;
    }

    public static bool enoughtToBuyCards()
    {
        if (Engine.Get() == null)
            return false;
        long points = Engine.Get().Personality_Points;
        // True if at least one unowned card, unlocked at the player's level, costs no more than
        // the player's current personality points.
        return NotOwnedCards(PlayerLevel()).Find(c => c.Personality_cost <= points) != null;
    }

    public static bool enoughtToBuyCardsInThisLevel(int level)
    {
        if (Engine.Get() == null)
            return false;
        long points = Engine.Get().Personality_Points;
        // Only cards unlocked exactly at this level count, not cards from lower levels.
        return NotOwnedCards(level).Find(c => c.Min_level == level && c.Personality_cost <= points) != null;
    }

    public static bool BuyCard(Action_card card)
    {
        // A null or already owned card is refused before any points are spent.
        // SpendPersonalityPoint then decides whether the purchase goes ahead.
        if (card == null || GetIfCardOwned(card) != null)
            return false;
        if (!Engine.Get().SpendPersonalityPoint(card.Personality_cost))
            return false;

        rewardCard(Engine.GetSavegame(), card.Id);
        return true;
    }

    // the card joins the deck if its section has room
    public static void rewardCard(int id_savegame, long id_card)
    {
        // An id that is not in the catalogue, or a card that is already owned, leaves everything
        // unchanged.
        Action_card card = InitializeCards().Find(c => c.Id == id_card);
        if (card == null || GetIfCardOwned(card) != null)
            return;

        Action_card_owned owned = new Action_card_owned();
        owned.Id = card.Id;
        owned.Card_read = 0;
        // The new card is active only while its section is below its maximum; otherwise it is
        // owned but inactive.
        owned.Active = SectionHasRoom(card.Section) ? 1 : 0;
        owned.Save();
        // Appending to the cache lets later lookups see the card without reloading the table.
        Owneds().Add(owned);
        cards_unread += 1;
        // Runs after the append, so this card counts toward the full collection.
        checkFullCardsAchievement();
    }

    private static int ActivesInSection(long section)
    {
        int count = 0;
        foreach (Action_card_owned owned in Owneds())
        {
            if (owned.Active <= 0)
                continue;
            Action_card card = InitializeCards().Find(c => c.Id == owned.Id);
            if (card != null && card.Section == section)
                count++;
        }
        return count;
    }

    private static bool SectionHasRoom(long section)
    {
        // A section outside 1 to the number of sections never has room.
        if (section < 1 || section > MAX_CARDS_DECK.Length)
            return false;
        // For example, section 2 with 5 active cards and a maximum of 5 has no room.
        return ActivesInSection(section) < MAX_CARDS_DECK[section - 1];
    }

    public static Action_cards getNewCardsIfAvailable(int id_savegame, int level, int count)
    {
        Action_cards cards = new Action_cards();
        List<Action_card> available = NotOwnedCards(level);
        // Fisher–Yates shuffle: Random.Range with ints excludes the upper bound, so j runs from 0
        // to i. The first count cards of the shuffled list are then returned.
        for (int i = available.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            Action_card swap = available[i];
            available[i] = available[j];
            available[j] = swap;
        }
        for (int i = 0; i < available.Count && i < count; i++)
        {
            cards.Add(available[i]);
        }
        return cards;
    }

    // with the given chance the player may pick a new card
    public static void rewardNewCardIfAvailable(int id_savegame, int level, int probability, string reason)
    {
        // The roll is 0 to 99, so a probability of 40 passes on 40 out of 100 rolls. A probability
        // of 0 or less never passes, and 100 or more always does.
        if (Random.Range(0, 100) >= probability)
            return;

        Action_cards cards = getNewCardsIfAvailable(id_savegame, level, 3);
        // Up to three cards are offered. No popup appears when there are no cards left or no UI.
        if (cards.Count > 0 && UIController.instance != null)
        {
            Debug.Log("New card for " + reason);
            UIController.instance.ShowPopupNewCard(cards);
        }
    }

    // a finished commission gives a card as often as any other commission
    public static void rewardNewCardIfAvailable(int id_savegame, int level, StoryDAO.EStoryType story, string reason)
    {
        // The story type is appended to the reason, which goes only to the log line.
        rewardNewCardIfAvailable(id_savegame, level, commission_card_probability, reason + "_" + story);
    }


    public static void checkFullCardsAchievement()
    {
        // NotOwnedCards(int.MaxValue) ignores level, so the achievement is checked only when the
        // catalogue is not empty and every card is owned.
        if (InitializeCards().Count > 0 && NotOwnedCards(int.MaxValue).Count == 0 && Engine.Get() != null)
        {
            Engine.Get().checkLogroFullCards();
        }
    }

    // the deck of every section between its minimum and maximum of active cards
    public static void checkActiveCards()
    {
        // Reloading first makes the cached owned list match the saved rows before they are
        // adjusted.
        InitializeOwneds();
        for (int section = 1; section <= MAX_CARDS_DECK.Length; section++)
        {
            // A long copy of the loop counter for the section comparison inside the lambda.
            long s = section;
            List<Action_card_owned> inSection = Owneds().FindAll(o =>
            {
                Action_card card = InitializeCards().Find(c => c.Id == o.Id);
                return card != null && card.Section == s;
            });
            List<Action_card_owned> actives = inSection.FindAll(o => o.Active > 0);

            // Extra active cards are switched off from the end of the list, which is in Id order,
            // until the maximum is reached. With 7 active and a maximum of 5, the last two are
            // switched off.
            for (int i = actives.Count; i > MAX_CARDS_DECK[section - 1]; i--)
            {
                Action_card_owned extra = actives[i - 1];
                extra.Active = 0;
                extra.Save();
            }

            // missing is taken from the count before any cards were switched off. Inactive cards
            // are then switched on in Id order; with 0 active and a minimum of 1, the first
            // inactive card of the section is switched on. A section without enough inactive cards
            // stays below its minimum.
            int missing = MIN_CARDS_DECK[section - 1] - actives.Count;
            foreach (Action_card_owned owned in inSection)
            {
                if (missing <= 0)
                    break;
                if (owned.Active <= 0)
                {
                    owned.Active = 1;
                    owned.Save();
                    missing--;
                }
            }
        }
    }

    // a new game starts with the cards of level 1 in the deck
    public static void createDefaultCards(ChannelDAO.ChannelType type, int id_savegame)
    {
        // Clearing the catalogue forces a reload, and the owned cache starts empty instead of
        // being read from the table.
        allCards = null;
        owneds = new List<Action_card_owned>();
        foreach (Action_card card in InitializeCards())
        {
            if (card.Min_level > 1)
                continue;

            Action_card_owned owned = new Action_card_owned();
            owned.Id = card.Id;
            owned.Card_read = 1;
            // SectionHasRoom counts the cards added so far, so each section activates its first
            // cards in Id order up to its maximum.
            owned.Active = SectionHasRoom(card.Section) ? 1 : 0;
            owned.Save();
            owneds.Add(owned);
        }
        // Starting cards are marked read and do not count as unread.
        cards_unread = 0;
    }
}
