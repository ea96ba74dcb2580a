/*
 * Serializable record for one boost: its kind, price, reward, level, house and a motivation flag,
 * all set at once by the single constructor.
 */
using System;
///<summary>
///Auto generated class for entity: boost.
///</summary>
[Serializable]
public class BoostData
{
    #region constants
    public enum TYPE { Coffee, RedBalls, CokeAin}
    #endregion
    #region datamembers
    public BoostData.TYPE type;
    public float price;
    public float boost_reward;
    public int level;
    public int house;
    public bool motivation;
    #endregion
    #region constructors
    /// <summary>
    /// Each argument goes to the field of the same role; _reward lands in boost_reward.
    /// </summary>
    public BoostData(BoostData.TYPE _type, float _price, float _reward, int _level, int _house, bool _motivation)
    {
        type = _type;
        price = _price;
        boost_reward = _reward;
        level = _level;
        house = _house;
        motivation = _motivation;
    }
    #endregion
}
