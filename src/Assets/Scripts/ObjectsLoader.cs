using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DAO;

/// <summary>
/// Sets up the objects of the house from what the player owns: the PCs and their parts of each zone, the
/// consoles, the instruments and the kitchen utensils show only when owned, and the ghost PC of a zone with none.
/// It also hands out the places several youtubers share: the seats of the music zone and the cooking places of
/// the collaborators.
/// </summary>
public class ObjectsLoader
{
    List<TComputer> computers = new List<TComputer>();
    List<TComputerPart> computerParts = new List<TComputerPart>();
    List<TGenericConsole> consoles = new List<TGenericConsole>();
    Dictionary<TGenericConsole, Transform> consoleDestinies = new Dictionary<TGenericConsole, Transform>();
    List<TGenericInstrument> instruments = new List<TGenericInstrument>();
    List<TGenericUtensilio> utensilios = new List<TGenericUtensilio>();
    List<TBasicPCBuyer> freeGhosts = new List<TBasicPCBuyer>();
    Dictionary<int, TBasicPCBuyer> ghosts = new Dictionary<int, TBasicPCBuyer>();
    List<ObjectsLoaderMusic_SeatDefinition> musicSeats = new List<ObjectsLoaderMusic_SeatDefinition>();
    Dictionary<Transform, PlayerStateManager> cocinaSeats = new Dictionary<Transform, PlayerStateManager>();
    Dictionary<int, GameObject> decorations = new Dictionary<int, GameObject>();

    /// <summary>
    /// Finds the objects of the house scene (shown or not) and shows those the player owns.
    /// </summary>
    public IEnumerator InitScene()
    {
        computers.Clear();
        computerParts.Clear();
        consoles.Clear();
        consoleDestinies.Clear();
        instruments.Clear();
        utensilios.Clear();
        freeGhosts.Clear();
        ghosts.Clear();
        musicSeats.Clear();
        cocinaSeats.Clear();
        decorations.Clear();

        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            computers.AddRange(root.GetComponentsInChildren<TComputer>(true));
            computerParts.AddRange(root.GetComponentsInChildren<TComputerPart>(true));
            foreach (TGenericConsole console in root.GetComponentsInChildren<TGenericConsole>(true))
            {
                if (console is TComputer)
                {
                    continue;
                }
                consoles.Add(console);
                consoleDestinies[console] = console.transform.parent;
            }
            instruments.AddRange(root.GetComponentsInChildren<TGenericInstrument>(true));
            utensilios.AddRange(root.GetComponentsInChildren<TGenericUtensilio>(true));
            musicSeats.AddRange(root.GetComponentsInChildren<ObjectsLoaderMusic_SeatDefinition>(true));
            foreach (TBasicPCBuyer ghost in root.GetComponentsInChildren<TBasicPCBuyer>(true))
            {
                ghost.gameObject.SetActive(false);
                freeGhosts.Add(ghost);
            }
        }
        yield return null;

        ReUpdateTech();
        ReUpdateConsoles();
        yield return null;

        foreach (TGenericInstrument instrument in instruments)
        {
            ReUpdateInstrument(instrument);
        }
        foreach (TGenericUtensilio utensilio in utensilios)
        {
            ReUpdateCocinaUtensilio(utensilio, false);
        }

