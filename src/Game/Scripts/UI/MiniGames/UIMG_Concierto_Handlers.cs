/*
 * Forwards on-screen button presses to a concert MiniJuego, which must be injected with
 * SetMiniJuegoConcierto before input arrives. A press calls CheckPrecision with a fixed code for
 * each button type and false. Releasing the fire button while the minigame reports a held ball
 * calls it with code 5 and true. Both handlers act only when the minigame exists, is started and
 * has balls; otherwise they log a warning.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MinigameConciertoHandler : MinigameBaseHandler
{
	/// <summary>
	/// Null until SetMiniJuegoConcierto runs; the Unity bool conversion in the guards also treats a
	/// destroyed object as missing.
	/// </summary>
	private MiniJuego miniJuegoConcierto;

	public void SetMiniJuegoConcierto(MiniJuego minijuego)
	{
		this.miniJuegoConcierto = minijuego;
	}

	public override void OnPointerDown (PointerEventData eventData)
	{
		base.OnPointerDown (eventData);

		// Presses are ignored while esBolaPulsada is set, so a held fire press is only finished by
		// the release in OnPointerUp.
		if(miniJuegoConcierto && miniJuegoConcierto.bolas.Count > 0 && miniJuegoConcierto.juegoIniciado && !miniJuegoConcierto.esBolaPulsada)
		{
			// Codes sent: Z 3, DOWN 4, LEFT 2, RIGHT 1, FIRE 5; any other button type does
			// nothing.
			if(this.buttonType == HandlerButtonType.HBT_Z)
			{		
				Debug.Log("up");
				miniJuegoConcierto.CheckPrecision(3, false);		
			}
			else if(this.buttonType == HandlerButtonType.HBT_DOWN)
			{
				Debug.Log("down");
				miniJuegoConcierto.CheckPrecision(4, false);
			}
			else if(this.buttonType == HandlerButtonType.HBT_LEFT)
			{
				Debug.Log("left");
				miniJuegoConcierto.CheckPrecision(2, false);		
			}
			else if(this.buttonType == HandlerButtonType.HBT_RIGHT)
			{
				Debug.Log("right");
				miniJuegoConcierto.CheckPrecision(1, false);		

			}
			else if(this.buttonType == HandlerButtonType.HBT_FIRE)
			{
				Debug.Log("space");
				miniJuegoConcierto.CheckPrecision(5, false);		
			}
		}
		else
		{
			// Logged whenever any guard fails, including an unstarted game or an empty bolas list,
			// not only a missing minigame.
			Debug.LogWarning("miniJuegoConcierto null in " + name + "type " + buttonType.ToString());	
		}

	}

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

		// Unlike the press guard, this one does not test esBolaPulsada; that is checked inside,
		// and only the fire button reacts to a release.
		if(miniJuegoConcierto && miniJuegoConcierto.bolas.Count > 0 && miniJuegoConcierto.juegoIniciado)
		{
			if(this.buttonType == HandlerButtonType.HBT_FIRE)
			{
                Debug.Log("space release");
                if (miniJuegoConcierto.esBolaPulsada)
                {
                    miniJuegoConcierto.CheckPrecision(5, true);
				}
			}
		}
		else
		{
			Debug.LogWarning("miniJuegoConcierto null in " + name + "type " + buttonType.ToString());	
		}
    }
}
