using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// A map of values by name (names without regard to case): y puts, G reads, t counts, C walks the names.
    /// </summary>
    internal class NameValueMap : System.Collections.Hashtable {
        public NameValueMap() : base(StringComparer.OrdinalIgnoreCase) {
        }

        public void y(object name, object value) {
            this[Convert.ToString(name)] = value;
        }

        public object G(object name) {
            return this[Convert.ToString(name)];
        }

        internal object Get(string name) {
            return this[name];
        }

        internal void Put(string name, object value) {
            this[name] = value;
        }

        public int t() {
            return Count;
        }

        public KeyEnumerator C() {
            List<string> names = new List<string>();
            foreach (object key in Keys) {
                names.Add(Convert.ToString(key));
            }
            return new KeyEnumerator(names);
        }
    }

    /// <summary>The values of a row by column position: r makes it hold a number of columns, i sets one.</summary>
    internal sealed class NDI {
        private readonly List<object> values;

        public NDI(int columnCount) {
            values = new List<object>(columnCount);
        }

        public void r(int columnCount) {
            while (values.Count < columnCount) {
                values.Add(null);
            }
        }

        public void i(int ordinal, object value) {
            r(ordinal + 1);
            values[ordinal] = value;
        }

        public object Get(int ordinal) {
            return ordinal < values.Count ? values[ordinal] : null;
        }
    }

    /// <summary>A row's values with the columns of the table they belong to.</summary>
    internal sealed class NLR {
        public NLR(bool readOnly, ColumnInfo[] columns, NDI values, object extra) {
            Columns = columns;
            Values = values;
        }

        /// <summary>A row whose columns are given by a map of name to position.</summary>
        public NLR(bool readOnly, NameValueMap ordinals, NDI values, object extra) {
            List<ColumnInfo> columns = new List<ColumnInfo>();
            foreach (System.Collections.DictionaryEntry entry in ordinals) {
                int ordinal = Convert.ToInt32(entry.Value);
                while (columns.Count <= ordinal) {
                    columns.Add(null);
                }
                if (columns[ordinal] == null) {
                    columns[ordinal] = new ColumnInfo(null, null, (string)entry.Key, (string)entry.Key, (int)System.Data.DbType.String, 0);
                }
            }
            Columns = columns.ToArray();
            Values = values;
        }

        public ColumnInfo[] Columns { get; private set; }

        public NDI Values { get; private set; }
    }

    /// <summary>
    /// An entity of values by name (a script's item, or a row's values): cc sets a value, J reads one, a counts
    /// the values of a name (0 or 1), HR removes one, cq sets one from a name and a value.
    /// </summary>
    internal sealed class NIF {
        private readonly NameValueMap values = new NameValueMap();

        public NIF() {
        }

        /// <summary>A named entity that holds the values of a row under its columns' names.</summary>
        public NIF(string name, NLR row) {
            Name = name;
            if (row != null && row.Columns != null) {
                for (int i = 0; i < row.Columns.Length; i++) {
                    if (row.Columns[i] != null) {
                        values.Put(row.Columns[i].GetColumnName(), row.Values.Get(i));
                    }
                }
            }
        }

        public string Name { get; private set; }

        internal NameValueMap Values {
            get { return values; }
        }

        public void cc(string name, string value) {
            values.Put(name, value);
        }

        public void cq(object name, object value) {
            values.Put(Convert.ToString(name), value);
        }

        public string J(string name) {
            object value = values.Get(name);
            return value == null ? null : Convert.ToString(value);
        }

        public int a(string name) {
            return values.ContainsKey(name) ? 1 : 0;
        }

        public void HR(string name) {
            values.Remove(name);
        }
    }

    /// <summary>
    /// A row of values by name: Hn reads one as text, cW sets one, HI gives the values, Hk the names.
    /// </summary>
    internal class ValueRow {
        private readonly NameValueMap values;

        public ValueRow() : this(new NameValueMap()) {
        }

        protected ValueRow(NameValueMap values) {
            this.values = values;
        }

        public string Hn(string name) {
            object value = values.Get(name);
            return value == null ? null : Convert.ToString(value);
        }

        public void cW(string name, string value) {
            values.Put(name, value);
        }

        public void cW(string name, object value) {
            values.Put(name, value);
        }

        public NameValueMap HI() {
            return values;
        }

        public string[] Hk() {
            List<string> names = new List<string>();
            foreach (object key in values.Keys) {
                names.Add(Convert.ToString(key));
            }
            return names.ToArray();
        }

        /// <summary>How many values the row holds under the name (0 or 1).</summary>
        public int Hk(string name) {
            return values.ContainsKey(name) ? 1 : 0;
        }
    }

    /// <summary>A row made from an entity (its values by name); HY tells whether it may not be changed.</summary>
    internal class NLW : ValueRow {
        private readonly bool readOnly;

        public NLW(NIF entity) : this(entity, false) {
        }

        public NLW(NIF entity, bool readOnly) : base(entity.Values) {
            this.readOnly = readOnly;
        }

        public bool HY() {
            return readOnly;
        }
    }

    /// <summary>Product information that the sys_information table lists: the provider's name and version.</summary>
    internal sealed class ProductInformation {
        public string y(string name) {
            System.Reflection.AssemblyName assembly = typeof(ProductInformation).Assembly.GetName();
            if (string.Equals(name, "Product", StringComparison.OrdinalIgnoreCase)) {
                return assembly.Name;
            }
            if (string.Equals(name, "Version", StringComparison.OrdinalIgnoreCase)) {
                return assembly.Version.ToString();
            }
            return null;
        }
    }

    /// <summary>Matches a text against a LIKE pattern (% any run of characters, _ one character), without regard to case.</summary>
    internal sealed class TextMatcher {
        public bool a(string text, string pattern) {
            if (text == null || pattern == null) {
                return false;
            }
            string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(text, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }
    }
}

namespace bj220w {
    /// <summary>
    /// The column map of an INSERT ... SELECT: w holds the names of the selected columns, A the target table's
    /// columns in the order of the INSERT's columns.
    /// </summary>
    internal sealed class InsertSelectColumnMap {
        internal readonly string[] w;

        public InsertSelectColumnMap(mV reader, SqlCollection<SqlColumn> selectColumns, SqlCollection<SqlColumn> insertColumns, SqlTable table, IDataConnection connection) {
            w = new string[selectColumns == null ? 0 : selectColumns.Size()];
            for (int i = 0; i < w.Length; i++) {
                SqlColumn column = selectColumns.Get(i);
                w[i] = column.GetAlias() ?? column.GetColumnName();
            }
            ColumnInfo[] tableColumns = connection == null ? new ColumnInfo[0] : connection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
            int count = insertColumns == null ? 0 : insertColumns.Size();
            A = new ColumnInfo[count];
            for (int i = 0; i < count; i++) {
                string name = insertColumns.Get(i).GetColumnName();
                foreach (ColumnInfo info in tableColumns) {
                    if (string.Equals(info.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
                        A[i] = info;
                    }
                }
            }
        }

        public ColumnInfo[] A { get; private set; }
    }
}
