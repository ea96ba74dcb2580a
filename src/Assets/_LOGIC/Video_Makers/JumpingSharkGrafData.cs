using System.Globalization;
using UnityEngine;

// A "jumping the shark" curve: it starts at a value, grows by growing_ramp a day until jumping_shark_time days
// have passed, then falls by decrease_ramp a day; always between 0 and 100. A video's views and a game's trending
// follow one.
public class JumpingSharkGrafData
{
    public float starting_value;
    public float growing_ramp;
    public float decrease_ramp;
    public float jumping_shark_time;

    public float elapsed_time;
    public float current_value;

    public JumpingSharkGrafData(float _starting_value, float _growing_ramp, float _decrease_ramp, float _jumping_shark_time)
    {
        starting_value = _starting_value;
        growing_ramp = _growing_ramp;
        decrease_ramp = _decrease_ramp;
        jumping_shark_time = _jumping_shark_time;

        elapsed_time = 0f;
        current_value = Mathf.Clamp(starting_value, 0f, 100f);
    }

    //Random curve for a new game
    public static JumpingSharkGrafData getRandomShark()
    {
        return new JumpingSharkGrafData(
            Random.Range(40f, 80f),
            Random.Range(1f, 4f),
            Random.Range(0.5f, 2f),
            Random.Range(10f, 30f)
        );
    }

    public void Update(float delta_time)
    {
        if (elapsed_time > jumping_shark_time)
            current_value -= decrease_ramp * delta_time;
        else
            current_value += growing_ramp * delta_time;

        current_value = Mathf.Clamp(current_value, 0f, 100f);
        elapsed_time += delta_time;
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5}",
            starting_value, growing_ramp, decrease_ramp, jumping_shark_time, elapsed_time, current_value);
    }

    //Back from ToString, null if the text is not a curve
    public static JumpingSharkGrafData Parse(string text)
    {
        if (string.IsNullOrEmpty(text))
            return null;

        string[] values = text.Split(';');
        if (values.Length < 4)
            return null;

        float[] numbers = new float[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            if (!float.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                return null;
        }

        JumpingSharkGrafData graf = new JumpingSharkGrafData(numbers[0], numbers[1], numbers[2], numbers[3]);
        if (numbers.Length >= 6)
        {
            graf.elapsed_time = numbers[4];
            graf.current_value = Mathf.Clamp(numbers[5], 0f, 100f);
        }
        return graf;
    }
}
