using UnityEngine;

// The light of the house through the game day: the scene's ambient light by day, dimmed at night. isNight tells
// the rest of the game whether the game clock is at night.
public class DayToNight : MonoBehaviour
{
    public const int NightStartHour = 22;
    public const int NightEndHour = 7;

    public float nightFactor = 0.35f;

    private float dayIntensity = 1f;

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

    private void Start()
    {
        dayIntensity = RenderSettings.ambientIntensity;
    }

    private void Update()
    {
        if (Engine.Get() == null)
        {
            return;
        }
        float target = isNight() ? dayIntensity * nightFactor : dayIntensity;
        RenderSettings.ambientIntensity = Mathf.Lerp(RenderSettings.ambientIntensity, target, Mathf.Clamp01(Time.deltaTime * 2f));
    }
}
