using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Script para añadir en los distintos botones comunes a todas las redes sociales para eventos relacionados con ellos:
/// al poner el cursor encima: Se muestra el panel de la red con todo lo que puede ganar el jugador al comprar el boost
/// </summary>
public class UINetworkGenericButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Both pointer handlers do nothing when no network is assigned, so the button also works
    /// without one.
    /// </summary>
    public UIBoxNetwork network;
    [HideInInspector]public string legendText;
    /// <summary>
    /// Cuando el jugador pone el cursor encima: Se muestra el panel de la red con todo lo que puede ganar el jugador al comprar el boost
    /// </summary>
    /// <param name="data">Datos relacionados con el evento</param>
    public void OnPointerEnter(PointerEventData data)
    {
		if(network!=null)network.OnEntrando();
    }

    /// <summary>
    /// Cuando el jugador quita el cursor de encima: se oculta el panel de la red
    /// </summary>
    /// <param name="data"></param>
    public void OnPointerExit(PointerEventData data)
    {
        if(network!=null)network.OnSaliendo();
    }
}
