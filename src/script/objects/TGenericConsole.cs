using UnityEngine;

/// <summary>
/// A device of a PC zone (group) the youtuber records with: consoles, tablets, handhelds, mobiles and the PC.
/// Its platform is the gaming platform it plays.
/// </summary>
public class TGenericConsole : TActionObject
{
    [Header("Generic console")]
    public GamingPlatformDAO.GamingPlatform platform;
    public CameraWebCamRealtimeRT cameraWebRT;

    [HideInInspector]
    public float price;

    public override void Start()
    {
        base.Start();
        if (string.IsNullOrEmpty(literalName))
        {
            DAO.Gaming_platform data = DAO.DAOExcel.Gaming_platform.getByid((long)platform);
            literalName = data != null ? data.Name : platform.ToString();
        }
    }

    public override CameraWebCamRealtimeRT GetCameraWebcamController()
    {
        if (cameraWebRT != null)
        {
            return cameraWebRT;
        }
        return base.GetCameraWebcamController();
    }

    /// <summary>
    /// A device is used from the video it records; the PC has its own menu
    /// </summary>
    public override bool CheckOutline()
    {
        return false;
    }

    /// <summary>
    /// Loads the price of a new device like this one: the PC case owned in this zone, or the platform
    /// </summary>
    public void loadPrice()
    {
        DAO.Technology_owneds owned = new DAO.Technology_owneds();
        owned.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Active == 1 && o.Id_group == GetGroup());
        for (int i = 0; i < owned.Count; i++)
        {
            DAO.Technology_item item = DAO.DAOExcel.Technology_item.getByid(owned[i].Id_technology);
            if (item != null && item.Model == (long)TechnologyDAO.EMODEL.PC)
            {
                price = item.Price;
                return;
            }
        }

        DAO.Gaming_platform data = DAO.DAOExcel.Gaming_platform.getByid((long)platform);
        if (data != null)
        {
            price = data.Price;
        }
    }
}
