// Kinds of event as the Event_data rows give them in Type; TrophiesGala is the Id of the subscriber trophies
// gala in Event_data.
public enum EVENT_TYPE
{
    VideogamesParty = 5,
    SmallConcert = 11,
    MediumConcert = 12,
    BigConcert = 13,
    TrophiesGala = 40
}
