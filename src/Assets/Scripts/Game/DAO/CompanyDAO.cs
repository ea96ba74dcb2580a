/*
 * Tracks the company catalogue, which is cached and sorted by id, and the save's per-company
 * Company rows held in UnlockedCompanies. Init reloads both and creates a zeroed row for any
 * catalogue company that lacks one; the lookups here search those rows. Player actions change a
 * company's affinity, clamped to 0–149, and can also change its rival's. The level is the highest
 * threshold in affinity_levels that the affinity reaches. The present cycle runs from
 * CollectCompanyPresent, which sets the flag and stores the day, to Update, which clears the flag
 * once Delivery_delay days have passed. Each company's representative youtuber is created lazily
 * on first request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DAO;

// The companies (Company_data) and the player's affinity with each (a Company row per company).
public class CompanyDAO
{
    // Company_data.Company_type
    public enum CompanyType
    {
        /// <summary>
        /// GetCompanyTypeImage loads a sprite named after the lowercased member name, so
        /// Discografica loads "company_type_discografica". Renaming a member changes which sprite
        /// is loaded.
        /// </summary>
        Desarrolladora = 0,
        Distribuidora = 1,
        Consolas = 2,
        Tecnologia = 3,
        Discografica = 4,
        Instrumentos = 5,
        Promotora = 6,
        Restaurante = 7,
        Editorial = 8,
        Alimentacion = 9
    }

    // what the player does that a company likes or dislikes; the number is its literal in companyActionLiterals
    public enum CompanyAction
    {
        /// <summary>
        /// These values index both action_affinity and companyActionLiterals, so both arrays must
        /// keep this order and length.
        /// </summary>
        None = 0,
        RecordVideo = 1,
        AssistToEvent = 2,
        InterviewNPC = 3,
        CollectPresent = 4,
        RefuseEvent = 5,
        MissEvent = 6,
        RecordVideoCompetency = 7,
        RefuseEventCompetency = 8
    }

    // the company level that the affinity gives
    public enum Estados
    {
        /// <summary>
        /// getCompanyLevel returns 0 to 4, the same range as these values.
        /// </summary>
        Desconocido = 0,
        Conocido = 1,
        Colaborador = 2,
        Contrato = 3,
        Socio = 4
    }

    /// <summary>
    /// This equals the last threshold, so the top level is reached only at the maximum affinity.
    /// </summary>
    private const long max_affinity = 149;
    /// <summary>
    /// For example, an affinity of 70 reaches 0, 25 and 60, which gives level 2.
    /// </summary>
    private static long[] affinity_levels = { 0, 25, 60, 100, 149 };
    /// <summary>
    /// Indexed by CompanyAction value. For example, RecordVideo adds 5 and RefuseEvent subtracts
    /// 10. The last two entries apply to the rival.
    /// </summary>
    private static long[] action_affinity = { 0, 5, 10, 10, 5, -10, -5, -5, 5 };

    public static string[] companyActionLiterals = {
        "_company_action_none",
        "_company_action_record_video",
        "_company_action_assist_event",
        "_company_action_interview_npc",
        "_company_action_collect_present",
        "_company_action_refuse_event",
        "_company_action_miss_event",
        "_company_action_record_video_competency",
        "_company_action_refuse_event_competency"
    };

    /// <summary>
    /// The Player_data key is this prefix plus the company id, and its value is the day the present
    /// was collected.
    /// </summary>
    private const string present_key = "company_present_";

    private static Company_datas _companies = null;
    public static Company_datas Companies
    {
        get
        {
            // Rebuilt on first access after Init sets the cache to null.
            if (_companies == null)
            {
                _companies = new Company_datas();
                _companies.FillData(null, (a, b) => a.Id.CompareTo(b.Id));
            }
            return _companies;
        }
    }

    // one row per company, unlocked or not
    public static List<Company> UnlockedCompanies = new List<Company>();

    public static void Init()
    {
        // Dropping the cache makes the next Companies access reload the catalogue.
        _companies = null;
        Rows<Company> rows = new Rows<Company>();
        rows.FillData(null, (a, b) => a.Id_company.CompareTo(b.Id_company));
        UnlockedCompanies = new List<Company>(rows);

        foreach (Company_data data in Companies)
        {
            // Companies that already have a row keep it. A new row starts locked, with no NPC, no
            // affinity and no present collected.
            if (UnlockedCompanies.Find(c => c.Id_company == data.Id) != null)
                continue;

            Company company = new Company();
            company.Id_company = data.Id;
            company.Id_npc = 0;
            company.Unlocked = 0;
            company.Affinity = 0;
            company.Present_collected = 0;
            company.Save();
            UnlockedCompanies.Add(company);
        }
    }

    public static Company_data GetCompanyById(long id)
    {
        return Companies.Find(c => c.Id == id);
    }

    public static Company_datas GetCompaniesByIds(List<long> ids)
    {
        Company_datas result = new Company_datas();
        // Results come in catalogue id order, not in the order of ids, and unknown ids are
        // skipped.
        result.AddRange(Companies.FindAll(c => ids.Contains(c.Id)));
        return result;
    }

    public static Company getUnlockedCompanyById(int id_company)
    {
        // Returns the row whether or not the company is unlocked, and null if it has none.
        return UnlockedCompanies.Find(c => c.Id_company == id_company);
    }

    public static bool isCompanyUnlocked()
    {
        // True as soon as at least one company is unlocked.
        return UnlockedCompanies.Find(c => c.Unlocked == 1) != null;
    }

    public static void UnlockCompany(int id_company)
    {
        Company company = getUnlockedCompanyById(id_company);
        // With no row, or a company already unlocked, nothing is saved.
        if (company == null || company.Unlocked == 1)
            return;

        company.Unlocked = 1;
        company.Save();
    }

    public static int getCompanyLevel(int id_company)
    {
        Company company = getUnlockedCompanyById(id_company);
        // A locked company reports level 0, the same as Desconocido.
        if (company == null || company.Unlocked == 0)
            return 0;

        int level = 0;
        // The thresholds ascend, so the last one reached gives the level.
        for (int i = 0; i < affinity_levels.Length; i++)
        {
            if (company.Affinity >= affinity_levels[i])
                level = i;
        }
        return level;
    }

    // the companies of the same kind compete with it: [0] is the rival's id, 0 if it has none
    public static int[] getCompanyCompetency(int id_company)
    {
        Company_data data = GetCompanyById(id_company);
        int[] competency = new int[] { 0 };
        if (data == null)
            return competency;

        // The rival is the lowest-id other company of the same type. With three of a type, only
        // one of them counts as rival.
        Company_data rival = Companies.Find(c => c.Id != data.Id && c.Company_type == data.Company_type);
        if (rival != null)
        {
            competency[0] = (int)rival.Id;
        }
        return competency;
    }

    // the company's affinity changes with what the player did; false if the player does not know it yet
    public static bool SetCompanyAction(CompanyAction action, int id_company)
    {
        Company company = getUnlockedCompanyById(id_company);
        // For a locked company, the method returns false and neither affinity changes.
        if (company == null || company.Unlocked == 0)
            return false;

        // For example, RecordVideo at affinity 147 gives 152, which is clamped to 149.
        ChangeAffinity(company, action_affinity[(int)action]);

        int rival = getCompanyCompetency(id_company)[0];
        if (rival != 0)
        {
            Company rivalCompany = getUnlockedCompanyById(rival);
            if (rivalCompany != null && rivalCompany.Unlocked == 1)
            {
                // Only RecordVideo and RefuseEvent reach the rival, which loses 5 or gains 5, and
                // only if the rival is unlocked.
                if (action == CompanyAction.RecordVideo)
                    ChangeAffinity(rivalCompany, action_affinity[(int)CompanyAction.RecordVideoCompetency]);
                else if (action == CompanyAction.RefuseEvent)
                    ChangeAffinity(rivalCompany, action_affinity[(int)CompanyAction.RefuseEventCompetency]);
            }
        }
        return true;
    }

    private static void ChangeAffinity(Company company, long delta)
    {
        // Keeps affinity between 0 and max_affinity and saves the row on every change.
        company.Affinity = (long)Mathf.Clamp(company.Affinity + delta, 0, max_affinity);
        company.Save();
    }

    // the company's representative, a professional youtuber of its own
    public static void createCompanyNPC(int id_company)
    {
        Company company = getUnlockedCompanyById(id_company);
        // If the company has no row or already has a representative, nothing is created.
        if (company == null || company.Id_npc != 0)
            return;

        Youtuber npc = new Youtuber();
        npc.Id_savegame = Engine.GetSavegame();
        // Unity's integer Random.Range excludes its maximum, so Sex is 0 or 1 and Voice_type
        // ranges from 1 to 3.
        npc.Sex = Random.Range(0, 2);
        npc.Name = YoutuberController.GetRandomName((AvatarData.ESex)(int)npc.Sex);
        npc.Player_controlled = -1;
        npc.Is_professional = 2;
        npc.Perk = 0;
        npc.Main_level = 1;
        npc.Scripting = 1;
        npc.Acting = 1;
        npc.Editing = 1;
        npc.Effects = 1;
        npc.Sound = 1;
        npc.Voice_type = Random.Range(1, 4);
        // The youtuber is saved before its pieces are created and before npc.Id is copied into the
        // company.
        YoutuberDAO.SaveYoutuber(npc);
        AvataDataDAO.InsertMultipleAvatarPieces(AvataDataDAO.CreateRandom(npc));

        company.Id_npc = npc.Id;
        company.Save();
    }

    public static YoutuberController GetYoutuberControlerCompany(long id_company)
    {
        Company company = getUnlockedCompanyById((int)id_company);
        if (company == null)
            return null;
        if (company.Id_npc == 0)
        {
            // Creating the representative here means the lookup below reads the Id_npc that was
            // just stored.
            createCompanyNPC((int)id_company);
        }
        return YoutuberDAO.GetYoutuberController(company.Id_npc);
    }

    public static Company_data GetCompanyByRepresentant(long id_youtuber)
    {
        // The Id_npc != 0 check stops an id of 0 from matching companies that have no
        // representative.
        Company company = UnlockedCompanies.Find(c => c.Id_npc == id_youtuber && c.Id_npc != 0);
        return company != null ? GetCompanyById(company.Id_company) : null;
    }

    public static string GetCompanyName(Company_data company)
    {
        return company != null ? LocaleManager.getLiteral(company.Name) : string.Empty;
    }

    public static Sprite GetCompanyImage(Company_data company)
    {
        if (company == null)
            return null;
        return Resources.Load<Sprite>("Companies/company_" + company.Id);
    }

    public static Sprite GetCompanyTypeImage(Company_data company)
    {
        if (company == null)
            return null;
        return Resources.Load<Sprite>("Companies/company_type_" + ((CompanyType)(int)company.Company_type).ToString().ToLower());
    }

    // a record label
    public static Company_data GetRandomRecord()
    {
        List<Company_data> records = Companies.FindAll(c => c.Company_type == (long)CompanyType.Discografica);
        // When the catalogue has no record label, any company may be picked. An empty catalogue
        // returns null.
        if (records.Count == 0)
            records = Companies;
        if (records.Count == 0)
            return null;
        return records[Random.Range(0, records.Count)];
    }

    // the company sends its present; another one comes after its delivery delay
    public static void CollectCompanyPresent(int id_company)
    {
        Company company = getUnlockedCompanyById(id_company);
        if (company == null)
            return;

        company.Present_collected = 1;
        company.Save();

        // The current day is stored truncated to an integer and is read back by Update.
        PlayerDataDAO.Set(present_key + id_company, ((int)Engine.Get().current_day).ToString());
    }

    /// <summary>
    /// The whole loop runs before the single yield. For example, a present collected on day 10 with
    /// a delay of 3 clears on day 13.
    /// </summary>
    public static IEnumerator Update(float current_day, int day, long id_savegame, float factor)
    {
        foreach (Company company in UnlockedCompanies)
        {
            if (company.Present_collected == 0)
                continue;

            Company_data data = GetCompanyById(company.Id_company);
            string key = present_key + company.Id_company;
            Rows<Player_data> rows = new Rows<Player_data>();
            // A missing or unparsable stored day leaves collected_day at 0.
            rows.FillData(o => o.Id_savegame == id_savegame && o.Key_field == key, null, 1);
            int collected_day = 0;
            if (rows.Count > 0)
            {
                int.TryParse(rows[0].Value_field, out collected_day);
            }
            // If the company's catalogue entry is missing, its flag stays set.
            if (data != null && day - collected_day >= data.Delivery_delay)
            {
                company.Present_collected = 0;
                company.Save();
            }
        }
        yield return null;
    }
}