        //an instrument with no seat of the music zone plays from its own place
        if (musicSeats.Count == 0)
        {
            foreach (TGenericInstrument instrument in instruments)
            {
                GameObject go = new GameObject("music_seat_" + instrument.name);
                go.transform.SetParent(instrument.transform, false);
                ObjectsLoaderMusic_SeatDefinition seat = go.AddComponent<ObjectsLoaderMusic_SeatDefinition>();
                seat.positionActive = instrument.trStart != null ? instrument.trStart : instrument.transform;
                seat.positionPasive = instrument.trDuoPassive != null ? instrument.trDuoPassive : seat.positionActive;
                musicSeats.Add(seat);
            }
        }
        yield return null;
    }

    #region tech

    /// <summary>
    /// Shows the PC of each zone whose case the player owns, and the parts he has put in it.
    /// </summary>
    public void ReUpdateTech()
    {
        Technology_owneds owned = new Technology_owneds();
        owned.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Active == 1);

        foreach (TComputer computer in computers)
        {
            if (computer == null) continue;
            int group = computer.GetGroup();
            bool hasPC = owned.Exists(o => o.Id_group == group && IsModel(o.Id_technology, (long)TechnologyDAO.EMODEL.PC));
            if (hasPC)
            {
                computer.gameObject.SetActive(true);
                DisableGhostAt(group);
            }
        }
        foreach (TComputerPart part in computerParts)
        {
            if (part == null || part.id <= 0) continue;
            int group = part.GetGroup();
            part.gameObject.SetActive(owned.Exists(o => o.Id_group == group && o.Id_technology == part.id));
        }
        //each shown PC knows whether it has all its parts now, and its case's lifetime
        foreach (TComputer computer in computers)
        {
            if (computer != null && computer.gameObject.activeSelf)
            {
                computer.UpdateIsComplete();
            }
        }
    }

    static bool IsModel(long id_technology, long model)
    {
        Technology_item item = DAOExcel.Technology_item.getByid(id_technology);
        return item != null && item.Model == model;
    }

    /// <summary>
    /// A delivered piece of technology takes its place in the PC zone.
    /// </summary>
    public void FinishTechColocation(int pc_group, Technology_item tech, GameObject goItem)
    {
        if (goItem != null)
        {
            TComputerPart part = goItem.GetComponent<TComputerPart>();
            if (part != null)
            {
                part.group = pc_group;
                if (tech != null)
                {
                    part.id = (int)tech.Id;
                }
                if (!computerParts.Contains(part))
                {
                    computerParts.Add(part);
                }
            }
            goItem.SetActive(true);
        }
        ReUpdateTech();
    }

    /// <summary>
    /// The ghost PC of a zone with no PC: clicking it buys a basic one.
    /// </summary>
    public TBasicPCBuyer EnableGhostAt(int zone)
    {
        TBasicPCBuyer ghost;
        if (!ghosts.TryGetValue(zone, out ghost) || ghost == null)
        {
            freeGhosts.RemoveAll(g => g == null);
            if (freeGhosts.Count > 0)
            {
                ghost = freeGhosts[0];
                freeGhosts.RemoveAt(0);
            }
            else
            {
                GameObject go = new GameObject("ghost_pc_" + zone);
                TComputer computer = computers.Find(c => c != null && c.GetGroup() == zone);
                if (computer != null)
                {
                    go.transform.SetParent(computer.transform.parent, false);
                    go.transform.position = computer.transform.position;
                    go.transform.rotation = computer.transform.rotation;
                }
                go.SetActive(false);
                ghost = go.AddComponent<TBasicPCBuyer>();
                if (Game.instance.ghosts == null)
                {
                    Game.instance.ghosts = new List<GameObject>();
                }
                Game.instance.ghosts.Add(go);
            }
            ghosts[zone] = ghost;
        }
        ghost.gameObject.SetActive(true);
        return ghost;
    }

    public void DisableGhostAt(int zone)
    {
        TBasicPCBuyer ghost;
        if (ghosts.TryGetValue(zone, out ghost) && ghost != null)
        {
            ghost.gameObject.SetActive(false);
        }
    }

    #endregion

    #region consoles

    /// <summary>
    /// Shows the consoles of the platforms the player owns.
    /// </summary>
    public void ReUpdateConsoles()
    {
        foreach (TGenericConsole console in consoles)
        {
            if (console == null || console is TMobile) continue;
            bool owned = GamingPlatformDAO.isGamingPlatformOwned((int)console.platform) == StoreDAO.PuchaseState.Purchased;
            console.gameObject.SetActive(owned);
        }
    }

    /// <summary>
    /// Where the console of the platform goes back to when the player leaves it: its place on the table.
    /// </summary>
    public Transform GetConsoleDestiny(Gaming_platforms_owned gp_owned)
    {
        if (gp_owned == null)
        {
            return null;
        }
        foreach (KeyValuePair<TGenericConsole, Transform> destiny in consoleDestinies)
        {
            if (destiny.Key != null && (long)destiny.Key.platform == gp_owned.Id_platform)
            {
                return destiny.Value;
            }
        }
        return null;
    }

    #endregion

    #region music

    public void ReUpdateInstrument(TGenericInstrument instrument)
    {
        if (instrument == null)
        {
            return;
        }
        if (!instruments.Contains(instrument))
        {
            instruments.Add(instrument);
        }
        bool owned = InstrumentDAO.IsInstrumentOwnedState((int)instrument.instrument) == StoreDAO.PuchaseState.Purchased;
        instrument.gameObject.SetActive(owned);
    }

    /// <summary>
    /// Whether a seat of the music zone is free (for the instrument, the one closest to it).
    /// </summary>
    public bool CheckFreeMusicSeat(TGenericInstrument instrument)
    {
        musicSeats.RemoveAll(s => s == null);
        return musicSeats.Exists(s => s.user == null);
    }

    /// <summary>
    /// The seat the player plays the instrument from: the one he has, or the free seat closest to the instrument.
    /// </summary>
    public ObjectsLoaderMusic_SeatDefinition GetFreeMusicSeat(PlayerStateManager manager, TGenericInstrument instrument)
    {
        musicSeats.RemoveAll(s => s == null);
        ObjectsLoaderMusic_SeatDefinition seat = musicSeats.Find(s => s.user == manager && manager != null);
        if (seat != null)
        {
            return seat;
        }
        float best = float.MaxValue;
        foreach (ObjectsLoaderMusic_SeatDefinition s in musicSeats)
        {
            if (s.user != null) continue;
            float distance = instrument != null ? Vector3.Distance(s.transform.position, instrument.transform.position) : 0f;
            if (distance < best)
            {
                best = distance;
                seat = s;
            }
        }
        if (seat != null)
        {
            seat.user = manager;
        }
        return seat;
    }

    public void ReturnAndSetFreeMusicSeat(PlayerStateManager manager, ObjectsLoaderMusic_SeatDefinition seat)
    {
        if (seat != null && (seat.user == manager || seat.user == null))
        {
            seat.user = null;
        }
    }

    #endregion

    #region cooking

    /// <summary>
    /// Shows the kitchen utensils the player owns (the chef desk is always there); a delivered one shows at once.
    /// </summary>
    public void ReUpdateCocinaUtensilio(TGenericUtensilio utensilio, bool delivered)
    {
        if (utensilio == null)
        {
            return;
        }
        if (!utensilios.Contains(utensilio))
        {
            utensilios.Add(utensilio);
        }
        if (utensilio is TChefDesk)
        {
            utensilio.gameObject.SetActive(true);
            return;
        }
        bool owned = delivered || UtensilioDAO.IsUtensilioOwnedState((int)utensilio.utensilio) == StoreDAO.PuchaseState.Purchased;
        utensilio.gameObject.SetActive(owned);
        if (owned && utensilio.trStart != null && !cocinaSeats.ContainsKey(utensilio.trStart))
        {
            cocinaSeats.Add(utensilio.trStart, null);
        }
    }

    public bool CheckFreeCocinaSeat_Collaborator()
    {
        foreach (KeyValuePair<Transform, PlayerStateManager> seat in cocinaSeats)
        {
            if (seat.Key != null && seat.Value == null && seat.Key.gameObject.activeInHierarchy)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A free cooking place of the kitchen for the collaborator, who keeps it until he gives it back.
    /// </summary>
    public Transform GetFreeCocinaSeat_Collaborator(PlayerStateManager manager)
    {
        Transform free = null;
        foreach (KeyValuePair<Transform, PlayerStateManager> seat in cocinaSeats)
        {
            if (seat.Key == null) continue;
            if (seat.Value == manager)
            {
                return seat.Key;
            }
            if (free == null && seat.Value == null && seat.Key.gameObject.activeInHierarchy)
            {
                free = seat.Key;
            }
        }
        if (free != null)
        {
            cocinaSeats[free] = manager;
        }
        return free;
    }

    public void ReturnAndSetFreeCocinaSeat_Collaborator(PlayerStateManager manager)
    {
        List<Transform> held = new List<Transform>();
        foreach (KeyValuePair<Transform, PlayerStateManager> seat in cocinaSeats)
        {
            if (seat.Value == manager)
            {
                held.Add(seat.Key);
            }
        }
        foreach (Transform seat in held)
        {
            cocinaSeats[seat] = null;
        }
    }

    #endregion

    /// <summary>
    /// A delivered decoration takes its place in the house.
    /// </summary>
    public void FinishDecorationColocation(int deco_id, GameObject goItem)
    {
        if (goItem == null)
        {
            return;
        }
        GameObject previous;
        if (decorations.TryGetValue(deco_id, out previous) && previous != null && previous != goItem)
        {
            Object.Destroy(previous);
        }
        goItem.name = "decoration_" + deco_id;
        goItem.SetActive(true);
        decorations[deco_id] = goItem;
    }
}
