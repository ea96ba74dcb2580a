using System;
using UnityEngine;
using DAO;

public class InstrumentDAO
{
    /// <summary>
    /// The instruments, valued with their id in Instrument_data
    /// </summary>
    public enum Instrument
    {
        Micro1 = 1,
        Micro2 = 2,
        GuitarAcoustic1 = 3,
        Bass1 = 4,
        Drums1 = 5,
        Keyboard1 = 6
    }

    /// <summary>
    /// The families of instruments, in the order of the music skills (YoutuberSkillDAO.SkillType)
    /// </summary>
    public enum InstrumentFamilyType
    {
        Micros = 0,
        Guitars = 1,
        Basses = 2,
        Drums = 3,
        Keyboards = 4,
        Groovebox = 5,
        Horns = 6,
        Strings = 7
    }

    //Adecuacion (0-5) de cada familia de instrumento a cada genero musical (MusicLibraryDAO.MusicSongGenre: Pop, Rock, HipHop, Electronica, Indie, Jazz)
    static int[,] genre_adecuation = new int[,]
    {
        { 5, 4, 5, 3, 4, 4 },   // Micros
        { 3, 5, 1, 1, 5, 3 },   // Guitars
        { 3, 5, 3, 2, 4, 5 },   // Basses
        { 3, 5, 4, 2, 4, 4 },   // Drums
        { 4, 2, 2, 4, 3, 5 },   // Keyboards
        { 4, 1, 5, 5, 2, 1 },   // Groovebox
        { 2, 2, 3, 1, 2, 5 },   // Horns
        { 3, 2, 1, 1, 4, 3 }    // Strings
    };

    //Tecnicas por familia: la fila Video_instrument_tactic de una tecnica aprendida tiene de id familia * TacticsPerFamily + tecnica
    const int TacticsPerFamily = 100;

    //Clave en Player_data del estado de compra de un instrumento
    const string KeyOwned = "instrument_owned_";

    static Instrument_datas _instruments;

    /// <summary>
    /// Reads the instruments of the store again
    /// </summary>
    public static void Init()
    {
        _instruments = new Instrument_datas();
        _instruments.FillData(null, delegate (Instrument_data x, Instrument_data y)
        {
            int family = x.Instrument_family.CompareTo(y.Instrument_family);
            return family != 0 ? family : x.Price.CompareTo(y.Price);
        });
    }

    public static Instrument_datas GetAllInstruments()
    {
        if (_instruments == null)
        {
            Init();
        }
        Instrument_datas list = new Instrument_datas();
        list.AddRange(_instruments);
        return list;
    }

    public static Instrument_data GetInstrument(long id)
    {
        return DAOExcel.Instrument_data.getByid(id);
    }

    public static string GetInstrumentName(Instrument instrument)
    {
        return LocaleManager.getLiteral("instrument_name_" + instrument.ToString().ToLower());
    }

    public static string GetFamilyName(InstrumentFamilyType family)
    {
        return LocaleManager.getLiteral("instrument_family_" + family.ToString().ToLower());
    }

    public static Sprite GetInstrumentImage(Instrument_data instrument)
    {
        if (instrument == null)
        {
            return null;
        }
        return Resources.Load<Sprite>("GUI/Musica/Instruments/" + ((Instrument)instrument.Id).ToString());
    }

    //Adecuacion del instrumento al genero, de 0 a 5
    public static int GetGenreAdecuation(Instrument_data instrument, long genre)
    {
        if (instrument == null)
        {
            return 0;
        }
        int family = (int)instrument.Instrument_family;
        int column = (int)genre - (int)MusicLibraryDAO.MusicSongGenre.Pop;
        if (family < 0 || family >= genre_adecuation.GetLength(0) || column < 0 || column >= genre_adecuation.GetLength(1))
        {
            return 0;
        }
        return genre_adecuation[family, column];
    }

    //La version mejor (la siguiente mas cara) de la misma familia
    public static Instrument_data GetNextInstrument(long id)
    {
        Instrument_data current = GetInstrument(id);
        if (current == null)
        {
            return null;
        }
        Instrument_data next = null;
        foreach (Instrument_data ins in GetAllInstruments())
        {
            if (ins.Instrument_family == current.Instrument_family && ins.Id != current.Id && ins.Price > current.Price
                && (next == null || ins.Price < next.Price))
            {
                next = ins;
            }
        }
        return next;
    }

