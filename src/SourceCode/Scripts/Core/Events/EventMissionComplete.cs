/// <summary>
/// Built from either a numeric mission id or a string objective id, and the other field stays 0 or
/// null.
/// </summary>
public class EventMissionComplete : EventMessagingManager.GameEvent
{
    public long id_mission;
    public string lifeObjectiveId;

    public EventMissionComplete(long _id_mission)
    {
        this.id_mission = _id_mission;
    }

    public EventMissionComplete(string _life_obj_id)
    {
        lifeObjectiveId = _life_obj_id;
    }
}
