using DAO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Basicamente es una de las tabs que se randerizan en la pantalla de informacion de los canales,
/// Es una clase que se extiende para cada pantalla
/// </summary>
public class UIChannelScreenSection : MonoBehaviour
{
	//--- MEMBERS ---

	//--- PROPERTIES ---

	//--- EVENTS ---

	//--- METHODS ---

	//--- STATICS ---

	        
	public bool force_update =false;

	/// <summary>
	/// El fill es bastante autoexplicativo se tiene los datos de el canal para escogerlos como queremos
	/// </summary>
	/// <param name="channel">el channel escogido</param>
	/// <param name="findInfraction"></param>
    public virtual void FillData(Channel channel, bool findInfraction = false)
    {
    }
}
