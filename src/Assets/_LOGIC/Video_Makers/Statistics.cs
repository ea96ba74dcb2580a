// The player's lifetime statistics (videos made ...), which the platforms keep for the achievements: kept here in
// the PlayerPrefs, over every saved game.
public static class Statistics
{
    const string key_prefix = "stat_";

    public static void UpdateStats(string stat, int increment)
    {
        int value = PlayerPrefsCustom.GetInt(key_prefix + stat, 0);
        PlayerPrefsCustom.SetInt(key_prefix + stat, value + increment);
        PlayerPrefsCustom.Save();
    }
}
