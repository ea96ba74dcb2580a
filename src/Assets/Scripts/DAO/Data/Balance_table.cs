using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace DAO
{
    // A table of balance values, read from Resources/Data/<Table>.csv (Name,Value a line) into the fields named alike.
    public abstract class Balance_table
    {
        protected Balance_table(string table)
        {
            foreach (FieldInfo field in GetType().GetFields())
            {
                field.SetValue(this, new Balance_value());
            }
            TextAsset data = Resources.Load<TextAsset>("Data/" + table);
            if (data == null)
            {
                return;
            }
            foreach (string line in data.text.Split('\n'))
            {
                string[] cells = line.Trim().Split(',');
                FieldInfo field = cells.Length > 1 ? GetType().GetField(cells[0]) : null;
                float value;
                if (field != null && float.TryParse(cells[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    ((Balance_value)field.GetValue(this)).Value = value;
                }
            }
        }
    }

    public class Balance_value
    {
        public float Value;
    }
}
