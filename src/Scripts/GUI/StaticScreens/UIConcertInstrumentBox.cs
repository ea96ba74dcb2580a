/*
 * One clickable entry in a musician slot's instrument list, cloned by UIConcertCollaboratorBox
 * from its hidden template; Init fills the entry, and a click hands its instrument back to that
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConcertInstrumentBox : MonoBehaviour
{
    public Button button;
    public Image instrumentImage;
    public Text instrumentName;
    //adecuacion del instrumento al genero de la cancion (0-5)
    public Text adecuationText;
    //lo toca otro musico del concierto
    public GameObject takenGo;

    [HideInInspector]
    public DAO.Instrument_data instrument;

    private UIConcertCollaboratorBox parentBox;

    /// <summary>
    /// Clones of the inactive template get this Awake only when Init activates them, so the click
    /// listener is added once per clone.
    /// </summary>
    void Awake()
    {
        // el mando selecciona el boton: si esta en el mismo objeto es ese
        Button own = GetComponent<Button>();
        // A Button on this object replaces the inspector one, so the object the gamepad selects
        // first is the one that receives the click.
        if (own != null)
        {
            button = own;
        }
        button.onClick.AddListener(OnClickInstrument);
    }

    public void Init(DAO.Instrument_data _instrument, UIConcertCollaboratorBox _parentBox, int genre)
    {
        instrument = _instrument;
        parentBox = _parentBox;

        gameObject.name = ((InstrumentDAO.Instrument)instrument.Id).ToString();
        instrumentName.text = InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id);
        instrumentImage.sprite = InstrumentDAO.GetInstrumentImage(instrument);
        adecuationText.text = InstrumentDAO.GetGenreAdecuation(instrument, genre).ToString();
        SetTaken(false);
        // Activated last, so the entry appears only once it is filled.
        gameObject.SetActive(true);
    }

    public void SetTaken(bool taken)
    {
        takenGo.SetActive(taken);
    }

    public void OnClickInstrument()
    {
        if (parentBox != null && instrument != null)
        {
            parentBox.OnInstrumentSelected(instrument);
        }
    }
}
