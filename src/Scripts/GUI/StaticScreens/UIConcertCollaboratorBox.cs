/*
 * Shows one musician slot of a concert screen: the musician's photo, name and level, the
 * instrument chosen for him, and a popup list of the player's physical instruments. The parent
 * UIConcert fills each slot with InitializeData or InitializeDataEmpty. It is told of each pick
 * through AddInstrumentList with the slot's index, and it pushes the picks of all slots back
 * through RefreshInstruments so that instruments held by other slots show as taken. An instrument
 * of an already organised concert is stored with SelectedInstrument and later replayed to the
 * parent by checkInstrumentSelected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIConcertCollaboratorBox : MonoBehaviour
{
    [Header("Musician")]
    public Image avatar;
    public Text nameText;
    public Text levelText;
    public GameObject musicianGo;
    public GameObject emptyGo;
    //el talento que permite mas musicos no esta aprendido
    public GameObject lockedGo;

    [Header("Selected instrument")]
    public Button selectInstrumentButton;
    public Image selectedInstrumentImage;
    public Text selectedInstrumentName;
    public GameObject noInstrumentGo;

    [Header("Instruments list")]
    public GameObject instrumentsBox;
    public Transform instrumentsContainer;
    public UIConcertInstrumentBox originalInstrumentBox;

    /// <summary>
    /// Set by InitializeData; while it is null, instrument boxes are built for genre 0 and picks
    /// are not reported.
    /// </summary>
    private UIConcert parent;
    private YoutuberController youtuber;
    /// <summary>
    /// Position of this slot in the arrays RefreshInstruments receives, and the index reported to
    /// the parent with each pick.
    /// </summary>
    private int index;
    /// <summary>
    /// False for a locked or empty slot; such a slot never opens the instrument list.
    /// </summary>
    private bool boxEnabled;
    /// <summary>
    /// Whether this musician may take an instrument he does not already hold; set by CleanSelection
    /// and RefreshInstruments.
    /// </summary>
    private bool canSelect = true;

    private DAO.Instrument_data selectedInstrument;
    //instrumento guardado del concierto ya organizado, se vuelve a elegir al pasar al paso de musicos
    private DAO.Instrument_data predefinedInstrument;

    private List<UIConcertInstrumentBox> instrumentBoxes = new List<UIConcertInstrumentBox>();

    void Awake()
    {
        // The template stays hidden; FillInstruments clones it, and each clone stays inactive
        // until its Init shows it.
        originalInstrumentBox.gameObject.SetActive(false);
        selectInstrumentButton.onClick.AddListener(ShowInstrumentsBox);
    }

    public void InitializeData(UIConcert _parent, YoutuberController _youtuber, bool _enabled, int _index)
    {
        parent = _parent;
        youtuber = _youtuber;
        index = _index;
        boxEnabled = _enabled;
        // Cleared so that a stored instrument from a concert shown earlier is not replayed for
        // this musician.
        predefinedInstrument = null;

        musicianGo.SetActive(true);
        emptyGo.SetActive(false);
        lockedGo.SetActive(!boxEnabled);

        nameText.text = youtuber.name;
        levelText.text = youtuber.GetLevel().ToString();
        Game.instance.youtubeGen.GetPhoto(youtuber, (photo, data) =>
        {
            if (avatar != null)
            {
                avatar.sprite = photo;
            }
        });

        // Boxes are rebuilt first so that CleanSelection can clear their taken marks and set the
        // button from the new enabled state.
        FillInstruments();
        CleanSelection(true);
    }

    public void InitializeDataEmpty(bool unlocked)
    {
        youtuber = null;
        boxEnabled = false;
        selectedInstrument = null;
        predefinedInstrument = null;

        musicianGo.SetActive(false);
        emptyGo.SetActive(true);
        lockedGo.SetActive(!unlocked);

        ShowSelected();
        HideInstrumentsBox();
        // Set after ShowSelected so that an empty slot shows no instrument and cannot open the
        // list.
        selectInstrumentButton.interactable = false;
    }

    /// <summary>
    /// Destroys the previous boxes and clones one per physical owned instrument; Destroy takes
    /// effect at the end of the frame, but the list is cleared at once, so the old boxes are never
    /// touched again.
    /// </summary>
    void FillInstruments()
    {
        foreach (UIConcertInstrumentBox b in instrumentBoxes)
        {
            Destroy(b.gameObject);
        }
        instrumentBoxes.Clear();

        DAO.Instrument_datas owned = InstrumentDAO.GetPhysicalOwnedInstruments();
        foreach (DAO.Instrument_data instrument in owned)
        {
            GameObject go = Instantiate(originalInstrumentBox.gameObject, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(instrumentsContainer, false);
            UIConcertInstrumentBox box = go.GetComponent<UIConcertInstrumentBox>();
            box.Init(instrument, this, parent != null ? parent.genreSelected : 0);
            instrumentBoxes.Add(box);
        }
    }

    public void ShowInstrumentsBox()
    {
        // Locked and empty slots open nothing.
        if (!boxEnabled || youtuber == null)
        {
            return;
        }
        instrumentsBox.SetActive(true);
        for (int i = 0; i < instrumentBoxes.Count; i++)
        {
            // Suitability numbers are recomputed on every opening, because the parent's genre can
            // change after the boxes were built.
            instrumentBoxes[i].adecuationText.text = InstrumentDAO.GetGenreAdecuation(instrumentBoxes[i].instrument, parent.genreSelected).ToString();
        }
        if (GamepadGUIController.instance != null)
        {
            // Gamepad navigation is reset to the panel just shown and starts on the first
            // instrument, if there is one.
            GamepadGUIController.instance.ResetPanel();
            if (instrumentBoxes.Count > 0)
            {
                GamepadGUIController.instance.SetFirstItem(instrumentBoxes[0].button);
            }
        }
    }

    public void HideInstrumentsBox()
    {
        // Returns early when the list is already hidden, so the gamepad panel is not reset for
        // nothing.
        if (!instrumentsBox.activeSelf)
        {
            return;
        }
        instrumentsBox.SetActive(false);
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
        }
    }

    /// <summary>
    /// Called by a clicked instrument box or by checkInstrumentSelected: it shows the pick, closes
    /// the list and reports the pick to the parent with this slot's index.
    /// </summary>
    public void OnInstrumentSelected(DAO.Instrument_data instrument)
    {
        selectedInstrument = instrument;
        ShowSelected();
        HideInstrumentsBox();
        if (parent != null)
        {
            parent.AddInstrumentList(instrument, index);
        }
    }

    /// <summary>
    /// Shows a stored instrument and keeps it for checkInstrumentSelected, without reporting it to
    /// the parent.
    /// </summary>
    public void SelectedInstrument(DAO.Instrument_data instrument)
    {
        predefinedInstrument = instrument;
        selectedInstrument = instrument;
        ShowSelected();
    }

    //Vuelve a elegir el instrumento del concierto ya organizado
    public void checkInstrumentSelected()
    {
        // Replays only for an unlocked slot with a musician, so a stored instrument never reaches
        // the parent from an empty or locked slot.
        if (predefinedInstrument != null && boxEnabled && youtuber != null)
        {
            OnInstrumentSelected(predefinedInstrument);
        }
    }

    /// <summary>
    /// Clears this slot's pick and every taken mark; the button works only for an enabled slot with
    /// a musician when _canSelect is true.
    /// </summary>
    public void CleanSelection(bool _canSelect)
    {
        canSelect = _canSelect;
        selectedInstrument = null;
        ShowSelected();
        HideInstrumentsBox();
        selectInstrumentButton.interactable = boxEnabled && youtuber != null && canSelect;
        foreach (UIConcertInstrumentBox b in instrumentBoxes)
        {
            b.SetTaken(false);
        }
    }

    /// <summary>
    /// instrumentsSelected holds one instrument Id per slot, with -1 for none. A box is taken when
    /// any other slot holds its Id. With index 1 and {3, -1, 5}, the boxes of Id 3 and Id 5 are
    /// marked taken, and slot 1's own pick is cleared because its entry is -1.
    /// </summary>
    public void RefreshInstruments(int[] instrumentsSelected, bool _canSelect)
    {
        canSelect = _canSelect;
        foreach (UIConcertInstrumentBox b in instrumentBoxes)
        {
            bool taken = false;
            for (int i = 0; i < instrumentsSelected.Length; i++)
            {
                if (i != index && instrumentsSelected[i] == (int)b.instrument.Id)
                {
                    taken = true;
                }
            }
            b.SetTaken(taken);
        }

        // The length check means that a shorter array leaves this slot's pick as it is.
        if (index < instrumentsSelected.Length && instrumentsSelected[index] == -1)
        {
            selectedInstrument = null;
            ShowSelected();
        }

        //el que ya toca puede cambiar de instrumento; los demas solo si caben mas musicos
        selectInstrumentButton.interactable = boxEnabled && youtuber != null && (selectedInstrument != null || canSelect);
    }

    void ShowSelected()
    {
        noInstrumentGo.SetActive(selectedInstrument == null);
        selectedInstrumentImage.gameObject.SetActive(selectedInstrument != null);
        if (selectedInstrument != null)
        {
            selectedInstrumentImage.sprite = InstrumentDAO.GetInstrumentImage(selectedInstrument);
            selectedInstrumentName.text = InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)selectedInstrument.Id);
        }
        else
        {
            selectedInstrumentName.text = string.Empty;
        }
    }
}