    public static StoreDAO.PuchaseState IsInstrumentOwnedState(int id)
    {
        return PlayerDataDAO.GetPurchaseState(KeyOwned + id);
    }

    public static bool IsInstrumentOwned(int id)
    {
        return IsInstrumentOwnedState(id) == StoreDAO.PuchaseState.Purchased;
    }

    public static void SetInstrumentOwnedState(int id, StoreDAO.PuchaseState state)
    {
        PlayerDataDAO.SetPurchaseState(KeyOwned + id, state);
    }

    //Comprado en la tienda: llega por mensajero
    public static void PurchaseInstrument(Instrument_data instrument)
    {
        SetInstrumentOwnedState((int)instrument.Id, StoreDAO.PuchaseState.Delivering);
        Engine.Get().narrativa.OnNewInstrumentPurchasedEvent((Instrument)instrument.Id);
    }

    //Instrumentos que tenemos en casa en el estado indicado
    public static Instrument_datas GetPhysicalOwnedInstruments(StoreDAO.PuchaseState state = StoreDAO.PuchaseState.Purchased)
    {
        Instrument_datas list = GetAllInstruments();
        list.RemoveAll(o => IsInstrumentOwnedState((int)o.Id) != state);
        return list;
    }

    //Todos los que tenemos o estan en camino
    public static Instrument_datas GetAllOwnedInstruments()
    {
        Instrument_datas list = GetAllInstruments();
        list.RemoveAll(o => IsInstrumentOwnedState((int)o.Id) == StoreDAO.PuchaseState.NotOwned);
        return list;
    }

    //Los que nunca hemos comprado
    public static Instrument_datas GetALLNotOwnedInstruments()
    {
        Instrument_datas list = GetAllInstruments();
        list.RemoveAll(o => IsInstrumentOwnedState((int)o.Id) != StoreDAO.PuchaseState.NotOwned);
        return list;
    }

    //Los que estan a la venta para nosotros: no los tenemos y tocamos ya algun instrumento de su familia o es el primero de ella
    public static Instrument_datas GetActiveNotOwnedInstruments()
    {
        Instrument_datas owned = GetAllOwnedInstruments();
        Instrument_datas list = GetALLNotOwnedInstruments();
        list.RemoveAll(delegate (Instrument_data o)
        {
            Instrument_data previous = null;
            foreach (Instrument_data ins in GetAllInstruments())
            {
                if (ins.Instrument_family == o.Instrument_family && ins.Price < o.Price)
                {
                    previous = ins;
                }
            }
            return previous != null && owned.Find(w => w.Id == previous.Id) == null;
        });
        return list;
    }

    //La familia en la que mas habilidad tiene el jugador
    public static InstrumentFamilyType getFavouriteInstrumentFamily()
    {
        Youtuber_skills skills = YoutuberSkillDAO.getAllYoutuberSkills(Engine.Get().youtuber.GetID());
        Youtuber_skill best = null;
        foreach (Youtuber_skill skill in skills)
        {
            if (skill.Skill_type <= (long)InstrumentFamilyType.Strings && (best == null || skill.Skill_amount > best.Skill_amount))
            {
                best = skill;
            }
        }
        return best != null ? (InstrumentFamilyType)best.Skill_type : InstrumentFamilyType.Micros;
    }

    public static Video_instrument_tactics getInstrumentTacticsRecorded(int family)
    {
        Video_instrument_tactics list = new Video_instrument_tactics();
        list.FillData(o => o.Id / TacticsPerFamily == family, (x, y) => x.Tecnica_num.CompareTo(y.Tecnica_num));
        return list;
    }

    public static void insertInstrumentTacticRecorded(int family, int tacticNum)
    {
        Video_instrument_tactic tactic = new Video_instrument_tactic();
        tactic.Id = family * TacticsPerFamily + tacticNum;
        tactic.Tecnica_num = tacticNum;
        tactic.Save();
    }
}
