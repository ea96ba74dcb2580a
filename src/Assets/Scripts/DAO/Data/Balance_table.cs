using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace DAO
{
    // A table of balance values, read from Resources/Data/<Table>.csv (Name,Value a line, whole numbers) into the
    // fields named alike; a value the file lacks stays null.
    public abstract class Balance_table
    {
        protected Balance_table(string table)
        {
            TextAsset data = Resources.Load<TextAsset>("Data/" + table);
            if (data == null)
            {
                return;
            }
            foreach (string line in data.text.Split('\n'))
            {
                string[] cells = line.Trim().Split(',');
                FieldInfo field = cells.Length > 1 ? GetType().GetField(cells[0]) : null;
                long value;
                if (field != null && long.TryParse(cells[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    field.SetValue(this, value);
                }
            }
        }
    }
}
