/*
 * Each frame reads the selected youtuber's hunger or energy and shows it as a bar, using three
 * images for high, middle and low bands. In the low band the red bar's alpha pulses.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStatInfo : MonoBehaviour {

    public enum EStat {
        ENERGY,
        FOOD,
        SOCIAL,
        MOTIVATION
    }
    public Image imageBlue, imageRed, imageGreen;
    public EStat stat;

    private float lerpDangerIcon = 0;
    private float lerpRed = 0;
    public float speedDanger = 2;
    public float speedRed = 2.5f;
    
    void Update() {
        if (Game.instance.loading)
            return;
        
        // Bands: above 80 green, above 20 blue, else red, with fill number/100; for example, 55
        // gives a blue bar at 0.55.
        float number = GetNumberForStat();
        if (number > 80) {
            imageRed.enabled = false;
            imageBlue.enabled = false;
            imageGreen.enabled = true;
            imageGreen.fillAmount = (number / 100);
        }
        else if (number > 20) {
            imageBlue.enabled = true;
            imageRed.enabled = false;
            imageGreen.enabled = false;
            imageBlue.fillAmount = (number / 100);
        }
        else {
            imageBlue.enabled = false;
            imageRed.enabled = true;
            imageGreen.enabled = false;
            imageRed.fillAmount = (number / 100);

            lerpDangerIcon += Time.deltaTime * speedDanger;
            lerpRed += Time.deltaTime * speedRed;
            // PingPong(t, 1) repeats every 2 units of t, so at speedRed 2.5 the alpha cycles
            // between 1 and 0.3 every 0.8 seconds.
            float pingponglerp = Mathf.PingPong(lerpRed, 1);
            imageRed.color = Color32.Lerp(new Color(152 / 255f, 6 / 255f, 6 / 255f, 1), new Color(152 / 255f, 6 / 255f, 6 / 255f, 0.3f), pingponglerp);
        }
    }

    private float GetSpeedForStat () {
        if (Engine.Get() == null || Engine.Get().isTimePaused) return 0;

        YoutuberController youtuber = Engine.Get().GetSelectedYoutuber ();
        if (youtuber == null) return 0;

        if (stat == EStat.FOOD) {
            return youtuber.GetCurrentSpeedFood ();
        } else if (stat == EStat.ENERGY) {
            return youtuber.GetCurrentSpeedEnergy ();
        }

        return 0;
    }
    

    /// <summary>
    /// Returns 0 with no engine, no selected youtuber, or SOCIAL and MOTIVATION, which puts the bar
    /// in the red band.
    /// </summary>
    private float GetNumberForStat () {
        if (Engine.Get() == null) return 0;

        YoutuberController youtuber = Engine.Get ().GetSelectedYoutuber ();
        if (youtuber == null) return 0;

        if (stat == EStat.FOOD) {
            return youtuber.hunger;
        } else if (stat == EStat.ENERGY) {
            return youtuber.energy;
        }

        return 0;
    }

}
