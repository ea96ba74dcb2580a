/*
 * Creates, reads and grows per-youtuber skill records, choosing the skill set from the engine's
 * channel type. Music uses the eight music skills and Cocina uses the six cooking skills; the
 * generators treat every other type as Music. New youtubers get either flat low caps or an
 * expert/versatile split in which caps come from the range constants and starting amounts are a
 * fraction of the cap. Update raises one rotating skill a little each day for every youtuber
 * except the engine's own. getCocinaSkillIncrement combines the current amount, the per-house cap
 * table filled by InitChannel, the utensil amount and talent bonuses into one step.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DAO;
using System.Linq;

public class YoutuberSkillDAO
{
    /// <summary>
    /// The numeric values are what gets stored in Skill_type. Music skills are numbered 0 to 7 and
    /// cooking skills 8 to 13, and getYoutuberSkill relies on that contiguous numbering.
    /// </summary>
    public enum SkillType
    {
        //Primeras skills de MUSICA
        Micros = 0,
        Guitars = 1,
        Basses = 2,
        Drums = 3,
        Keyboards = 4,
        Groovebox = 5,
        Horns = 6,
        Strings = 7,

        //Primeras skills de COCINA
        Cortar = 8,
        Hervir = 9,
        Asar = 10,
        Freir = 11,
        Ligazon = 12,
        Gelificacion = 13
    }

    /// <summary>
    /// The min and max pairs below are passed to MathFuncs.RandomRange as caps for generated
    /// skills.
    /// </summary>
    public const int ExpertMinValue = 60;

    public const int ExpertMaxValue = 100;

    public const int NonExpertMin = 10;

    public const int NonExpertMax = 30;

    public const int VersatileMinBase = 40;

    public const int VersatileMaxBase = 85;

    /// <summary>
    /// Both penalties are multiplied by the number of high skills a versatile youtuber gets. For
    /// example, three high skills narrow the range to 25 and 70.
    /// </summary>
    public const int VersatileMinPenalty = 5;

    public const int VersatileMaxPenalty = 5;

    public const int NoYoutuberMinValue = 10;

    public const int NoYoutuberMaxValue = 30;

    /// <summary>
    /// This is both the number of extra groups reserved for versatiles when splitting youtubers and
    /// the minimum count of high skills a versatile gets.
    /// </summary>
    public const int VersatileInstrumentAmount = 2;

    /// <summary>
    /// A generated skill starts at its cap times this factor, truncated. For example, a cap of 80
    /// gives 26.4, which becomes 26.
    /// </summary>
    public const float initialSkillAmount = 0.33f;

    /// <summary>
    /// Each Update call adds this amount to the skill of the day.
    /// </summary>
    public const float skillPerDay = 0.2f;

    private static SkillType[] musicSkills = new SkillType[]{ SkillType.Micros, SkillType.Guitars, SkillType.Basses, SkillType.Drums, SkillType.Keyboards,
                                                                    SkillType.Groovebox, SkillType.Horns, SkillType.Strings};

    private static SkillType[] cocinaSkills = new SkillType[]{ SkillType.Cortar, SkillType.Hervir, SkillType.Asar, SkillType.Freir, SkillType.Ligazon,
                                                                    SkillType.Gelificacion};

    /// <summary>
    /// Indexed by the engine's current_house. These defaults stay unless InitChannel overwrites
    /// them for Music or Cocina.
    /// </summary>
    public static long[] house_cap_skill = new long[]{ 7, 15, 27, 42, 62, 100 };

    public static void InitChannel()
    {
        if (Engine.Get() == null)
        {
            return;
        }
        // Tech leaves the table as it is.
        ChannelDAO.ChannelType aux_channel_type = Engine.GetChannelType();
        if (aux_channel_type == ChannelDAO.ChannelType.Tech)
        {
        }
        else if (aux_channel_type == ChannelDAO.ChannelType.Music)
        {
            house_cap_skill[0] = DAO.DAOExcel.Game_balance_channels.music_instrument_level_cap_house_1.Value;
            house_cap_skill[1] = DAO.DAOExcel.Game_balance_channels.music_instrument_level_cap_house_2.Value;
            house_cap_skill[2] = DAO.DAOExcel.Game_balance_channels.music_instrument_level_cap_house_3.Value;
            house_cap_skill[3] = DAO.DAOExcel.Game_balance_channels.music_instrument_level_cap_house_4.Value;
            house_cap_skill[4] = DAO.DAOExcel.Game_balance_channels.music_instrument_level_cap_house_5.Value;
            house_cap_skill[5] = DAO.DAOExcel.Game_balance_channels.music_instrument_level_cap_house_6.Value;
        }
        else if (aux_channel_type == ChannelDAO.ChannelType.Cocina)
        {
            house_cap_skill[0] = DAO.DAOExcel.Game_balance_channels.cooking_instrument_level_cap_house_1.Value;
            house_cap_skill[1] = DAO.DAOExcel.Game_balance_channels.cooking_instrument_level_cap_house_2.Value;
            house_cap_skill[2] = DAO.DAOExcel.Game_balance_channels.cooking_instrument_level_cap_house_3.Value;
            house_cap_skill[3] = DAO.DAOExcel.Game_balance_channels.cooking_instrument_level_cap_house_4.Value;
            house_cap_skill[4] = DAO.DAOExcel.Game_balance_channels.cooking_instrument_level_cap_house_5.Value;
            house_cap_skill[5] = DAO.DAOExcel.Game_balance_channels.cooking_instrument_level_cap_house_6.Value;
        }
    }

    /// <summary>
    /// _skillType is a SkillType value. Music indexes musicSkills directly, while Cocina subtracts
    /// 8 so that 8 maps to Cortar. For any other channel the filter stays at 0.
    /// </summary>
    public static DAO.Youtuber_skill getYoutuberSkill(int youtuberid, int _skillType)
    {
        Youtuber_skills skills = new Youtuber_skills();
        int skillType = 0;
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            skillType = (int)musicSkills[_skillType];
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            skillType = (int)cocinaSkills[_skillType - 8];
        }
        // An empty result falls through to getAllYoutuberSkills, which only generates records when
        // the youtuber has none at all. It then searches for the same type.
        skills.FillData(o => o.Id_youtuber == youtuberid && o.Skill_type == skillType);
        if (skills.Count == 0)
        {
            Youtuber_skills allSkills = getAllYoutuberSkills(youtuberid);
            return allSkills.Find(s => s.Skill_type == skillType);
        }
        return skills[0];
    }

    public static Youtuber_skills getAllYoutuberSkills(int youtuberid)
    {
        Youtuber_skills skills = new Youtuber_skills();
        // Results are sorted by ascending Skill_type.
        skills.FillData(o => o.Id_youtuber == youtuberid, (p1, p2) => { return p1.Skill_type.CompareTo(p2.Skill_type); });
        if (skills.Count == 0)
        {
            Debug.LogWarning("NO EXISTE EL YOUTUBER SKILL DEL YOUTUBER = " + youtuberid + "  vamos a crearlos =)");
            List<Youtuber> youtubers = new List<Youtuber>();
            youtubers.Add(YoutuberDAO.GetYoutuber(youtuberid));
            // Missing skills are created with the low basic caps for the current channel and then
            // queried again.
            generateYoutubersBasicSkills(Engine.GetChannelType(), youtubers);
            skills.FillData(o => o.Id_youtuber == youtuberid, (p1, p2) => { return p1.Skill_type.CompareTo(p2.Skill_type); });
            if (skills.Count == 0)
            {
                Debug.LogError("ALERTA ROJA, AHORA SI QUE DEBERIAN EXISTIR LAS SKILLS DEL YOUTUBER = " + youtuberid + "  por si acaso quema tu PC");
            }
        }

        return skills;
    }

    private static Youtuber_skill[] getOtherYoutuberSkills(int skillType)
    {
        Youtuber_skills playerSkill = new Youtuber_skills();
        // Records of the engine's own youtuber are left out, so the daily growth in Update never
        // touches them.
        playerSkill.FillData(
            o => o.Id_youtuber != Engine.Get().youtuber.GetID()
            && o.Skill_type == skillType);
        return playerSkill.ToArray();
    }

    /// <summary>
    /// The player starts every skill of the channel set at amount 1 with cap 100, saving each
    /// record as it is built.
    /// </summary>
    public static void generatePlayerInitialSkills(DAO.Youtuber youtuber, ChannelDAO.ChannelType type)
    {
        SkillType[] genSkills = musicSkills;
        if (type == ChannelDAO.ChannelType.Cocina)
        {
            genSkills = cocinaSkills;
        }
        generatePlayerSkills(youtuber, genSkills);
    }

    private static void generatePlayerSkills(DAO.Youtuber youtuber, SkillType[] skills)
    {
        for (int i = 0; i < skills.Length; i++)
        {
            Youtuber_skill skill = new Youtuber_skill();
            skill.Id_youtuber = youtuber.Id;
            skill.Skill_type = (int)skills[i];
            skill.Skill_amount = 1;
            skill.Skill_cap = 100;
            skill.Save();
        }
    }

    /// <summary>
    /// Any type other than Cocina generates the music set.
    /// </summary>
    public static void generateYoutubersSkills(ChannelDAO.ChannelType type, List<Youtuber> youtubersList)
    {
        SkillType[] generationSkills = musicSkills;
        if (type == ChannelDAO.ChannelType.Cocina)
        {
            generationSkills = cocinaSkills;
        }
        generateYoutubersSkills(youtubersList, generationSkills);
    }


    public static void generateYoutubersBasicSkills(ChannelDAO.ChannelType type, List<Youtuber> youtubersList)
    {
        SkillType[] generationSkills = musicSkills;
        if (type == ChannelDAO.ChannelType.Cocina)
        {
            generationSkills = cocinaSkills;
        }
        generateBasicSkills(generationSkills, youtubersList);
    }

    private static void generateYoutubersSkills(List<Youtuber> youtubers, SkillType[] skills)
    {
        // Splits the youtubers into one expert group per skill plus room for two more groups. With
        // 50 youtubers and eight music skills this gives 50 / 10 = 5, so entries 0 to 4 become
        // Micros experts, 5 to 9 Guitars experts, and so on. The last 10 become versatile.
        int amountPerSkill = youtubers.Count / (skills.Length + VersatileInstrumentAmount);
        //Generar los Expertos
        for (int i = 0; i < skills.Length; i++)
        {
            generateExperts(skills, skills[i], youtubers.GetRange(amountPerSkill * i, amountPerSkill));
        }

        //Generar los Versatiles
        generateVersatiles(skills, youtubers.GetRange(amountPerSkill * skills.Length, youtubers.Count - (amountPerSkill * skills.Length)));
    }

    /// <summary>
    /// Each youtuber gets one record per skill with a cap from the non-expert range. The amount
    /// starts at 1 regardless of the cap.
    /// </summary>
    private static void generateBasicSkills(SkillType[] skills, List<Youtuber> youtubers)
    {
        List<Youtuber_skill> youtuberSkills = new List<Youtuber_skill>();
        for (int j = 0; j < youtubers.Count; j++)
        {
            for (int i = 0; i < skills.Length; i++)
            {
                Youtuber_skill skill = new Youtuber_skill();
                skill.Id_youtuber = youtubers[j].Id;
                skill.Skill_type = (int)skills[i];
                skill.Skill_cap = MathFuncs.RandomRange(NonExpertMin, NonExpertMax);
                skill.Skill_amount = 1;

                youtuberSkills.Add(skill);
            }
        }
        insertMultipleSkills(youtuberSkills);
    }

    /// <summary>
    /// Each youtuber in the group gets one record per skill. Only skillExpert draws its cap from
    /// the expert range; the rest draw from the non-expert range.
    /// </summary>
    private static void generateExperts(SkillType[] skills, SkillType skillExpert, List<Youtuber> youtubers)
    {
        List<Youtuber_skill> youtuberSkills = new List<Youtuber_skill>();

        for (int j = 0; j < youtubers.Count; j++)
        {
            for (int i = 0; i < skills.Length; i++)
            {
                Youtuber_skill skill = new Youtuber_skill();
                skill.Id_youtuber = youtubers[j].Id;
                skill.Skill_type = (int)skills[i];
                int skillAmount;
                if (skills[i] == skillExpert)
                {
                    skillAmount = MathFuncs.RandomRange(ExpertMinValue, ExpertMaxValue);
                }
                else
                {
                    skillAmount = MathFuncs.RandomRange(NonExpertMin, NonExpertMax);
                }
                skill.Skill_cap = skillAmount;
                skill.Skill_amount = (long)(skillAmount * initialSkillAmount);

                youtuberSkills.Add(skill);
            }
        }
        insertMultipleSkills(youtuberSkills);
    }

    /// <summary>
    /// Shuffles the array in place with Fisher-Yates, swapping each position from the end with a
    /// random position at or before it.
    /// </summary>
    public static void ShuffleSkills(SkillType[] list)
    {
        System.Random random = new System.Random();
        int n = list.Length;
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            SkillType value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    private static void generateVersatiles(SkillType[] skills, List<Youtuber> youtubers)
    {
        // Shuffling a copy leaves the static musicSkills and cocinaSkills arrays in order, which
        // getYoutuberSkill needs for its index mapping.
        SkillType[] skillsCopy = new SkillType[skills.Length];
        for (int i = 0; i < skillsCopy.Length; i++)
        {
            skillsCopy[i] = skills[i];
        }

        List<Youtuber_skill> youtuberSkills = new List<Youtuber_skill>();
        for (int j = 0; j < youtubers.Count; j++)
        {
            // Sets how many of the shuffled skills get the higher versatile range. It is
            // reshuffled for every youtuber.
            int highSkillsNumber = MathFuncs.RandomRange(VersatileInstrumentAmount, skills.Length);
            ShuffleSkills(skillsCopy);
            for (int i = 0; i < skills.Length; i++)
            {
                Youtuber_skill skill = new Youtuber_skill();
                skill.Id_youtuber = youtubers[j].Id;
                skill.Skill_type = (int)skillsCopy[i];
                int skillAmount;
                if (i < highSkillsNumber)
                {
                    // More high skills lower both bounds. For example, four high skills give a
                    // minimum of 40 - 20 = 20 and a maximum of 85 - 20 = 65.
                    int minValue = VersatileMinBase - (highSkillsNumber * VersatileMinPenalty);
                    int maxValue = VersatileMaxBase - (highSkillsNumber * VersatileMaxPenalty);
                    skillAmount = MathFuncs.RandomRange(minValue, maxValue);
                }
                else
                    skillAmount = MathFuncs.RandomRange(NonExpertMin, NonExpertMax);
                skill.Skill_cap = skillAmount;
                skill.Skill_amount = (long)(skillAmount * initialSkillAmount);

                youtuberSkills.Add(skill);
            }
        }
        insertMultipleSkills(youtuberSkills);
    }

    /// <summary>
    /// Each record is rebuilt with Id 0 and saved on its own.
    /// </summary>
    private static void insertMultipleSkills(List<Youtuber_skill> youtuberSkills)
    {
        foreach (Youtuber_skill sk in youtuberSkills)
        {
            Youtuber_skill skill = new Youtuber_skill();
            skill.Id = 0;
            skill.Id_youtuber = sk.Id_youtuber;
            skill.Skill_type = sk.Skill_type;
            skill.Skill_amount = sk.Skill_amount;
            skill.Skill_cap = sk.Skill_cap;
            skill.Save();
        }
    }

    /// <summary>
    /// A coroutine that does its work at once and then yields once.
    /// </summary>
    public static IEnumerator Update(float current_date, int day, int savegame, float delta_time)
    {
        SkillType[] aux_skills = musicSkills;
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            aux_skills = cocinaSkills;
        }

        
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina ||
            Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            int day_index = (int) current_date;
            // The skill of the day is the truncated date modulo the set size. For example, date 10
            // picks index 2, Basses, for Music and index 4, Ligazon, for Cocina.
            DAO.Youtuber_skill[] array_skills = getOtherYoutuberSkills((int)aux_skills[day_index%aux_skills.Length]);
            foreach (DAO.Youtuber_skill skill in array_skills)
            {
                // Records already at or above their cap are not saved. The others gain
                // skillPerDay, clamped to the cap.
                if (skill.Skill_amount < skill.Skill_cap)
                {
                    skill.Skill_amount += skillPerDay;
                    if (skill.Skill_amount > skill.Skill_cap)
                    {
                        skill.Skill_amount = skill.Skill_cap;
                    }
                    skill.Save();
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Returns null for a null or empty list. Because the comparison is strict, the earliest record
    /// wins a tie on Skill_amount.
    /// </summary>
    public static DAO.Youtuber_skill getBestSkill(List<DAO.Youtuber_skill> skills)
    {
        if (skills == null ||
            skills.Count == 0)
        {
            return null;
        }

        DAO.Youtuber_skill best_skill = skills[0];
        for (int i = 0; i < skills.Count; ++i)
        {
            if (best_skill.Skill_amount < skills[i].Skill_amount)
            {
                best_skill = skills[i];
            }
        }
        return best_skill;
    }

    public static float getSkillHouseCap()
    {
        if (Engine.Get() != null)
        {
            int house_index = Engine.Get().current_house;
            // Clamping keeps any house index inside the table. For example, current_house 9 reads
            // the last entry and a negative index reads the first.
            house_index = Mathf.Clamp(house_index, 0, house_cap_skill.Length - 1);
            return house_cap_skill[house_index];
        }

        return house_cap_skill[0];
    }

    /// <summary>
    /// Returns 0 when skill_data is null. The increment is never allowed to push the amount past
    /// the lower of the record's own cap and the house cap.
    /// </summary>
    public static float getCocinaSkillIncrement(
        DAO.Cocina_utensilio_skill utensilioSkill
        , DAO.Youtuber_skill skill_data
        , float adec)
    {
        if (skill_data != null)
        {
            float base_adec = 1f + adec;
            float base_skill = skill_data.Skill_amount;
            float skill_cap = getSkillHouseCap();

            // Si la base actual esta bloqueada, no investigamos, el minimo para
            // poder explorar es un 1
            if (skill_cap == 0)
            {
                skill_cap = Mathf.Max(1, base_skill);
            }

            float maximo = skill_data.Skill_cap;
            if (skill_cap < maximo)
            {
                maximo = skill_cap;
            }

            // The utensil amount scales 1 + adec before the square root. For example, adec 0.5 and
            // utensil amount 4 give 6, so Mathf.Sqrt(6 / 6) = 1.
            base_adec *= utensilioSkill.Skill_amount;

            // With skill 10 the factor is 0.9991, so with the square root at 1 this gives about
            // 2.0 before the talent and balance multipliers.
            float incSkill = getSkillIncrementFactor(base_skill) * 2 * Mathf.Sqrt(base_adec / 6);

			// Multiply increment by talent
			incSkill *= getCocinaTalentModifier((int)utensilioSkill.Id_skill);

            // skills_cooking_increment_mult is read as a percentage, so a value of 100 leaves the
            // increment unchanged.
            incSkill *= DAO.DAOExcel.Game_balance.skills_cooking_increment_mult.Value / 100f;

            // No dejar habilidades sobre el maximo
            if (incSkill + base_skill > maximo)
            {
                if (base_skill >= maximo)
                {
                    incSkill = 0;
                }
                else
                {
                    incSkill = maximo - base_skill;
                }
            }

            return incSkill;
        }
        return 0;
    }

    /// <summary>
    /// Skill ids 9, 10 and 11 add the Gourmet talent value, and 8, 12 and 13 add Meticuloso. The
    /// sum is read as a percentage, so a value of 15 returns 1.15. Any other id returns 1.
    /// </summary>
    private static float getCocinaTalentModifier(int idSkill)
    {
        float addedAmount = 0f;

        // Skills [9] : Hervir [10] : Asar [11] : Freir
        // Talent: Gourmet
        List<int> gourmetSkillIds = new List<int>();
        gourmetSkillIds.Add(9);
        gourmetSkillIds.Add(10);
        gourmetSkillIds.Add(11);

        // Skills [8] : Cortar, [13] : Gelificacion [12] : Ligazon
        // Talent: Meticuloso
        List<int> meticolosoSkillIds = new List<int>();
        meticolosoSkillIds.Add(8);
        meticolosoSkillIds.Add(13);
        meticolosoSkillIds.Add(12);

        if (gourmetSkillIds.Contains(idSkill))
        {
            addedAmount += Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.Gourmet);
        }
        if (meticolosoSkillIds.Contains(idSkill))
        {
            addedAmount += Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.Meticuloso);
        }

        Debug.Log("Talento Cocina Skill multiplier 1." + addedAmount);
        return 1f + (addedAmount / 100);
    }

    /// <summary>
    /// Returns 1 - 0.0000009 * skill^3 clamped to between 0.1 and 1. Skill 0 gives 1, skill 50
    /// gives 0.8875 and skill 100 gives 0.1. Any higher skill also gives 0.1.
    /// </summary>
    private static float getSkillIncrementFactor(float skill)
    {
        float factor = 100 - (0.00009f * Mathf.Pow(skill, 3));
        factor = Mathf.Clamp(factor, 10, 100) / 100;
        return factor;
    }

}
