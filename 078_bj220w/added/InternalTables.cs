using System;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// A row of a system table (sys_*): AddColumnValue fills a column by name, GetString reads one by name.
    /// </summary>
    internal interface IRow {
        void AddColumnValue(string column, object value);
        string GetString(string column);
    }

    /// <summary>
    /// The base of the part's system tables: their name, their columns (init fills them), and select, which gives
    /// the rows for a query. The createColumn helpers make the columns; getValueFromCriteria reads the value a
    /// query's WHERE gives a column (column = value).
    /// </summary>
    internal abstract class InternalTable {
        /// <summary>A constraint of a system table (none of the part's tables has one).</summary>
        internal sealed class ConDef {
        }

        /// <summary>The options the system tables read: whether identifiers are normalized (they are not).</summary>
        protected static class Options {
            public static readonly bool NormalizeIdentifiers = false;
        }

        protected int ColumnCount;
        protected ConDef[] con;
        protected ColumnInfo[] columns;

        protected InternalTable(string tableName) {
            TableName = tableName;
        }

        public string TableName { get; private set; }

        /// <summary>The table itself, as the definition its rows belong to.</summary>
        protected InternalTable TableDef {
            get { return this; }
        }

        public ColumnInfo[] GetColumns() {
            return columns;
        }

        public virtual void init() {
        }

        public abstract List<IRow> select(IDataAccess da, SqlQueryStatement query, QueryParameterCollection parms);

        protected ColumnInfo createColumnString(int ordinal, string name) {
            return createColumnString(ordinal, name, 2000);
        }

        protected ColumnInfo createColumnString(int ordinal, string name, int size) {
            return createColumn(ordinal, name, (int)DbType.String, size);
        }

        protected ColumnInfo createColumnDateTime(int ordinal, string name) {
            return createColumn(ordinal, name, (int)DbType.DateTime, 0);
        }

        protected ColumnInfo createColumnInt(int ordinal, string name) {
            return createColumn(ordinal, name, (int)DbType.Int32, 0);
        }

        /// <summary>A column of counts (AffectedRows).</summary>
        protected ColumnInfo createColumnBytes(int ordinal, string name) {
            return createColumnBytes(ordinal, name, 0);
        }

        protected ColumnInfo createColumnBytes(int ordinal, string name, int size) {
            return createColumn(ordinal, name, (int)DbType.Int64, size);
        }

        private ColumnInfo createColumn(int ordinal, string name, int dataType, int size) {
            return new MetaInfo(ordinal, "EvdeFen", "JIRA", TableName, TableName, name, name, dataType, 0, size, 0, 0, false, false, false, true, true, false, false, null, null, null);
        }

        /// <summary>The value that the query's WHERE gives the column (column = value), else null.</summary>
        internal static string ValueFromCriteria(SqlQueryStatement query, string column, QueryParameterCollection parms) {
            List<string> values = new List<string>();
            Collect(query.GetCriteria(), column, parms, values);
            return values.Count == 0 ? null : values[0];
        }

        /// <summary>The value that the query's WHERE gives the column (column = value), else null.</summary>
        protected string getValueFromCriteria(SqlQueryStatement query, string column, QueryParameterCollection parms) {
            string[] values = getStringValuesFromCriteria(query, column, parms);
            return values.Length == 0 ? null : values[0];
        }

        /// <summary>Every value that the query's WHERE gives the column (column = value, joined by AND or OR).</summary>
        protected string[] getStringValuesFromCriteria(SqlQueryStatement query, string column, QueryParameterCollection parms) {
            List<string> values = new List<string>();
            SqlQueryStatement select = query;
            if (select != null) {
                Collect(select.GetCriteria(), column, parms, values);
            }
            return values.ToArray();
        }

        private static void Collect(SqlConditionNode node, string column, QueryParameterCollection parms, List<string> values) {
            SqlCondition condition = node as SqlCondition;
            if (condition != null) {
                Collect(condition.GetLeft(), column, parms, values);
                Collect(condition.GetRight(), column, parms, values);
                return;
            }
            SqlCriteria criteria = node as SqlCriteria;
            if (criteria == null || criteria.GetOperator() != ComparisonType.EQUAL || !string.Equals(criteria.GetResolvedLeftName(), column, StringComparison.OrdinalIgnoreCase)) {
                return;
            }
            SqlValueExpression value = criteria.GetRight() as SqlValueExpression;
            if (value != null) {
                object resolved = value.IsParameter() && parms != null ? FindParameter(parms, value.GetParameterName()) : value.GetParameterValue();
                values.Add(resolved == null ? null : Convert.ToString(resolved));
            }
        }

        private static object FindParameter(QueryParameterCollection parms, string name) {
            foreach (QueryParameter parameter in parms) {
                if (string.Equals(parameter.GetName(), name, StringComparison.OrdinalIgnoreCase)) {
                    return parameter.GetOriginalValue();
                }
            }
            return null;
        }
    }

    /// <summary>The values of a system table's row, by column position.</summary>
    internal sealed class Table : List<object> {
        public Table(int columnCount) : base(columnCount) {
        }

        /// <summary>Makes the row hold the number of columns (nulls for the new ones).</summary>
        public void Resize(int columnCount) {
            while (Count < columnCount) {
                Add(null);
            }
        }
    }

    /// <summary>A row's values with the table they belong to.</summary>
    internal sealed class BaseRow {
        public BaseRow(bool readOnly, InternalTable table, Table values, object extra) {
            Table = table;
            Values = values;
        }

        public InternalTable Table { get; private set; }

        public Table Values { get; private set; }
    }

    /// <summary>A named row (the system tables give "").</summary>
    internal sealed class Prop {
        public Prop(string name, BaseRow row) {
            Name = name;
            Row = row;
        }

        public string Name { get; private set; }

        public BaseRow Row { get; private set; }
    }

    /// <summary>
    /// The row a system table gives: its values by column position, read and filled by column name.
    /// </summary>
    internal sealed class PropRow : IRow {
        private readonly Prop prop;

        public PropRow(Prop prop, bool readOnly) {
            this.prop = prop;
        }

        private int Ordinal(string column) {
            ColumnInfo[] columns = prop.Row.Table.GetColumns();
            for (int i = 0; i < columns.Length; i++) {
                if (string.Equals(columns[i].GetColumnName(), column, StringComparison.OrdinalIgnoreCase)) {
                    return i;
                }
            }
            return -1;
        }

        public void AddColumnValue(string column, object value) {
            int ordinal = Ordinal(column);
            if (ordinal >= 0) {
                prop.Row.Values.Resize(ordinal + 1);
                prop.Row.Values[ordinal] = value;
            }
        }

        public string GetString(string column) {
            int ordinal = Ordinal(column);
            object value = ordinal >= 0 && ordinal < prop.Row.Values.Count ? prop.Row.Values[ordinal] : null;
            return value == null ? null : Convert.ToString(value);
        }
    }
}

namespace bj220w {
    /// <summary>A row of a system table filled by column name (as its columns are added).</summary>
    internal sealed class NameRow : IRow {
        private readonly KeyValueMap<string, object> values = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);

        public void AddColumnValue(string column, object value) {
            values.Put(column, value);
        }

        public string GetString(string column) {
            object value = values.Get(column);
            return value == null ? null : Convert.ToString(value);
        }
    }

    internal partial class gg {
        /// <summary>The seconds the service asks to wait before a retry (0: none given).</summary>
        private int retryAfter;
    }
}

namespace evdefen.jira.udf {
    internal partial class FunctionException {
        public FunctionException(string function, string message) : base(message) {
            Source = function;
        }
    }
}
