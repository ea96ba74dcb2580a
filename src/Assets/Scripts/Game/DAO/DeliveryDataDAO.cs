/*
 * Writes, finds and closes Delivery_data rows for the current savegame. Each public Add method
 * passes its item's Id and a second reference (group, amount or 0) to AddDelivery. AddDelivery
 * saves the row and also appends it to the engine delivery system's dailyDeliveries list.
 * CompleteDelivery prefers that in-memory object, so the list and the stored row both end up with
 * Delivered 1. The two getters read unfinished rows by day, one of them limited to rows due by
 * today.
 */
using UnityEngine;
using DAO;

// What the player bought and is on its way home: Delivery_data rows of DeliverySystem.Item.TYPE, Delivered 0 until opened.
public class DeliveryDataDAO
{
    /// <summary>
    /// The row is saved before it joins dailyDeliveries; without an engine or a delivery system it
    /// is only stored.
    /// </summary>
    private static Delivery_data AddDelivery(DeliverySystem.Item.TYPE type, long reference1, long reference2, float day)
    {
        Delivery_data delivery = new Delivery_data();
        delivery.Id_savegame = Engine.GetSavegame();
        delivery.Type = (long)type;
        delivery.Reference_id1 = reference1;
        delivery.Reference_id2 = reference2;
        delivery.Delivery_day = day;
        delivery.Delivered = 0;
        delivery.Save();

        Engine engine = Engine.Get();
        if (engine != null && engine.deliverySystem != null && engine.deliverySystem.dailyDeliveries != null)
        {
            engine.deliverySystem.dailyDeliveries.Add(delivery);
        }
        return delivery;
    }

    public static Delivery_data AddConsoleDelivery(Gaming_platform platform, int group, float day)
    {
        // Reference_id1 is the platform Id and Reference_id2 the group.
        return AddDelivery(DeliverySystem.Item.TYPE.CONSOLE, platform.Id, group, day);
    }

    public static Delivery_data AddGameDelivery(Gaming_game game, float day)
    {
        return AddDelivery(DeliverySystem.Item.TYPE.GAME, game.Id, 0, day);
    }

    public static Delivery_data AddSongDelivery(Music_song song, float day)
    {
        return AddDelivery(DeliverySystem.Item.TYPE.SONG, song.Id, 0, day);
    }

    public static Delivery_data AddRecetaDelivery(Cocina_receta receta, float day)
    {
        return AddDelivery(DeliverySystem.Item.TYPE.RECETA, receta.Id, 0, day);
    }

    public static Delivery_data AddInstrumentDelivery(Instrument_data instrument, int amount, float day)
    {
        // For instruments and utensils, Reference_id2 carries the quantity; kinds that deliver a
        // single item put 0 there.
        return AddDelivery(DeliverySystem.Item.TYPE.INSTRUMENT, instrument.Id, amount, day);
    }

    public static Delivery_data AddUtensilioDelivery(Cocina_utensilio_data utensilio, int amount, float day)
    {
        return AddDelivery(DeliverySystem.Item.TYPE.UTENSILIO, utensilio.Id, amount, day);
    }

    public static Delivery_data AddTechDelivery(int id_tech, int group, float day)
    {
        return AddDelivery(DeliverySystem.Item.TYPE.TECH, id_tech, group, day);
    }

    public static Delivery_data AddDecoDelivery(int id_decoration, float day)
    {
        return AddDelivery(DeliverySystem.Item.TYPE.DECORATION, id_decoration, 0, day);
    }

    /// <summary>
    /// Every pending row, due or not, earliest day first.
    /// </summary>
    public static Delivery_datas GetNotDelivered()
    {
        long savegame = Engine.GetSavegame();
        Delivery_datas list = new Delivery_datas();
        list.FillData(o => o.Id_savegame == savegame && o.Delivered == 0, (a, b) => a.Delivery_day.CompareTo(b.Delivery_day));
        return list;
    }

    // the boxes that arrived and were not opened
    public static Delivery_datas GetDeliveriesNotOpened()
    {
        long savegame = Engine.GetSavegame();
        // With no engine, today counts as day 0, so only rows due by day 0 match.
        float today = Engine.Get() != null ? Engine.Get().current_day : 0;
        Delivery_datas list = new Delivery_datas();
        list.FillData(o => o.Id_savegame == savegame && o.Delivered == 0 && o.Delivery_day <= today, (a, b) => a.Delivery_day.CompareTo(b.Delivery_day));
        return list;
    }

    // the box was opened; the row handed back is the delivery system's own when it has it
    public static Delivery_data CompleteDelivery(int id_delivery)
    {
        // Searching dailyDeliveries first updates the very object the delivery system holds; the
        // table is read by Id only if that fails. An unknown Id returns null and changes nothing,
        // and a second call just leaves Delivered at 1.
        Delivery_data delivery = null;
        Engine engine = Engine.Get();
        if (engine != null && engine.deliverySystem != null && engine.deliverySystem.dailyDeliveries != null)
        {
            delivery = engine.deliverySystem.dailyDeliveries.Find(o => o.Id == id_delivery);
        }
        if (delivery == null)
        {
            delivery = DAOExcel.Delivery_data.getByid(id_delivery);
        }
        if (delivery == null)
            return null;

        delivery.Delivered = 1;
        delivery.Save();
        return delivery;
    }
}
