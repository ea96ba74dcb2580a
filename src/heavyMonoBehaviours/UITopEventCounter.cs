/*
 * Shows a mm:ss countdown of the remaining party time in party venues. CheckHasToShow decides
 * visibility: the object is active only in the listed scenes, while a party is running and the
 * current place has not ended. While active, Update refreshes the label about once a second from
 * partyRemainingTime multiplied by seconds_per_day.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;

public class UITopEventCounter : MonoBehaviour
{
	bool _active;

	/// <summary>
	/// Seconds left until the next label refresh; it starts at 0, so the first refresh happens on
	/// the second active frame.
	/// </summary>
	private float timeCountScript = 0;
	public Text timeLeftBox;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

		if (_active)
		{
			if (timeCountScript < 0)
			{
				float totalTimeLeft = 0.0f;
				float secondsForADay = Engine.Get().seconds_per_day;

				if (secondsForADay > 0)
				{
					if (Game.instance.isParty || Game.instance.isPartyOutside)
						totalTimeLeft = Engine.Get().youtuber.partyRemainingTime * secondsForADay;

					// For example, 125.7 s gives minutes 2 and seconds 5, shown as "02:05".
					// Minutes wrap at 60, so 3725 s also shows "02:05".
					float minutes = (Mathf.FloorToInt(totalTimeLeft / 60f) % 60);
					float seconds = (Mathf.FloorToInt(totalTimeLeft) % 60);

					if (minutes < 0)
					{
						minutes = 0;
					}
					if (seconds < 0)
					{
						seconds = 0;
					}

					StringBuilder sBuilder = new StringBuilder();
					if (minutes <= 9)
					{
						sBuilder.Append("0");
					}
					sBuilder.Append(minutes);
					sBuilder.Append(":");
					if (seconds <= 9)
					{
						sBuilder.Append("0");
					}
					sBuilder.Append(seconds);
					
					timeLeftBox.text = sBuilder.ToString();
				}

				// If seconds_per_day is not positive, the label keeps its old text but the timer
				// still resets to one second.
				timeCountScript = 1.0f;
			}
		}

		timeCountScript -= Time.deltaTime;
	}

	public void CheckHasToShow()
	{
		if (Loader.ActualScene == Loader.Escenario.cine 
			|| Loader.ActualScene == Loader.Escenario.Disco
			|| Loader.ActualScene == Loader.Escenario.Barco
			|| Loader.ActualScene == Loader.Escenario.Feria1
			|| Loader.ActualScene == Loader.Escenario.Feria2
			|| Loader.ActualScene == Loader.Escenario.Feria3
			|| Loader.ActualScene == Loader.Escenario.Conciertos1
			|| Loader.ActualScene == Loader.Escenario.Conciertos2
			|| Loader.ActualScene == Loader.Escenario.Conciertos3
			 )
		{
			if (Game.instance.place != null)
			{
				if (Game.instance.isParty || Game.instance.isPartyOutside)
				{
					if (!Game.instance.place.HasEnded)
					{
						this._active = true;
						gameObject.SetActive(true);
						timeLeftBox.text = string.Empty;
					}
					else
					{
						this._active = false;
						gameObject.SetActive(false);
					}
				}
				else
				{
					this._active = false;
					gameObject.SetActive(false);
				}
			}
			else
			{
				this._active = false;
				gameObject.SetActive(false);
			}
		}
		else
		{
			this._active = false;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Dismisses early only while the counter is active and a place exists.
	/// </summary>
	public void ButtonIrseYa()
	{
		if (_active)
		{
			if (Game.instance.place != null)
			{
				Game.instance.quickDissmiss();
			}
		}
	}
}
