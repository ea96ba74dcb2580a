/*
 * Plays a short timed hint that pairs a subject with a second item, then shows either a quality
 * meter or a karma arrow, and hides itself afterwards. Each public Show method activates the
 * object, hides flecha and starts a coroutine. The coroutine reveals the parts 0.5 seconds apart,
 * holds the result for 3 seconds and calls HideHint. The gastronomy and instrument paths fill the
 * hintCalidadLevel cells from an adecuation count. The video path skips the first subject and
 * shows karmaup or karmadown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIBoxCommentsHintsLearned : MonoBehaviour {
    public Image hintSubject;
    public Image hintSubjectBG;
    public Image hintSubject2;
    public Image hintSubject2BG;
    public Image hintResult;

    public GameObject hintCalidad;

    public GameObject flecha;
    public Image[] hintCalidadLevel;

    public Sprite karmaup;
    public Sprite karmadown;

    public void ShowGastronomiaUtensilio(DAO.Cocina_utensilio_data utensilio, DAO.Cocina_receta receta) {
        // The object is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive GameObject, and HideHint deactivates it at the end of every run.
        this.gameObject.SetActive(true);
        flecha.SetActive(false);
        StartCoroutine(DelayShowGastronomiaUtensilio(utensilio, receta));
    }

    private IEnumerator DelayShowGastronomiaUtensilio(DAO.Cocina_utensilio_data utensilio, DAO.Cocina_receta receta) {
        hintSubjectBG.gameObject.SetActive(true);
        hintSubjectBG.color = CocinaLibraryDAO.GetColorGastronomia(receta.Id_gastronomia);
        hintSubject.sprite = CocinaLibraryDAO.GetGenereSprite(receta.Id_gastronomia);

        yield return new WaitForSeconds(0.5f);

        hintSubject2BG.gameObject.SetActive(true);
        hintSubject2.sprite = UtensilioDAO.GetUtensiliosImage(utensilio);

        yield return new WaitForSeconds(0.5f);
        // HideHint leaves hintCalidad and hintResult untouched, so each path sets both here to
        // choose between the meter and the result icon.
        hintCalidad.SetActive(true);
        hintResult.gameObject.SetActive(false);
        int adec = UtensilioDAO.GetUtensilioGastronomiaAdecuation(utensilio, receta.Id_gastronomia);
        // The first adec cells take the colour at their own index and the rest take colour 5, so
        // adec 3 on five cells yields colours 0, 1, 2, 5, 5.
        for (int i=0; i<hintCalidadLevel.Length; i++) {
            if (i < adec) {
                hintCalidadLevel[i].color = ChannelDAO.colorAdecuation[i];
            }
            else {
                hintCalidadLevel[i].color = ChannelDAO.colorAdecuation[5];
            }
        }

        yield return new WaitForSeconds(3f);
        HideHint();
    }

    public void ShowInstrumentGenre(DAO.Instrument_data instrument, MusicLibraryDAO.MusicSongGenre genre) {
        this.gameObject.SetActive(true);
        flecha.SetActive(false);
        StartCoroutine(DelayShowInstrumentGenre(instrument, genre));
    }

    private IEnumerator DelayShowInstrumentGenre(DAO.Instrument_data instrument, MusicLibraryDAO.MusicSongGenre genre) {
        hintSubjectBG.gameObject.SetActive(true);
        hintSubjectBG.color = Color.white;
        hintSubject.sprite = MusicLibraryDAO.GetGenereSprite((int)genre);

        yield return new WaitForSeconds(0.5f);

        hintSubject2BG.gameObject.SetActive(true);
        hintSubject2.sprite = InstrumentDAO.GetInstrumentImage(instrument);

        yield return new WaitForSeconds(0.5f);

        hintResult.gameObject.SetActive(false);
        hintCalidad.SetActive(true);
        int adec = InstrumentDAO.GetGenreAdecuation(instrument, (int)genre);
        for (int i=0; i<hintCalidadLevel.Length; i++) {
            if (i < adec) {
                hintCalidadLevel[i].color = ChannelDAO.colorAdecuation[i];
            }
            else {
                hintCalidadLevel[i].color = ChannelDAO.colorAdecuation[5];
            }
        }
        yield return new WaitForSeconds(3f);
        HideHint();
    }
   
    public void ShowVideoTypeKarma(VideoMaker.VideoType videoType, int karma) {
        this.gameObject.SetActive(true);
        flecha.SetActive(false);
        StartCoroutine(DelayShowVideoTypeKarma(videoType, karma));
    }

    private IEnumerator DelayShowVideoTypeKarma(VideoMaker.VideoType videoType, int karma) {
        hintSubjectBG.gameObject.SetActive(false);

        hintSubject2BG.gameObject.SetActive(true);
        hintSubject2.sprite =  VideoMaker.GetVideoTypeIcon((int)videoType);

        yield return new WaitForSeconds(0.5f);

        hintResult.gameObject.SetActive(true);
        hintCalidad.SetActive(false);
        // Any karma above zero shows karmaup, while zero and negative values both show karmadown.
        hintResult.sprite = karma > 0 ? karmaup : karmadown;

        yield return new WaitForSeconds(3f);
        HideHint();
    }


    /// <summary>
    /// Turning off the GameObject also stops any coroutine still running on this component.
    /// </summary>
    private void HideHint() {
        hintSubjectBG.gameObject.SetActive(false);
        flecha.SetActive(false);
        hintSubject2BG.gameObject.SetActive(false);
        this.gameObject.SetActive(false);        
    }

}
