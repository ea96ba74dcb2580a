/*
 * Options panel for audio volumes, cursor speed and language. Init copies GameSettings into
 * whichever slider set is assigned, preferring the desktop sliders and falling back to the mobile
 * ones, and rebuilds the language dropdown; the slider handlers write values back and apply them,
 * and a language change persists the choice and reloads through the parent.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMainOptionsPanel_General : MonoBehaviour {
	public Slider sliderGeneral, sliderMusic, sliderEffects; //desktop sliders
	public Slider sliderGeneral_mobile, sliderMusic_mobile, sliderEffects_mobile; //mobile sliders
	public Slider sliderCursor;
	public Dropdown dropLanguage;

	/// <summary>
	/// Language codes in dropdown option order, so an option index maps straight to its code.
	/// </summary>
	private List<string> langs;
	private UIMainGameOptions parent;

	public void Init(UIMainGameOptions _parent){
		parent = _parent;
        if (sliderGeneral) {
            sliderGeneral.value = GameSettings.f_audioGeneral;
        } else {
            sliderGeneral_mobile.value = GameSettings.f_audioGeneral;
        }
        if (sliderMusic) {
            sliderMusic.value = GameSettings.f_audioMusic;
        } else {
            sliderMusic_mobile.value = GameSettings.f_audioMusic;
        }
        if (sliderEffects) {
            sliderEffects.value = GameSettings.f_audioEffects;
        } else {
            sliderEffects_mobile.value = GameSettings.f_audioEffects;
        }
        sliderCursor.value = GameSettings.f_cursorvel;
		// Cleared after the sliders are filled from the saved settings.
		GameSettings.playerprefs_pending_changes = false;

		if (dropLanguage != null) {
			// An active DropDownFindList child, if present, is destroyed before the options are
			// rebuilt.
			DropDownFindList dw = dropLanguage.GetComponentInChildren<DropDownFindList>(false);
			if(dw != null){
				Destroy(dw.gameObject);
			}

			langs = new List<string> ();
			// Index of the current language; stays 0 when it is in neither table.
			int valor = 0;
			int pos = 0;
			dropLanguage.ClearOptions();
			foreach (string lang in LocaleManager.available_languages.Keys) {
				if(lang == LocaleManager.currentLanguage){
					valor = pos;
				}
				string langName = LocaleManager.available_languages[lang];
				langs.Add(lang);
				dropLanguage.options.Add (new Dropdown.OptionData (){ text=langName });
				pos++;
			}
			// Temporary languages follow the available ones, so their indices continue after them;
			// a code in both tables appears twice and the later position is selected.
			foreach (string lang in LocaleManager.temp_languages.Keys) {
				if(lang == LocaleManager.currentLanguage){
					valor = pos;
				}
				string langName = LocaleManager.temp_languages[lang];
				langs.Add(lang);
				dropLanguage.options.Add (new Dropdown.OptionData (){ text=langName });
				pos++;
			}
			dropLanguage.value = valor;
			dropLanguage.captionText.text = LocaleManager.getLiteral ("Language_name");
			// Removing listeners first keeps repeated Init calls from stacking handlers.
			dropLanguage.onValueChanged.RemoveAllListeners ();
			dropLanguage.onValueChanged.AddListener (OnLanguageChanged);

		}
	}

	public void OnSliderGeneralChanged(){
        // Uses the desktop slider if assigned, otherwise the mobile one, as in Init.
        if (sliderGeneral) {
            GameSettings.f_audioGeneral = sliderGeneral.value;
        } else {
            GameSettings.f_audioGeneral = sliderGeneral_mobile.value;
        }
     
		GameSettings.ApplyGameSettings ();
	}
	public void OnSliderMusicChanged(){
        if (sliderMusic) {
            GameSettings.f_audioMusic = sliderMusic.value;
        } else {
            GameSettings.f_audioMusic = sliderMusic_mobile.value;
        }
		GameSettings.ApplyGameSettings ();
	}
	public void OnSliderEffectChanged(){
        if (sliderEffects) {
            GameSettings.f_audioEffects = sliderEffects.value;
        } else {
            GameSettings.f_audioEffects = sliderEffects_mobile.value;
        }
		GameSettings.ApplyGameSettings ();
	}
	public void OnSliderSpeedCursorChanged(){
		GameSettings.f_cursorvel = sliderCursor.value;
		GameSettings.ApplyGameSettings ();
	}

	public void OnLanguageChanged(int val){
        // The reload callback ignores val and reads the dropdown's current selection, acting only
        // when it names a different language: it saves the code, reloads the locale and destroys
        // the CommonClon, GamepadGUIController and UILoading instance objects.
        StartCoroutine(parent.cReloadGame(() => {
            
            if (dropLanguage != null && langs[dropLanguage.value] != LocaleManager.currentLanguage)
			{
                PlayerPrefsCustom.SetString("LANGUAGE", langs[dropLanguage.value]);
				PlayerPrefsCustom.Save();
				LocaleManager.localLanguageLoaded = false;
				LocaleManager.loadCurrentLocale();
                DestroyImmediate(CommonClon.instance.gameObject);
                DestroyImmediate(GamepadGUIController.instance.gameObject);
                DestroyImmediate(UILoading.instance.gameObject);
            }
            
        }));
    }
}
