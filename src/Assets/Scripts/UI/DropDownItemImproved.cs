/*
 * Fills one dropdown option's view from the option text and a data dictionary. Each of five stats
 * shows only when data has a true "<key>_visible" entry, and its number is then read from
 * "num<key>". A "bg" entry picks the background sprite by index. Labels missing from the view are
 * created as children, so Setup always has a Text to write to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// An option of a DropDownImproved: its text and, for the equipment options of the video set-up, the points it
// adds or costs (energy, effects, audio, script, acting), each shown only when the option has it.
public class DropDownItemImproved : MonoBehaviour
{
    public Text label;
    public GameObject energyGroup;
    public Text labelEnergyNum;
    public GameObject fxGroup;
    public Text labelFXNum;
    public GameObject audioGroup;
    public Text labelAudioNum;
    public GameObject scriptGroup;
    public Text labelScriptNum;
    public GameObject actingGroup;
    public Text labelActingNum;
    public Image background;
    public Sprite[] backgrounds;

    public void Setup(Dropdown.OptionData option, Dictionary<string, object> data)
    {
        // an item made without the view's template gets its own labels
        label = label != null ? label : NewLabel("Label");
        labelEnergyNum = labelEnergyNum != null ? labelEnergyNum : NewLabel("EnergyNum");
        labelFXNum = labelFXNum != null ? labelFXNum : NewLabel("FXNum");
        labelAudioNum = labelAudioNum != null ? labelAudioNum : NewLabel("AudioNum");
        labelScriptNum = labelScriptNum != null ? labelScriptNum : NewLabel("ScriptNum");
        labelActingNum = labelActingNum != null ? labelActingNum : NewLabel("ActingNum");

        if (label != null)
        {
            // A null option or a null text gives an empty label.
            label.text = option != null && option.text != null ? option.text : string.Empty;
        }
        SetValue(data, "energy", energyGroup, labelEnergyNum);
        SetValue(data, "fx", fxGroup, labelFXNum);
        SetValue(data, "audio", audioGroup, labelAudioNum);
        SetValue(data, "script", scriptGroup, labelScriptNum);
        SetValue(data, "acting", actingGroup, labelActingNum);

        object bg;
        if (background != null && backgrounds != null && data != null && data.TryGetValue("bg", out bg))
        {
            // Convert accepts any boxed number; an index outside backgrounds leaves the sprite as
            // it was.
            int index = Convert.ToInt32(bg);
            if (index >= 0 && index < backgrounds.Length)
            {
                background.sprite = backgrounds[index];
            }
        }
    }

    private Text NewLabel(string labelName)
    {
        GameObject go = new GameObject(labelName);
        go.transform.SetParent(transform, false);
        return go.AddComponent<Text>();
    }

    private static void SetValue(Dictionary<string, object> data, string key, GameObject group, Text text)
    {
        object visible;
        object value;
        // Example: for key "fx", data with "fx_visible" true and "numfx" 3 shows the group with
        // "3"; with fx_visible missing or false the group hides and the label reads 0.
        bool show = data != null && data.TryGetValue(key + "_visible", out visible) && Convert.ToBoolean(visible);
        if (text != null)
        {
            // A visible stat with no number entry also shows 0.
            text.text = show && data.TryGetValue("num" + key, out value) ? Convert.ToInt32(value).ToString() : "0";
        }
        if (group != null)
        {
            group.SetActive(show);
        }
    }
}
