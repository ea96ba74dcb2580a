using System;
using UnityEngine;
using DAO;

public class GamingPlatformDAO
{
    /// <summary>
    /// The platforms the house can hold, valued with their id in Gaming_platform.
    /// 1, 2, 5 and 6 were the phones of old saves (now technology items).
    /// </summary>
    public enum GamingPlatform
    {
        MobileNokia = 1,
        MobileBlackberry = 2,
        ConsoleB1G2 = 3,
        ConsoleB2G2 = 4,
        MobileSamsung = 5,
        MobileIphone = 6,
        ConsoleB3G2 = 7,
        TabletB4G1 = 8,
        ConsoleB1G3 = 9,
        PC = 32
    }

    // Player_data keys: the platform on the table of each PC zone and the zone a platform was bought for
    const string KeyActive = "gaming_platform_active_";
    const string KeyGroup = "gaming_platform_group_";

    static Gaming_platforms _platforms;

    /// <summary>
    /// Forgets the platforms read, for a new engine
    /// </summary>
    public static void ResetPlatforms()
    {
        _platforms = null;
    }

    public static Gaming_platforms GetAllPlatforms()
    {
        if (_platforms == null)
        {
            _platforms = new Gaming_platforms();
            _platforms.GetAll();
        }
        Gaming_platforms list = new Gaming_platforms();
        list.AddRange(_platforms);
        return list;
    }

    public static Gaming_platform GetPlatformById(long id)
    {
        return DAOExcel.Gaming_platform.getByid(id);
    }

    //nombre del enum de la plataforma, el que usan los literales (console_name_...)
    public static string GetConsoleEnumName(long id)
    {
        if (Enum.IsDefined(typeof(GamingPlatform), (int)id))
        {
            return ((GamingPlatform)id).ToString();
        }
        Gaming_platform platform = GetPlatformById(id);
        return platform != null ? platform.Name : string.Empty;
    }

    public static Sprite GetPlatformImage(Gaming_platform platform)
    {
        if (platform == null)
        {
            return null;
        }
        return Resources.Load<Sprite>("GUI/Consoles/" + GetConsoleEnumName(platform.Id));
    }

    //Plataformas compradas en el estado indicado
    public static Gaming_platforms_owneds GetPlatformsOwned(StoreDAO.PuchaseState state = StoreDAO.PuchaseState.Purchased)
    {
        Gaming_platforms_owneds list = new Gaming_platforms_owneds();
        list.FillData(delegate (Gaming_platforms_owned o) { return o.Purchasestate == (long)state; });
        return list;
    }

    public static Gaming_platforms_owned GetPlatformOwned(GamingPlatform platform)
    {
        Gaming_platforms_owneds list = new Gaming_platforms_owneds();
        list.FillData(delegate (Gaming_platforms_owned o) { return o.Id_platform == (long)platform; }, null, 1);
        return list.Count > 0 ? list[0] : null;
    }

    public static StoreDAO.PuchaseState isGamingPlatformOwned(int id)
    {
        Gaming_platforms_owned owned = GetPlatformOwned((GamingPlatform)id);
        if (owned == null)
        {
            return IsPhoneOwned((GamingPlatform)id) ? StoreDAO.PuchaseState.Purchased : StoreDAO.PuchaseState.NotOwned;
        }
        return (StoreDAO.PuchaseState)owned.Purchasestate;
    }

    //La plataforma de un movil es el movil del jugador (Engine.RepairPreviousDatabaseState)
    static bool IsPhoneOwned(GamingPlatform platform)
    {
        switch (platform)
        {
            case GamingPlatform.MobileNokia:
                return TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Nokia);
            case GamingPlatform.MobileBlackberry:
                return TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Blackberry);
            case GamingPlatform.MobileSamsung:
                return TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Samsung);
            case GamingPlatform.MobileIphone:
                return TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Iphone);
        }
        return false;
    }

    public static void setPlatformOwnedState(int id, StoreDAO.PuchaseState state)
    {
        Gaming_platforms_owned owned = GetPlatformOwned((GamingPlatform)id);
        if (owned == null)
        {
            owned = new Gaming_platforms_owned();
            owned.Id_platform = id;
        }
        owned.Purchasestate = (long)state;
        owned.Save();
    }

    //Compra de una consola que llega por mensajero a la zona (grupo) indicada
    public static void PurchaseConsole(int id, int group)
    {
        setPlatformOwnedState(id, StoreDAO.PuchaseState.Delivering);
        PlayerDataDAO.Set(KeyGroup + id, group.ToString());
    }

    //Compra de una consola que ya esta en casa (el PC)
    public static void PurchaseConsoleImmeadiate(int id, int group)
    {
        setPlatformOwnedState(id, StoreDAO.PuchaseState.Purchased);
        PlayerDataDAO.Set(KeyGroup + id, group.ToString());
    }

    //La consola entregada queda instalada en su grupo
    public static void SetConsoleCompleted(int id, int group)
    {
        if (GetPlatformOwned((GamingPlatform)id) == null)
        {
            return;
        }
        setPlatformOwnedState(id, StoreDAO.PuchaseState.Purchased);
        PlayerDataDAO.Set(KeyGroup + id, group.ToString());
    }

    //La plataforma que queda sobre la mesa del grupo
    public static void SetActive(GamingPlatform platform, int group)
    {
        PlayerDataDAO.Set(KeyActive + group, ((int)platform).ToString());
    }

    public static Gaming_platforms GetAllPlatformsNotOwned()
    {
        Gaming_platforms list = GetAllPlatforms();
        list.RemoveAll(delegate (Gaming_platform o)
        {
            return o.Platform_type == (long)Gaming_platform.TypeofPlatform.Service
                || o.Platform_type == (long)Gaming_platform.TypeofPlatform.PC
                || o.Is_mobile == 1
                || isGamingPlatformOwned((int)o.Id) != StoreDAO.PuchaseState.NotOwned;
        });
        return list;
    }

    //La proxima plataforma que se anuncia con tiempo para organizar su presentacion
    public static Gaming_platform GetNextPlatformPresentation()
    {
        float from = Engine.Get().current_day + 7;
        Gaming_platforms list = new Gaming_platforms();
        list.FillData(delegate (Gaming_platform o) { return o.Anounce_date >= from; },
            delegate (Gaming_platform x, Gaming_platform y) { return x.Anounce_date.CompareTo(y.Anounce_date); }, 1);
        return list.Count > 0 ? list[0] : null;
    }

    //Consolas retiradas que tenemos
    public static Gaming_platforms GetRetroOwned()
    {
        Gaming_platforms list = GetRetro();
        list.RemoveAll(o => isGamingPlatformOwned((int)o.Id) == StoreDAO.PuchaseState.NotOwned);
        return list;
    }

    //Consolas retiradas que aun se pueden comprar de segunda mano
    public static Gaming_platforms GetRetroNotOwned()
    {
        Gaming_platforms list = GetRetro();
        list.RemoveAll(o => isGamingPlatformOwned((int)o.Id) != StoreDAO.PuchaseState.NotOwned);
        return list;
    }

    static Gaming_platforms GetRetro()
    {
        float day = Engine.Get().current_day;
        Gaming_platforms list = new Gaming_platforms();
        list.FillData(delegate (Gaming_platform o)
        {
            return o.Retire_date <= day && o.Platform_type == (long)Gaming_platform.TypeofPlatform.Console;
        });
        return list;
    }
}
