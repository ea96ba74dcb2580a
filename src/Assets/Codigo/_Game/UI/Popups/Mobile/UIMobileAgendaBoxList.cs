/*
 * Fills one row of the agenda list on the mobile device from an Agenda entry and opens its detail
 * when pressed. Init sets the day, a three-letter month, the message, the type icon and the attend
 * and new marks from the linked event. GetMessage and GetEvent read the entry's Extra_data as an
 * id, depending on its Type. OnButtonInfoPressed swaps the device's list box for the info box,
 * initialises it with this entry and this row, and hides the new mark.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;
using YoutubersEnums;

public class UIMobileAgendaBoxList : MonoBehaviour
{
	public Text dayText;
	public Text monthText;
	public Text message;

	public Image icon;
	public Sprite[] typeIcons;

	//marca de que vamos a asistir al evento (la pone tambien el detalle al pagar)
	public GameObject asistirIcon;
	//evento que todavia no hemos mirado
	public GameObject newIcon;

	public Button button;

	private Agenda entry;

	public void Init(Agenda ag)
	{
		entry = ag;

		dayText.text = LocaleManager.formatDate(entry.Day, "dd");
		// The month is treated as 1-based: month 1 reads months[0].
		int month = Engine.Get().agendaDAO.GetMonthFromDate((int)entry.Day);
		string monthName = LocaleManager.getLiteral(LocaleManager.months[month - 1]);
		// Names longer than three characters are cut to their first three; shorter ones stay
		// whole.
		monthText.text = monthName.Length > 3 ? monthName.Substring(0, 3) : monthName;

		message.text = GetMessage();

		int type = (int)entry.Type;
		// The icon is changed only when the type has a sprite; otherwise the row keeps the sprite
		// it had.
		if (typeIcons != null && type >= 0 && type < typeIcons.Length && typeIcons[type] != null)
		{
			icon.sprite = typeIcons[type];
		}

		DAO.Event ev = GetEvent();
		// Both marks are hidden for entries that are not events, whose Extra_data is not a number,
		// or whose event is not found.
		asistirIcon.SetActive(ev != null && ev.Payed == 1);
		newIcon.SetActive(ev != null && ev.Read == 0);

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(OnButtonInfoPressed);
	}

	string GetMessage()
	{
		int id;
		// The game or platform name is put into the literal only when Extra_data parses as an id
		// and the record exists; every other case falls through to the plain literal.
		if (entry.Type == (long)AgendaDAORowType.release_game && int.TryParse(entry.Extra_data, out id))
		{
			Gaming_game g = GamingGameLibraryDAO.GetGameForID(id);
			if (g != null)
			{
				return LocaleManager.getLiteral(entry.Literal, "game", g.Name);
			}
		}
		else if (entry.Type == (long)AgendaDAORowType.release_platform && int.TryParse(entry.Extra_data, out id))
		{
			Gaming_platform p = GamingPlatformDAO.GetPlatformById(id);
			if (p != null)
			{
				return LocaleManager.getLiteral(entry.Literal, "console", GamingGameLibraryDAO.getConsoleFullName(p.Name));
			}
		}
		return LocaleManager.getLiteral(entry.Literal);
	}

	DAO.Event GetEvent()
	{
		long id;
		if (entry.Type != (long)AgendaDAORowType.evento || !long.TryParse(entry.Extra_data, out id))
		{
			return null;
		}
		return Engine.Get().events.GetEvent((int)id);
	}

	//Abre el detalle de la entrada en el movil
	public void OnButtonInfoPressed()
	{
		if (entry == null)
		{
			return;
		}
		UIMobileDevice device = (UIMobileDevice)UIController.instance.GetScreen(UIController.EPopup.Mobile);
		device.agendaListBox.SetActive(false);
		device.agendaInfoBox.SetActive(true);
		device.uiMobileAgendaInfoBox.Init(entry, this);
		device.uiMobileAgendaInfoBox.toggleDetail();
		// The new mark is hidden on this row once the detail has been opened.
		newIcon.SetActive(false);

		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.ResetPanel();
		}
	}
}
