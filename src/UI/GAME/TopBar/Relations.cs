/// <summary>
/// The relation of a friend as its icon shows it: the same values as FriendData.EFriendRelation
/// (GoodFriends is the collaborator, whose icon is his mood).
/// </summary>
public enum Relations
{
    Unknown = 0,
    Someone = 1,
    Friends = 2,
    MoreThanFriends = 3,
    GoodFriends = 4,
    Dating = 5,
    Engaged = 6,
    Hater = 7,
    Married = 8
}
