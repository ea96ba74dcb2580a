using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;
using static DAO.DAOExcel;
#if UNITY_EDITOR
using UnityEditor;
#endif

public static class MissionDAO {

    public enum MType { ChannelT = 1, SocialT = 2, TaskT = 3 };

    public const string MIS_GO_SCHOOL = "mis_go_school";
    public const string MIS_WORK = "mis_work";
    public const string MIS_UPLOAD_VLOG = "mis_upload_vlog";
    public const string MIS_UPLOAD_TAGS = "mis_upload_tags";
    public const string MIS_UPLOAD_INTERVIEW = "mis_upload_interview";
    public const string MIS_GO_CINEMA = "mis_go_cinema";
    public const string MIS_GO_DISCO = "mis_go_disco";

    public const string MIS_SELFIE = "mis_selfie";
    public const string MIS_REPAIR_PC = "mis_repair_pc";

    public const string MIS_PUBLISH_POST = "mis_publish_post";
    public const string MIS_ACCEPT_ORDER = "mis_accept_order";
    public const string MIS_UPLOAD_GAMEPLAY = "mis_upload_gameplay";

    public const string MIS_1ST_IMPRESSION = "mis_1st_impression";
    public const string MIS_UPLOAD_UNBOXING = "mis_upload_unboxing";
    public const string MIS_UPLOAD_TUTORIAL = "mis_upload_tutorial";
    public const string MIS_UPLOAD_LIVE_GAMING_FRIENDS = "mis_upload_live_gaming_friends";
    public const string MIS_BUY_GAME = "mis_buy_game";

    public const string MIS_GO_PRESENTATION = "mis_go_presentation";
    public const string MIS_UPLOAD_COVER = "mis_upload_cover";
    public const string MIS_UPLOAD_ORIGINAL_SONG = "mis_upload_original_song";
    public const string MIS_UPLOAD_MUSIC_LESSON = "mis_upload_lesson";
    public const string MIS_UPLOAD_VIDEOCLIP = "mis_upload_videoclip";
    public const string MIS_UPLOAD_CONCERT_LIVE = "mis_upload_concert_live";
    public const string MIS_GO_CONCERT = "mis_go_concert";
    public const string MIS_BUY_SONG = "mis_buy_song";

    public const string MIS_UPLOAD_ADVICE = "mis_upload_advice";
    public const string MIS_UPLOAD_RECIPE = "mis_upload_recipe";
    public const string MIS_UPLOAD_KYARABEN = "mis_upload_kyaraben";
    public const string MIS_UPLOAD_SPEED_COOK = "mis_upload_speed_cook";
    public const string MIS_UPLOAD_TASTING_MENU = "mis_upload_tasting_menu";
    public const string MIS_UPLOAD_CULINARY_TECHNIQUE = "mis_upload_culinary_technique";
    public const string MIS_GO_RESTAURANT = "mis_go_restaurant";

    #region [ Mission data getters ]

    private static Mission_datas _missionDatas;
    public static Mission_datas AllMissionDatas {
        get {
            if (_missionDatas == null) {
                _missionDatas = new Mission_datas();
                _missionDatas.GetAll();
            }
            return _missionDatas;
        }
    }

    private static List<Mission_data> HouseMisionDatas(int house) {
        return AllMissionDatas.FindAll(md => (md.House_req <= house) && (md.Type == -1 || md.Type == (int)Engine.GetChannelType()));
    }

    public static Mission_datas GetAll() {
        Mission_datas temp = new Mission_datas();
        temp.GetAll();
        return temp;
    }

    public static void Reset() {
        _missionDatas = null;
        activeMissions = null;
        activeMissionsDatas = null;
        availableMissions = null;
    }

    #endregion

    // ------------------------------------------------------------------------------
    #region [ Mission creator ]

