/*
 * Shows the list of friends who can be invited to an agenda event. FillData turns the panel on and
 * starts a coroutine. The coroutine writes the event header, hides the pooled rows and looks up
 * the event and its data record. It then fills one pooled UIMobileFriendBox for each friend whose
 * relation meets the event's minimum, waiting for each row's Fill coroutine before moving to the
 * next. Rows are kept in friendsList and reused by index across fills, and OnCloseFriends only
 * hides the panel.
 */
using System.Collections.Generic;
using DAO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMobileEventFriends : MonoBehaviour
{
    public GameObject      prefabFriends;
    public Transform       friendsParent;
    /// <summary>
    /// Pool of row objects grown by GetFriendBox. Index i holds the row used for the i-th friend
    /// shown, and rows are hidden between fills, not destroyed.
    /// </summary>
    private List<GameObject> friendsList;
    public YoutuberController youtuber;
    public GameObject       textNoFriends;
    public Text             day_text;
    public Text             title_text;
    public Text             subtitle_text;
    public Image            iconImage;
    public Image            backgroundDay;
    public Color            pijamaGray=new Color(216, 216, 216, 255);
    /// <summary>
    /// Stripe parity for row colours. Because it is a field and is not reset at the start of a
    /// fill, a new fill carries on the alternation left by the previous one.
    /// </summary>
    private bool            isPairRow=true;
    
    #region Filling

    public void FillData(long idEvent, int posButton, Sprite icon, string title, string subtitle, string day, Color col, UIMobileAgendaBox agendaBox)
    {
        gameObject.SetActive(true);
        // The panel is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        StartCoroutine( cFillData(idEvent, posButton, icon, title, subtitle, day, col, agendaBox) );
    }

    IEnumerator cFillData(long idEvent, int posButton, Sprite icon, string title, string subtitle, string day, Color col, UIMobileAgendaBox agendaBox)
    {
        if (friendsList == null)
        {
            friendsList = new List<GameObject>();
        }
        
        // Hides the agenda box's own info panel while this list is shown.
        if (agendaBox != null && agendaBox.InfoBox != null) 
        {
            agendaBox.InfoBox.SetActive(false);
        }
        if (day_text!=null)
        {
            day_text.text = day;
        }
        if (title_text != null)
        {
            title_text.text = title;
        }
        if (subtitle_text != null)
        {
            subtitle_text.text = subtitle;
        }
        if (iconImage != null)
        {
            iconImage.sprite = icon;
        }
        if (backgroundDay != null)
        {
            backgroundDay.color = col;
        }
        
        //Desactivamos los amigos en la lista
        foreach (GameObject go in friendsList)
        {
            // Hidden rows stay in the pool. GetFriendBox reactivates only as many as the new list
            // needs, so rows left over from a longer previous list stay hidden.
            if (go != null)
            {
                go.SetActive(false);
            }
        }
        
        // An unknown id skips to the error log, but the header and the row hiding above have
        // already been applied.
        DAO.Event eventToDo = DAOExcel.Event.getByid(idEvent);
        if (eventToDo != null)
        {
            //INVITACION
            string[] invFriendsArr;
            string invFriends = eventToDo.Friends_ids;
            invFriendsArr = invFriends.Split('_');
            
            // The event's data record supplies Min_relation. The friend list below is built from
            // that threshold, not from the ids split out of Friends_ids.
            Event_data edata = DAOExcel.Event_data.getByid(eventToDo.Id_event);

            // Iteramos sobre los amigos que hay en el evento
            List<Friend_data> friendis = new List<Friend_data>();
            if (invFriendsArr.Length > 0)
            {
                friendis = FriendData.FindEqualOrBetterThan((FriendData.EFriendRelation)edata.Min_relation);
            }
            // The empty-list placeholder is shown exactly when no friend qualifies.
            textNoFriends.SetActive(friendis.Count <= 0);
            UIMobileFriendBox fBox = null;
            for (int i = 0; i < friendis.Count; i++)
            {
                //IDF = id de la caja en el inspector = de 0 a N según haya que mostrar
                //id = id del youtuber que va en esa página
                GameObject itemOrig = GetFriendBox(i);
                
                // Alternate gray/white
                Color colorRow = Color.white;
                // With the field starting true, rows come out white, gray, white, gray, and so on.
                if (!isPairRow) 
                {
                    colorRow = pijamaGray;
                }
                isPairRow = !isPairRow;
                
                // Mostramos el amigo en la lista
                fBox = itemOrig.GetComponent<UIMobileFriendBox>();
                // The loop waits for each row's Fill before filling the next. Passing true puts
                // the row in invite mode, and posButton and agendaBox are passed through so its
                // invite button targets the right agenda slot.
                yield return StartCoroutine(fBox.Fill(posButton, (int)friendis[i].Youtuber, colorRow, true, agendaBox));
            }
            
            // fBox is non-null only if at least one row was filled, so the gamepad panel is
            // rebuilt only when rows exist.
            if (fBox != null)
            {
                GamepadGUIController.instance.ResetPanel();
            }
        }
        else
        {
            Debug.LogError("UIMobileEventFriends is trying to find eventToDo but not found.");
        }
    }
    
    /// <summary>
    /// Returns the pooled row for index idf, or instantiates and pools a new one when idf reaches
    /// the pool size. Indices arrive in order from 0, so the list never has gaps.
    /// </summary>
    GameObject GetFriendBox(int idf)
    {
        GameObject friendbox;
        if (idf < friendsList.Count)
        {
            friendbox = friendsList[idf];
        }
        else
        {
            friendbox = Instantiate(prefabFriends, Vector3.zero, Quaternion.identity);
            friendsList.Add(friendbox);
        }
        
        // SetParent keeps the world transform by default, so local position, scale and rotation
        // are reset afterwards to seat the row under friendsParent.
        friendbox.transform.SetParent(friendsParent);
        friendbox.transform.localPosition = Vector3.zero;
        friendbox.transform.localScale = Vector3.one;
        friendbox.transform.localRotation = Quaternion.identity;
        friendbox.SetActive(true);
        
        return friendbox;
    }
    
	#endregion

	/// <summary>
	/// Hides the panel only. The pooled rows and their state are kept for the next FillData.
	/// </summary>
	public void OnCloseFriends()
	{
		Debug.Log("OnCloseFriends");
		gameObject.SetActive(false);
	}
	
}
