using UnityEngine;

// The light of the house through the game day: bright by day, dim at night. isNight tells the rest of the game
// whether the game clock is at night.
public class DayToNight : MonoBehaviour
{
    public const int NightStartHour = 22;
    public const int NightEndHour = 7;

    public float dayIntensity = 1f;
    public float nightIntensity = 0.35f;

    public static bool isNight()
    {
        Engine engine = Engine.Get();
        if (engine == null)
        {
            return false;
        }
        int hour = LocaleManager.getDateTime(engine.current_day).Hour;
        return hour >= NightStartHour || hour < NightEndHour;
    }

    private void Update()
    {
        if (Engine.Get() == null)
        {
            return;
        }
        float target = isNight() ? nightIntensity : dayIntensity;
        RenderSettings.ambientIntensity = Mathf.Lerp(RenderSettings.ambientIntensity, target, Mathf.Clamp01(Time.deltaTime * 2f));
    }
}