    public static Mission CreateMissionFromData(Mission_data mdata) {

        if (mdata == null) return null;

        Mission mission = new Mission();
        mission.Claimed = 0;
        mission.Completed = 0;
        mission.Id_savegame = Engine.GetSavegame();
        mission.Id_mission = mdata.Id;
        mission.Progress = 0;
        mission.Progress_extra = 0;

        int milstone = 0;
        switch ((int)Engine.Get().savegameData.House)
        {
            case (int)House.CAFETERIA:
                milstone = UnityEngine.Random.Range((int)mdata.Value_min, (int)mdata.Value_house_0); break;
            case (int)House.IBAI:
                milstone = UnityEngine.Random.Range((int)mdata.Value_min, (int)mdata.Value_house_0); break;
            case (int)House.ALOHA:
                milstone = UnityEngine.Random.Range((int)mdata.Value_min, (int)mdata.Value_house_2); break;
            case (int)House.SOHO:
                milstone = UnityEngine.Random.Range((int)mdata.Value_min, (int)mdata.Value_house_2); break;
            case (int)House.MANSION:
                milstone = UnityEngine.Random.Range((int)mdata.Value_min, (int)mdata.Value_house_4); break;
            case (int)House.ATICO:
                milstone = UnityEngine.Random.Range((int)mdata.Value_min, (int)mdata.Value_house_4); break;
            default:
                milstone = UnityEngine.Random.Range((int)mdata.Value_min, (int)mdata.Value_house_4); break;
        }

        mission.Milestone = milstone;
        mission.Save();

        return mission;
    }

    #endregion

    public static Mission_data GetFirstMissionByType(MType type)
    {
        foreach (Mission_data missionD in HouseMisionDatas(Engine.Get().current_house))
        {
            DAO.Missions missions = new DAO.Missions();
            missions.FillData(o => o.Id_mission == missionD.Id && o.Id_savegame == Engine.GetSavegame());

            if (missions.Count > 0 && missions[0].Claimed == 1) { continue; }
            return missionD;
        }

        return null;
    }

    public static List<int> GetIdMissionFromObjectiveString(string objective)
    {
        List<int> ret = new List<int>();
        Mission_datas miss = new Mission_datas();
        miss.GetAll();
        miss.FillData(o => o.Objective == objective);
        if (miss.Count > 0)
        {
            DAO.Missions activeMissions = MissionDAO.GetActiveMissions();
            foreach (Mission m in activeMissions)
            {
                if (miss[0].Id == m.Id_mission)
                {
                    ret.Add((int)m.Id);
                }
            }
        }
        return ret;
    }

    [System.Obsolete]
    public static Mission GetActiveMissionByType(MType type) {

        Mission_data m_data = new Mission_data();
        DAO.Missions activeMissions = GetActiveMissions();

        foreach (Mission mission in activeMissions) {

            m_data = DAOExcel.Mission_data.getByid(mission.Id_mission);
            if ((int)m_data.Type == (int)type) {
                return mission;
            }

        }

        return null;

    }


    public static Mission_data GetMissionData(long idData) {
        return AllMissionDatas.Find(md => md.Id == idData);
    }

    public static Mission GetMission(long idMission) {
        DAO.Missions activeMissions = GetActiveMissions();
        return activeMissions.Find(m => m.Id == idMission);
    }

    public static Mission GetCompleteMission(long idMission) {
        DAO.Missions allMissions = GetCompleteMissions();
        return allMissions.Find(m => m.Id == idMission);
    }

    public static DAO.Missions completeMissions;
    
    public static DAO.Missions GetCompleteMissions() {

        Mission_datas dmissions = new Mission_datas();
        dmissions.FillData(o => o.House_req <= Engine.Get().current_house);

        List<long> ids = new List<long>();
        foreach (Mission_data mdata in dmissions) {
            ids.Add(mdata.Id);
        }


        if (completeMissions == null) completeMissions = new DAO.Missions();

        completeMissions.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Completed == 1 && o.Claimed == 1 && ids.Contains(o.Id_mission));

        Mission mis = completeMissions.Find(m => m.Id_mission == 27);
        if(mis != null)
        {
            mis.Delete();
            completeMissions.Remove(mis);
        }

