/*
 * Defines the Cloth_item row together with a tab-separated text form of it. formatData writes
 * every column in the order of the columns array, and parseData reads such text back, mapping each
 * value to a column by index. Both methods use reflection on the names in columns, so that array
 * must match the public field names exactly.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace DAO
{
    public class Cloth_item : Row
    {
        public string Title;
        public long Type;
        public long Sex;
        public int Model;
        public int Variation;
        public int Color;
        public string Color_hex;
        public long Price;
        public long Level;
        public long Num_house;
        public long Buy_location;
        public long Season;
        public long Is_in_character_creation;
        public long Dresscode;
        public long Dresscode_color;
        public long Reward_script;
        public long Reward_interpret;
        public long Reward_audio;
        public long Reward_edition;
        public long Reward_social;
        public long Reward_motivation;
        public string Store_icon_path;
        public string Path_prefab;
        public string Path_texture;

        /// <summary>
        /// The order of this array is the text format. GetField finds Id even though it is
        /// inherited from Row, because it is a public instance field.
        /// </summary>
        private static readonly string[] columns =
        {
            "Id", "Title", "Type", "Sex", "Model", "Variation", "Color", "Color_hex", "Price", "Level", "Num_house",
            "Buy_location", "Season", "Is_in_character_creation", "Dresscode", "Dresscode_color", "Reward_script",
            "Reward_interpret", "Reward_audio", "Reward_edition", "Reward_social", "Reward_motivation",
            "Store_icon_path", "Path_prefab", "Path_texture"
        };

        public string formatData()
        {
            string[] values = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                object value = typeof(Cloth_item).GetField(columns[i]).GetValue(this);
                // Null strings become empty, and numbers use invariant formatting, so the text
                // does not depend on the device culture.
                values[i] = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return string.Join("\t", values);
        }

        /// <summary>
        /// fields[i] is the column index of the i-th value. For example, fields {0, 8} with data
        /// "12", a tab and "300" sets Id to 12 and Price to 300; indices outside columns are
        /// skipped.
        /// </summary>
        public void parseData(string data, int[] fields, int count)
        {
            string[] values = data.Split('\t');
            for (int i = 0; i < count && i < values.Length && i < fields.Length; i++)
            {
                if (fields[i] < 0 || fields[i] >= columns.Length)
                {
                    continue;
                }
                FieldInfo field = typeof(Cloth_item).GetField(columns[fields[i]]);
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(this, values[i]);
                }
                else
                {
                    // Numbers are parsed as double and then converted to the field's type.
                    // Unparsable text, including an empty string, leaves the field as it was.
                    // Convert.ChangeType rounds halves to even (2.5 gives 2) and throws
                    // OverflowException past int range for Model, Variation and Color.
                    double number;
                    if (double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        field.SetValue(this, Convert.ChangeType(number, field.FieldType, CultureInfo.InvariantCulture));
                    }
                }
            }
        }
    }

    public class Cloth_items : Rows<Cloth_item>
    {
    }
}
