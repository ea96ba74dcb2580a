/*
 * Declares only an enum of purchase states, numbered from Catalog (0) to NotOwned (5).
 */
using UnityEngine;
using DAO;

public class StoreDAO {

    public StoreDAO() {

    }
    public enum PuchaseState {
        Catalog = 0,
        Preordered = 1,
        Delivering = 2,
        Delivered = 3,
        Purchased = 4,
        NotOwned = 5
    }
}