        return completeMissions;
    }

    public static DAO.Missions activeMissions;
    public static DAO.Missions GetActiveMissions() {


        Mission_datas dmissions = new Mission_datas();
        dmissions.FillData(o => o.House_req <= Engine.Get().current_house);

        List<long> ids = new List<long>();
        foreach (Mission_data mdata in dmissions) {
            ids.Add(mdata.Id);
        }

        if (activeMissions == null) activeMissions = new DAO.Missions();
        activeMissions.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Completed == 0 && o.Claimed == 0 && ids.Contains(o.Id_mission));

        Mission mis = activeMissions.Find(m => m.Id_mission == 27);
        if(mis != null)
        {
            mis.Delete();
            activeMissions.Remove(mis);
        }
        
        return activeMissions;

    }

    public static Mission GetActiveMission(out Mission secondary) {

        DAO.Missions active = GetActiveMissions();

        if (active != null && active.Count > 0) {

            Mission_data m_data = GetMissionData(active[0].Id_mission);

            if (m_data.Objective == MIS_GO_SCHOOL && Engine.Get() != null && Engine.Get().current_house != (int)House.CAFETERIA) {
                active[0].Completed = 1;
                active[0].Claimed = 1;
                active[0].Save();
                SendMissionCompletedNotification(active[0]);
                secondary = null;
                return null;
            }else if (m_data.Objective == MIS_GO_SCHOOL && Engine.Get() != null
                && Engine.Get().current_house != (int)House.CAFETERIA && active.Count >= 2) {

                active[1].Completed = 1;
                active[1].Claimed = 1;
                active[1].Save();
                SendMissionCompletedNotification(active[1]);
                secondary = null;
                return null;
            }


            if(active.Count > 1) {
                secondary = active[1];
            } else {
                secondary = null;
            }

            return active[0];
        }

        secondary = null;
        return null;
    }

    public static bool ClaimMission(int idMission) {
        DAO.Missions missions = new DAO.Missions();
        missions.FillData(o => o.Id == idMission);
        if (missions.Count == 0) {
            return false;
        }
        return ClaimMission(missions[0]);
    }

    public static bool ClaimMission(Mission mission) {
        if (mission == null || mission.Claimed == 1) {
            return false;
        }

        Mission_data mdata = DAOExcel.Mission_data.getByid(mission.Id_mission);
        int milestone = (int)mission.Milestone;
        if (milestone == 0) {
            milestone = (int)mdata.Value_min;
        }
        if (mission.Progress >= milestone) {
            mission.Claimed = 1;
            mission.Save();
            UISpawner.StartExpFX(Game.instance.player[0].gameObject.GetComponentInChildren<BipedBones>().transform.position + Vector3.up * 0.6f,
                delegate () {
                    long xp = milestone * mdata.Reward_mult_xp;
                    Engine.Get().youtuber.AddMainExp(xp);
                    Engine.Get().youtuber.AddPersonalityPoint(milestone * (int)mdata.Reward_mult_personality);
                }, YoutubersEnums.FXType.xp, null, false, string.Empty);

            return true;
        } else {
            mission.Delete();
            return false;
        }

    }

    #region [ Get mission datas ]

    public static Mission_datas activeMissionsDatas;
    public static Mission_datas GetActiveMissionDatas() {
        if (activeMissionsDatas == null) {
            activeMissionsDatas = new Mission_datas();
        }
        DAO.Missions activeMissions = GetActiveMissions();

        activeMissionsDatas.Clear();
        activeMissionsDatas = new Mission_datas();
        if (activeMissions != null) {
            foreach (Mission mission in activeMissions) {
                Mission_data mdata = DAOExcel.Mission_data.getByid(mission.Id_mission);
                activeMissionsDatas.Add(mdata);
            }
        }
        if (activeMissionsDatas.Count > 0) {
            return activeMissionsDatas;
        } else {
            return null;
        }
    }


    public static Mission_datas completeMissionsDatas;
    public static Mission_datas GetCompleteMissionDatas() {
        if (completeMissionsDatas == null) {
            completeMissionsDatas = new Mission_datas();
        }
        DAO.Missions completeMissions = GetCompleteMissions();

        completeMissionsDatas.Clear();
        completeMissionsDatas = new Mission_datas();
        if (completeMissions != null) {
            foreach (Mission mission in completeMissions) {
                Mission_data mdata = DAOExcel.Mission_data.getByid(mission.Id_mission);
                completeMissionsDatas.Add(mdata);
            }
        }
        if (completeMissionsDatas.Count > 0) {
            return completeMissionsDatas;
        } else {
            return null;
        }

    }

    #endregion

    #region [ Set Progress ]

    public static void SetProgressByObjective(string objective, int progress)
    {
        List<int> ids = GetIdMissionFromObjectiveString(objective);
        if(ids.Count < 1)
        {
            return;
        }
        for(int i = 0; i < ids.Count; i++)
        {
            SetProgress(ids[i], progress);
        }
    }

    public static void SetProgress(int idMission, int progress) {

        Mission mission = Mission.getByid(idMission);
        Mission_data m_data = DAOExcel.Mission_data.getByid(mission.Id_mission);

        mission.Progress += progress;

        int milestone = (int)mission.Milestone;
        if (milestone == 0) milestone = (int)m_data.Value_min;
        if (mission.Progress >= milestone) {
            mission.Completed = 1;
           if(Game.instance != null)
            {
                UISpawner.ShowMissionComplete(LocaleManager.getLiteral(m_data.Objective + "_title"), null, true,
                    new UISpawner.OnAnimationMisisonEnd(() =>
                    {
                        ClaimMission(mission);
                    }), ("_mission_completed"));

                EventMessagingManager.TriggerEvent(new EventMissionComplete(mission.Id_mission));
            }
        }

        mission.Save();

        SendMissionCompletedNotification(mission);

    }

    public static void SetExtraProgress(int idMission, int progress) {
        Mission mission = Mission.getByid(idMission);
        Mission_data m_data = DAOExcel.Mission_data.getByid(mission.Id_mission);

        if (m_data.Incremental == 1) {
            mission.Progress_extra += progress;
            mission.Save();
        }else {
            mission.Progress_extra = progress;
            mission.Save();
        }
        
    }

    #endregion

    public static void SendMissionCompletedNotification(Mission mission) {
    }

    public static void SetClaimed(int id) {
        Mission m = Mission.getByid(id);
        m.Claimed = 1;
        m.Save();
    }

    public static bool CheckIfCompleted(int id) {
        Mission mission = Mission.getByid(id);
        Mission_data m_data = DAOExcel.Mission_data.getByid(mission.Id_mission);

        int milestone = (int)mission.Milestone;
        if (milestone == 0) milestone = (int)m_data.Value_min;

        if(mission.Progress >= milestone)
        {
            return true;
        }
        return false;
    }

    public static Dictionary<MissionDAO.MType, Mission_datas> availableMissions;
    public static Mission_data GetNextMissionByType(MissionDAO.MType type) {

        if (!availableMissions.ContainsKey(type) || availableMissions.Count == 0) { return null; }

        foreach (Mission_data mdata in availableMissions[type]) {
            DAO.Missions m = new DAO.Missions();
            m.FillData(
                mis =>
                    (mis.Id_savegame == Engine.GetSavegame() && mis.Id_mission == mdata.Id)
            );
            if (((m.Count > 0) && (m[0].Completed != 1)) || m.Count == 0) {
                return mdata;
            }
        }

        return null;
    }


    public static Mission_data GetRandomMission(Mission _last = null)
    {
        Mission_data ret = null;
        List<Mission_data> validMissions = new List<Mission_data>();
        

        List<Mission_data> miscelaneaMissions = (HouseMisionDatas(Engine.Get().current_house)).FindAll(md => (md.Type == -1));

        for (int i = 0; i < miscelaneaMissions.Count; i++)
        {
            if(miscelaneaMissions[i].Objective == MIS_UPLOAD_VLOG)
            {
                if (Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.Vlog))
                {
                    validMissions.Add(miscelaneaMissions[i]);
                }
            }else if(miscelaneaMissions[i].Objective == MIS_UPLOAD_INTERVIEW)
            {
                if (Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.VideoInterview))
                {
                    validMissions.Add(miscelaneaMissions[i]);
                }
            }else if(miscelaneaMissions[i].Objective == MIS_GO_DISCO)
            {
                if (Engine.Get().narrativa.CanAccessFerias())
                {
                    validMissions.Add(miscelaneaMissions[i]);
                }
            }else if (miscelaneaMissions[i].Objective == MIS_GO_CINEMA)
            {
                if (Engine.Get().narrativa.CanAccessFerias())
                {
                    validMissions.Add(miscelaneaMissions[i]);
                }
            }else if(miscelaneaMissions[i].Objective == MIS_WORK)
            {
                if (Engine.Get().narrativa.CanAccessTrabajo())
                {
                    validMissions.Add(miscelaneaMissions[i]);
                }
            }else if(miscelaneaMissions[i].Objective == MIS_GO_SCHOOL)
            {
                if (Engine.Get().current_house == (int)House.CAFETERIA)
                {
                    validMissions.Add(miscelaneaMissions[i]);
                }
            }
        }

        List<Mission_data> channelMissions = (HouseMisionDatas(Engine.Get().current_house)).FindAll(md => (md.Type == (int)Engine.GetChannelType()));

        for (int i = 0; i < channelMissions.Count; i++)
        {
            if (channelMissions[i].Objective == MIS_1ST_IMPRESSION)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.PrimerasImpresiones))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if (channelMissions[i].Objective == MIS_UPLOAD_UNBOXING)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Unboxing))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if (channelMissions[i].Objective == MIS_UPLOAD_TUTORIAL)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Tutorial))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if (channelMissions[i].Objective == MIS_UPLOAD_LIVE_GAMING_FRIENDS)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.LiveGamingFriend))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if(channelMissions[i].Objective == MIS_UPLOAD_GAMEPLAY)
            {
                validMissions.Add(channelMissions[i]);
            }else if(channelMissions[i].Objective == MIS_BUY_GAME)
            {
                validMissions.Add(channelMissions[i]);
            }else if(channelMissions[i].Objective == MIS_UPLOAD_COVER)
            {
                validMissions.Add(channelMissions[i]);
            }else if(channelMissions[i].Objective == MIS_UPLOAD_ORIGINAL_SONG)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.OriginalSong))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if(channelMissions[i].Objective == MIS_UPLOAD_MUSIC_LESSON)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.MusicLesson))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if (channelMissions[i].Objective == MIS_UPLOAD_VIDEOCLIP)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.VideoClip))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if (channelMissions[i].Objective == MIS_UPLOAD_CONCERT_LIVE)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.ConcertLive))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if(channelMissions[i].Objective == MIS_GO_CONCERT)
            {
                if (Engine.Get().narrativa.IsPasoCompleted(11))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if(channelMissions[i].Objective == MIS_BUY_SONG)
            {
                validMissions.Add(channelMissions[i]);
            }else if(channelMissions[i].Objective == MIS_UPLOAD_ADVICE)
            {
                validMissions.Add(channelMissions[i]);
            }else if(channelMissions[i].Objective == MIS_UPLOAD_RECIPE)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Receta))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if(channelMissions[i].Objective == MIS_UPLOAD_KYARABEN)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Kyaraben))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if(channelMissions[i].Objective == MIS_UPLOAD_SPEED_COOK)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.SpeedCook))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if (channelMissions[i].Objective == MIS_UPLOAD_TASTING_MENU)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Menu))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if (channelMissions[i].Objective == MIS_UPLOAD_CULINARY_TECHNIQUE)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.RepasandoTecnicas))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }else if(channelMissions[i].Objective == MIS_GO_RESTAURANT)
            {
                if (Engine.Get().narrativa.IsPasoCompleted(11))
                {
                    validMissions.Add(channelMissions[i]);
                }
            }
        }

        if(_last != null)
        {
            Mission_data last_data = (HouseMisionDatas(Engine.Get().current_house)).Find(md => md.Id == _last.Id_mission);
            if(last_data != null)
            {
                for (int i = 0; i < validMissions.Count;)
                {
                    if (validMissions[i].Objective == last_data.Objective)
                    {
                        validMissions.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        if(validMissions.Count > 0)
        {
            ret = validMissions[UnityEngine.Random.Range(0, validMissions.Count)];
            return ret;
        }

        if(Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && _last == null)
        {
            return channelMissions.Find(mission => mission.Objective == MIS_UPLOAD_ADVICE);
        }

        return null;
    }
}
