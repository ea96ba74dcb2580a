namespace YoutubersEnums
{
    // The channel kind as the agenda names it: Three_d is the gaming channel (the one told of new consoles).
    public enum ChannelType
    {
        Three_d = 0
    }
}
