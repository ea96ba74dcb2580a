using System.Globalization;
using System.Text;
using UnityEngine;

public static class MathFuncs
{
    // An integer from min (included) to max (excluded), as Random.Range gives it.
    public static int RandomRange(int min, int max)
    {
        return Random.Range(min, max);
    }

    // True with the given chance, in percent.
    public static bool CheckProbability(int percent)
    {
        if (percent <= 0)
        {
            return false;
        }
        if (percent >= 100)
        {
            return true;
        }
        return Random.Range(0, 100) < percent;
    }

    // A random value between min and max that leans to the middle: the mean of several uniform draws.
    public static float NormalizedRandom(float min, float max, int iterations)
    {
        if (iterations < 1)
        {
            iterations = 1;
        }
        float sum = 0f;
        for (int i = 0; i < iterations; i++)
        {
            sum += Random.Range(min, max);
        }
        return sum / iterations;
    }

    public static string toTitleCase(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text.ToLower());
    }

    // A list of length values kept as text ("0,0,0"), as the saved rows keep their counters.
    public static string stringArrayInit(int value, int length)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            if (i > 0)
            {
                sb.Append(',');
            }
            sb.Append(value.ToString(CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }
}
