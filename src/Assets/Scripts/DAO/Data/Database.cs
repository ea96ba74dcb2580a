/*
 * Keeps every row type's table as a list in memory, keyed by type name and loaded from its data
 * file the first time that table is used. Select hands out copies, so a change reaches the table
 * only through Save, which puts a copy back by Id. Write turns every table into text, and Read
 * replaces the loaded tables with those parsed from such text. Tables absent from the text, and
 * all tables after Reset, load again from their data files on next use. Both directions share the
 * comma format of Parse, Split and Quote.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace DAO
{
    // The game's tables in memory. A table starts from its data file, Resources/Data/<Table>.csv (a header naming
    // the fields, then a row a line), or empty; a saved game is every table written out in the same form.
    public static class Database
    {
        /// <summary>
        /// Each value is a List of the exact row type, so Rows&lt;T&gt; can cast it back.
        /// </summary>
        private static Dictionary<string, IList> tables = new Dictionary<string, IList>();

        private static List<T> Rows<T>() where T : Row, new()
        {
            IList table;
            if (!tables.TryGetValue(typeof(T).Name, out table))
            {
                List<T> rows = new List<T>();
                TextAsset data = Resources.Load<TextAsset>("Data/" + typeof(T).Name);
                if (data != null)
                {
                    foreach (Row row in Parse(typeof(T), data.text))
                    {
                        rows.Add((T)row);
                    }
                }
                table = rows;
                tables[typeof(T).Name] = table;
            }
            // An empty list is cached too, so a table without a data file is not searched for
            // again.
            return (List<T>)table;
        }

        public static List<T> Select<T>(Predicate<T> where) where T : Row, new()
        {
            List<T> found = new List<T>();
            foreach (T row in Rows<T>())
            {
                // Both the predicate and the caller get a copy, so editing a result leaves the
                // table as it is until Save.
                T copy = (T)row.Copy();
                if (where == null || where(copy))
                {
                    found.Add(copy);
                }
            }
            return found;
        }

        public static void Save(Row row)
        {
            IList rows = RowsOf(row.GetType());
            // Id 0 means a new row: it takes one more than the highest Id, so rows with Ids 2 and
            // 5 give the new row 6.
            if (row.Id == 0)
            {
                long max = 0;
                foreach (Row r in rows)
                {
                    max = Math.Max(max, r.Id);
                }
                row.Id = max + 1;
            }
            int index = IndexOf(rows, row.Id);
            if (index >= 0)
            {
                // A copy is stored, so later edits to the caller's object do not reach the table
                // without another Save.
                rows[index] = row.Copy();
            }
            else
            {
                rows.Add(row.Copy());
            }
        }

        public static void Delete(Row row)
        {
            IList rows = RowsOf(row.GetType());
            int index = IndexOf(rows, row.Id);
            if (index >= 0)
            {
                rows.RemoveAt(index);
            }
        }

        public static void DeleteWhere<T>(Predicate<T> where) where T : Row, new()
        {
            // A null predicate empties the whole table.
            Rows<T>().RemoveAll(o => where == null || where(o));
        }

        private static IList RowsOf(Type type)
        {
            MethodInfo rows = typeof(Database).GetMethod("Rows", BindingFlags.NonPublic | BindingFlags.Static);
            // Calls the generic Rows<T> for a type known only at run time, which also loads that
            // table if needed.
            return (IList)rows.MakeGenericMethod(type).Invoke(null, null);
        }

        private static int IndexOf(IList rows, long id)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                if (((Row)rows[i]).Id == id)
                {
                    return i;
                }
            }
            return -1;
        }

        // Every table, loaded or not, as text: "#Table" then its header and rows.
        public static string Write()
        {
            StringBuilder text = new StringBuilder();
            // Every concrete Row type is written, which loads from its data file any table not
            // used so far.
            foreach (Type type in typeof(Row).Assembly.GetTypes())
            {
                if (!type.IsSubclassOf(typeof(Row)) || type.IsAbstract)
                {
                    continue;
                }
                IList rows = RowsOf(type);
                FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                text.Append('#').Append(type.Name).Append('\n');
                text.Append(string.Join(",", Array.ConvertAll(fields, f => f.Name))).Append('\n');
                foreach (Row row in rows)
                {
                    text.Append(string.Join(",", Array.ConvertAll(fields, f => Quote(f.GetValue(row))))).Append('\n');
                }
            }
            return text.ToString();
        }

        // Replaces every table with the ones in a saved game.
        public static void Read(string saved)
        {
            tables.Clear();
            Dictionary<string, Type> types = new Dictionary<string, Type>();
            foreach (Type type in typeof(Row).Assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(Row)) && !type.IsAbstract)
                {
                    types[type.Name] = type;
                }
            }
            // Blocks split on a newline followed by '#'; the first block keeps its leading '#',
            // which TrimStart removes.
            foreach (string block in saved.Split(new[] { "\n#" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string body = block.TrimStart('#');
                int newline = body.IndexOf('\n');
                Type type;
                // A block with no newline or an unknown table name is skipped, and that table
                // reloads from its data file later.
                if (newline < 0 || !types.TryGetValue(body.Substring(0, newline).Trim(), out type))
                {
                    continue;
                }
                IList rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
                foreach (Row row in Parse(type, body.Substring(newline + 1)))
                {
                    rows.Add(row);
                }
                tables[type.Name] = rows;
            }
        }

        // Back to the data files alone, as for a new game.
        public static void Reset()
        {
            tables.Clear();
        }

        private static List<Row> Parse(Type type, string text)
        {
            List<Row> rows = new List<Row>();
            string[] lines = text.Replace("\r", "").Split('\n');
            if (lines.Length == 0)
            {
                return rows;
            }
            List<string> header = Split(lines[0]);
            FieldInfo[] fields = new FieldInfo[header.Count];
            for (int i = 0; i < header.Count; i++)
            {
                // A header name with no public field of that name gives null, and that column is
                // ignored in every row.
                fields[i] = type.GetField(header[i].Trim(), BindingFlags.Public | BindingFlags.Instance);
            }
            for (int n = 1; n < lines.Length; n++)
            {
                if (lines[n].Trim().Length == 0)
                {
                    continue;
                }
                List<string> values = Split(lines[n]);
                Row row = (Row)Activator.CreateInstance(type);
                // A row with fewer values than the header leaves the remaining fields at their
                // defaults; extra values are ignored.
                for (int i = 0; i < fields.Length && i < values.Count; i++)
                {
                    if (fields[i] != null)
                    {
                        fields[i].SetValue(row, Convert(values[i], fields[i].FieldType));
                    }
                }
                rows.Add(row);
            }
            return rows;
        }

        private static object Convert(string value, Type type)
        {
            if (type == typeof(string))
            {
                return value;
            }
            // An empty cell gives the type's default value, such as 0 for a long, while string
            // fields keep the empty string.
            if (value.Length == 0)
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static string Quote(object value)
        {
            string text = value == null ? "" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // Values holding a comma, a quote or a newline are quoted, and so are values starting
            // with '#', which could otherwise begin a line that Read takes as a new table.
            if (text.IndexOfAny(new[] { ',', '"', '\n' }) < 0 && (text.Length == 0 || text[0] != '#'))
            {
                return text;
            }
            // Inner quotes are doubled and newlines written as \n, keeping each row on one line:
            // a"b becomes "a""b".
            return "\"" + text.Replace("\"", "\"\"").Replace("\n", "\\n") + "\"";
        }

        private static List<string> Split(string line)
        {
            List<string> values = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    // A doubled quote inside quotes yields one quote character and skips the
                    // second.
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        current.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        current.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    // Each cell turns the two characters \n back into a newline, undoing Quote.
                    values.Add(current.ToString().Replace("\\n", "\n"));
                    current.Length = 0;
                }
                else
                {
                    current.Append(c);
                }
            }
            values.Add(current.ToString().Replace("\\n", "\n"));
            return values;
        }
    }
}
