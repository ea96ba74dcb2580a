/*
 * A clickable marker with a single purchase entry. Choosing that entry closes the menu and passes
 * the data set by SetData to the callback set by SetCallback. Each update makes it pulse in scale.
 */
using UnityEngine;
using UnityEngine.Events;

public class TBasicPCBuyer : TActionObject
{
    float scale;
    int group;
    Game.OnPositionChose callback;
    object data;

    public override void Awake()
    {
        base.Awake();
        hasUpdate = true;
    }

    public void OnDestroy()
    {
        
    }

    public void SetCallback(Game.OnPositionChose _callback)
    {
        callback = _callback;
    }

    public void SetGroup(int value)
    {
        // The shown number is one-based, so group 0 gives "PC 1".
        literalName = "PC " + (value + 1);
        group = value;
    }

    public int GetZone()
    {
        return group;
    }

    public void SetData(object _data){
        data = _data;
    }

    public override void ClickedObject(Vector3 world)
    {
        base.ClickedObject(world);
        float cost = DAO.DAOExcel.Game_balance_narrativa.Casa3_PrecioPC.Value;
        string costitem = LocaleManager.formatMoney(cost, 0);
        string[] directions = new string[] {
            LocaleManager.getLiteral("basic_pc") + " (" + costitem + ")"
        };
        // The entry is flagged by whether the current money covers the cost.
        bool[] availables = new bool[] {
            Game.instance.GetEngine().Money >= cost
        };

        UISpawner.CreateMenu(world, directions, index =>
        {
            if (index == 0)
            {
                base.NotClickedObject();
                // With no callback set, the menu just closes.
                if (callback != null)
                {
                    callback(data);
                }
            }
        }, this, availables);
    }

    public override void MyUpdate()
    {
        base.MyUpdate();
        // The scale oscillates between 0.95 and 1.05, with a period of π seconds (about 3.14 s).
        scale = 0.05f * Mathf.Sin(Time.time * 2f) + 1;
        transform.localScale = Vector3.one * scale;
    }
}
