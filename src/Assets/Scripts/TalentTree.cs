/*
 * Holds the talents available to one channel type, each with a required level, a bonus per rank, a
 * rank count and a current rank. The constructor registers the ten shared talents and then a
 * single channel set: Music, Cocina, or the gaming set for any other channel. Add reads each
 * talent's rank count and starting rank from the Talent_tree table. The query methods look a
 * talent up by type and treat one missing from the tree as unlearned with no bonus.
 */
using System.Collections.Generic;

/// <summary>
/// The talents the player can learn with his talent points: the ones of every channel and the ones of his
/// channel. Each talent has a rank (0 not learned); a talent that gives a bonus gives valuePerRank for each rank.
/// The number of ranks of a talent comes from its Talent_tree row (Id = TalentType).
/// </summary>
public class TalentTree
{
    public enum TalentType
    {
        /// <summary>
        /// None is never added, so GetTalent(0) returns null.
        /// </summary>
        None = 0,

        // Every channel
        AmistadesMarket = 1,
        ParaLaCaridad = 2,
        Vlog = 3,
        Hashtag = 4,
        Interview = 5,
        ConEstilo = 6,
        ReferalMarketing = 7,
        ModerarComentarios = 8,
        Capitulos = 9,
        Lazy = 10,

        // Gaming
        AmigoDeLasEditoras = 20,
        PrimerasImpresiones = 21,
        Review = 22,
        Tutorial = 23,
        SpeedRun = 24,
        OffPrice = 25,
        LiveGamingFriend = 26,
        Unboxing = 27,

        // Music
        OriginalSong = 40,
        MusicLesson = 41,
        VideoClip = 42,
        ConcertLive = 43,
        Dueto = 44,
        RockBand = 45,
        Telonero = 46,
        Cantante = 47,
        Cantautor = 48,
        Performance = 49,
        MastroInstrumental = 50,
        Ritmico = 51,
        Melodico = 52,

        // Cooking
        Receta = 60,
        Kyaraben = 61,
        SpeedCook = 62,
        Menu = 63,
        RepasandoTecnicas = 64,
        ChefInvitado = 65,
        CocinandoCon = 66,
        GuruCocina = 67,
        Goloso = 68,
        Sibarita = 69,
        Gourmet = 70,
        Meticuloso = 71,
    }

    public class TalentConditions
    {
        public int requirementLevel;
    }

    public class TalentData
    {
        public int id;
        public TalentType type;
        public TalentConditions conditions;
        /// <summary>
        /// Zero for talents that only unlock something, so getValue stays 0 for them at any rank.
        /// </summary>
        public float valuePerRank;
        public int numRanks;
        public int rank;
    }

    /// <summary>
    /// Keyed by type; adding the same type twice keeps only the later entry.
    /// </summary>
    public Dictionary<TalentType, TalentData> talentsData = new Dictionary<TalentType, TalentData>();

    public TalentTree(ChannelDAO.ChannelType channel)
    {
        Add(TalentType.AmistadesMarket, 3, 0);
        Add(TalentType.ParaLaCaridad, 5, 0);
        Add(TalentType.Vlog, 7, 0);
        Add(TalentType.Hashtag, 9, 0);
        Add(TalentType.Interview, 11, 0);
        Add(TalentType.ConEstilo, 13, 0);
        Add(TalentType.ReferalMarketing, 15, 0);
        Add(TalentType.ModerarComentarios, 17, 0);
        Add(TalentType.Capitulos, 19, 0);
        Add(TalentType.Lazy, 21, 0);

        // Only one channel set is added; any channel other than Music and Cocina gets the gaming
        // talents.
        if (channel == ChannelDAO.ChannelType.Music)
        {
            Add(TalentType.OriginalSong, 3, 0);
            Add(TalentType.MusicLesson, 5, 0);
            Add(TalentType.VideoClip, 7, 0);
            Add(TalentType.ConcertLive, 9, 0);
            Add(TalentType.Dueto, 11, 0);
            Add(TalentType.RockBand, 15, 0);
            Add(TalentType.Telonero, 13, 0);
            Add(TalentType.Cantante, 3, 5);
            Add(TalentType.Cantautor, 7, 5);
            Add(TalentType.Performance, 9, 5);
            Add(TalentType.MastroInstrumental, 11, 5);
            Add(TalentType.Ritmico, 5, 2);
            Add(TalentType.Melodico, 5, 2);
        }
        else if (channel == ChannelDAO.ChannelType.Cocina)
        {
            Add(TalentType.Receta, 3, 0);
            Add(TalentType.Kyaraben, 5, 0);
            Add(TalentType.SpeedCook, 7, 0);
            Add(TalentType.Menu, 9, 0);
            Add(TalentType.RepasandoTecnicas, 11, 0);
            Add(TalentType.ChefInvitado, 13, 0);
            Add(TalentType.CocinandoCon, 15, 0);
            Add(TalentType.GuruCocina, 17, 0);
            Add(TalentType.Goloso, 5, 5);
            Add(TalentType.Sibarita, 9, 5);
            // Gourmet and Meticuloso give 0.1 per rank, so at rank 3 getValue returns 0.3.
            Add(TalentType.Gourmet, 7, 0.1f);
            Add(TalentType.Meticuloso, 11, 0.1f);
        }
        else
        {
            Add(TalentType.AmigoDeLasEditoras, 3, 0);
            Add(TalentType.PrimerasImpresiones, 5, 0);
            Add(TalentType.Review, 7, 0);
            Add(TalentType.Tutorial, 9, 0);
            Add(TalentType.SpeedRun, 11, 0);
            Add(TalentType.LiveGamingFriend, 13, 0);
            Add(TalentType.Unboxing, 15, 0);
            Add(TalentType.OffPrice, 5, 10);
        }
    }

    void Add(TalentType type, int requirementLevel, float valuePerRank)
    {
        TalentData data = new TalentData();
        data.id = (int)type;
        data.type = type;
        data.conditions = new TalentConditions();
        data.conditions.requirementLevel = requirementLevel;
        data.valuePerRank = valuePerRank;
        // Without a Talent_tree row the talent has one rank and starts unlearned.
        data.numRanks = 1;
        data.rank = 0;

        DAO.Talent_tree row = DAO.Database.Select<DAO.Talent_tree>(o => o.Id == data.id).Find(o => true);
        if (row != null)
        {
            data.numRanks = (int)row.Num_ranks;
            // A non-zero Rank_initial starts the talent learned, so getProgress is true before any
            // rank is bought.
            data.rank = (int)row.Rank_initial;
        }

        talentsData[type] = data;
    }

    public TalentData GetTalent(int id)
    {
        TalentData data;
        // An id that is not in this tree leaves data null, which callers treat as not available.
        talentsData.TryGetValue((TalentType)id, out data);
        return data;
    }

    // Whether the talent has been learned
    public bool getProgress(TalentType type)
    {
        TalentData data;
        // Missing talents and talents at rank 0 both count as not learned.
        return talentsData.TryGetValue(type, out data) && data.rank > 0;
    }

    // Whether what the talent unlocks can be used
    public bool GetUnlockedValue(TalentType type)
    {
        return getProgress(type);
    }

    // The bonus of a talent: valuePerRank for each rank learned
    public float getValue(TalentType type)
    {
        TalentData data;
        if (!talentsData.TryGetValue(type, out data))
            return 0f;

        // Example: OffPrice gives 10 per rank, so at rank 2 this returns 20; an unlearned talent
        // returns 0.
        return data.valuePerRank * data.rank;
    }
}
