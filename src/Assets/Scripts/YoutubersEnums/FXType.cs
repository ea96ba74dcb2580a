namespace YoutubersEnums
{
    // The kind of particle the UI shows flying to a counter (UIExpParticlesFX picks its sprite by it).
    public enum FXType
    {
        xp,
        money,
        views,
        subs,
        content,
        publish,
        exposure,
        carisma,
        blue,
        green,
        orange,
        violet,
        brown
    }
}
