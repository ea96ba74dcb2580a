using System;
using System.Collections.Generic;

/// <summary>
/// The objectives of the story the player has now, as the missions screen and the HUD list them.
/// Narrativa refreshes them each time a step of the story changes them.
/// </summary>
public class ObjetivosNarrativa
{
    List<Narrativa.EObjetivo> activos = new List<Narrativa.EObjetivo>();

    public void Refresh()
    {
        activos.Clear();

        Engine engine = Engine.Get();
        if (engine == null || engine.narrativa == null)
            return;

        foreach (Narrativa.EObjetivo objetivo in Enum.GetValues(typeof(Narrativa.EObjetivo)))
        {
            if (engine.narrativa.IsVisualObjectiveActive((int)objetivo))
            {
                activos.Add(objetivo);
            }
        }
    }

    public bool IsActive(Narrativa.EObjetivo objetivo)
    {
        return activos.Contains(objetivo);
    }
}
