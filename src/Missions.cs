/*
 * Keeps the player's primary and secondary missions in memory and keeps them in step with the
 * stored missions through MissionDAO. PreloadMissions fills both slots and creates missions from
 * random data when none are stored. ReloadMissions rereads the slots; on a weekly refresh it
 * passes each active mission to ClaimMission, which deletes those below their milestone, then
 * draws new ones. Progress reported by objective goes to the first matching slot, and then both
 * slots are reloaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class Missions {

    public Mission activeMission;
    public Mission secondaryMission;

    public Missions() {
        
    }

    public void PreloadMissions() {

        // GetActiveMission fills secondaryMission through its out parameter, and returns null
        // after closing a school mission outside the cafeteria.
        activeMission = MissionDAO.GetActiveMission(out secondaryMission);
        if (activeMission == null) {
            Mission_data activeData = MissionDAO.GetRandomMission();
            activeMission = MissionDAO.CreateMissionFromData(activeData);
        }

        if (secondaryMission == null) {
            // Passing the active mission makes the random pick drop data with the same objective,
            // so the two slots differ.
            Mission_data secondaryData = MissionDAO.GetRandomMission(activeMission);
            secondaryMission = MissionDAO.CreateMissionFromData(secondaryData);
        }
    }
    
    public void ReloadMissions(bool weekRefresh = false) {

        activeMission = MissionDAO.GetActiveMission(out secondaryMission);

        if (weekRefresh) {

            DAO.Missions missions = MissionDAO.GetActiveMissions();

            for (int i = 0; i < missions.Count; i++)
            {
                ClaimMission(missions[i]);
            }

            // Both slots are cleared so the blocks below draw fresh missions; without weekRefresh
            // those blocks never run and a slot may stay null.
            activeMission = null;
            secondaryMission = null;
        }

        if (activeMission == null && weekRefresh) {
            Mission_data activeData = MissionDAO.GetRandomMission();
            activeMission = MissionDAO.CreateMissionFromData(activeData);   
        }

        if (secondaryMission == null && weekRefresh) {

            Mission_data secondaryData;

            if (activeMission != null)
            {
                secondaryData = MissionDAO.GetRandomMission(activeMission);
            }
            else
            {
                secondaryData = MissionDAO.GetRandomMission();
            }

            secondaryMission = MissionDAO.CreateMissionFromData(secondaryData);
        }

        if(activeMission != null || secondaryMission != null)
        {
            EventMessagingManager.TriggerEvent(new EventMissionRefresh(weekRefresh));
        }
    }


    public void SetProgressByObjective(string objective, int progress)
    {
        List<int> ids = MissionDAO.GetIdMissionFromObjectiveString(objective);
        if(ids.Count <= 0)
        {
            return;
        }

        // Only one slot receives the progress, and the primary slot is checked first.
        if(activeMission != null)
        {
            if(ids.Contains((int)activeMission.Id))
            {
                SetProgress(progress, activeMission);
                return;
            }
        }

        if(secondaryMission != null)
        {
            if (ids.Contains((int)secondaryMission.Id))
            {
                SetProgress(progress, secondaryMission);
                return;
            }
        }
    }

    public bool ClaimMission(Mission Mission) {
        bool ret = MissionDAO.ClaimMission(Mission);
        return ret;
    }

    public void SetProgress(int progress, Mission mission) {
        MissionDAO.SetProgress((int)mission.Id, progress);
 

        // GetActiveMissions only returns missions not yet completed, so the reload drops a mission
        // this progress completed.
        ReloadMissions(false);
    }

    public void CheckHouseChange()
    {
        DAO.Missions missions = MissionDAO.GetActiveMissions();
        Mission_data schoolMissionData = DAO.DAOExcel.Mission_data.getByObjective(MissionDAO.MIS_GO_SCHOOL);
        // A stored active mission built from the school objective is claimed, for example after
        // the player changes house.
        Mission mission = missions.Find(m => m.Id_mission == schoolMissionData.Id);

        if(mission != null)
        {
            ClaimMission(mission);
            EventMessagingManager.TriggerEvent(new EventMissionComplete(mission.Id_mission));
        }
    }

}
