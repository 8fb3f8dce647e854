/*
 * Maps each kind of cached metadata to rows of three cache tables and back, and supplies the
 * connections and SQL pieces the cache uses. Column layouts are static ColumnDefinition fields;
 * each TableDefinition subclass names the subset it uses, MakeRawValues lists an entry's values in
 * that same order, and ReadRow rebuilds the entry by position from a row selecting those columns.
 * Positions are the only link between the two directions, so reordering a constructor's column
 * list without changing Values and ReadRow shifts every value. DataContext opens a DataConnection,
 * or a FlaggedConnection when extended filtering is asked for, over the database that holds the
 * cache, and SqlUtilities maps type names to SQL types and folds conditions into one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Security.BlockCipher
{
    /// <summary>
    /// The base of the provider's metadata caches: the layouts of the cache tables that DbMetadataStorage reads and
    /// writes. sys_metadata_status has a row per kind of object cached (Status "F"); sys_metadata_objects holds the
    /// catalogs, schemas, tables and procedures; sys_metadata_columns holds the columns, procedure parameters and
    /// index columns. Each definition lists the columns it uses, makes the values of an entry in that order
    /// (MakeRawValues) and reads an entry back from a row that selects them in that order (ReadRow).
    /// </summary>
    internal abstract class MetadataStorageBase
    {
        /// <summary>
        /// DataType is the name that GetSqlType turns into an SQL type; Size is 255 for every text
        /// column and 10 for every number column.
        /// </summary>
        internal sealed class ColumnDefinition
        {
            public readonly string Name;
            public readonly string DataType;
            public readonly int Size;

            public ColumnDefinition(string name, string dataType, int size)
            {
                Name = name;
                DataType = dataType;
                Size = size;
            }
        }

        /// <summary>
        /// No definition here uses "bool", so flags such as IsNullable are text columns that hold
        /// the strings F writes, and only Ordinal, DataType, ColumnSize and Kind are numbers.
        /// </summary>
        private static ColumnDefinition Text(string name)
        {
            return new ColumnDefinition(name, "string", 255);
        }

        private static ColumnDefinition Number(string name)
        {
            return new ColumnDefinition(name, "int", 10);
        }

        /// <summary>
        /// None of the TableDefinition classes below writes this table; its columns are only
        /// declared here.
        /// </summary>
        internal static class StatusTableDefinition
        {
            public static readonly ColumnDefinition Catalog = Text("CatalogName");
            public static readonly ColumnDefinition Schema = Text("SchemaName");
            public static readonly ColumnDefinition TableType = Text("TableType");
            public static readonly ColumnDefinition ObjectType = Text("ObjectType");
            public static readonly ColumnDefinition Status = Text("Status");
            public static readonly ColumnDefinition[] Columns = { Catalog, Schema, TableType, ObjectType, Status };
        }

        /// <summary>
        /// One table holds catalogs, schemas, tables and procedures alike; the ObjectType value
        /// each definition writes ("Catalog", "Schema", "Table", "Procedure") tells the rows apart,
        /// and each definition leaves out the columns its kind has no value for.
        /// </summary>
        internal static class ObjectsTableDefinition
        {
            public static readonly ColumnDefinition Catalog = Text("CatalogName");
            public static readonly ColumnDefinition Schema = Text("SchemaName");
            public static readonly ColumnDefinition ObjectName = Text("ObjectName");
            public static readonly ColumnDefinition ObjectType = Text("ObjectType");
            public static readonly ColumnDefinition TableType = Text("TableType");
            public static readonly ColumnDefinition Description = Text("Description");
            public static readonly ColumnDefinition[] Columns = { Catalog, Schema, ObjectName, ObjectType, TableType, Description };
        }

        /// <summary>
        /// Columns, procedure parameters and index entries share this table, told apart by
        /// ObjectType "Column", "Parameter" or "Index"; some columns hold a different field for
        /// each kind, as the definitions below show.
        /// </summary>
        internal static class ColumnsTableDefinition
        {
            public static readonly ColumnDefinition Catalog = Text("CatalogName");
            public static readonly ColumnDefinition Schema = Text("SchemaName");
            public static readonly ColumnDefinition ObjectName = Text("ObjectName");
            public static readonly ColumnDefinition ObjectType = Text("ObjectType");
            public static readonly ColumnDefinition ColumnName = Text("ColumnName");
            public static readonly ColumnDefinition Ordinal = Number("Ordinal");
            public static readonly ColumnDefinition DataType = Number("DataType");
            public static readonly ColumnDefinition ColumnSize = Number("ColumnSize");
            public static readonly ColumnDefinition IsNullable = Text("IsNullable");
            public static readonly ColumnDefinition IsKey = Text("IsKey");
            public static readonly ColumnDefinition IsUnique = Text("IsUnique");
            public static readonly ColumnDefinition Kind = Number("Kind");
            public static readonly ColumnDefinition IndexName = Text("IndexName");
            public static readonly ColumnDefinition Description = Text("Description");
            public static readonly ColumnDefinition[] Columns = { Catalog, Schema, ObjectName, ObjectType, ColumnName, Ordinal, DataType, ColumnSize, IsNullable, IsKey, IsUnique, Kind, IndexName, Description };
        }

        /// <summary>The columns an entry kind uses, its values in that order, and the entry read back from a row.</summary>
        internal abstract class TableDefinition<T> : IRowReader<T>
        {
            /// <summary>
            /// The order here is the order Values must return and the positions ReadRow reads.
            /// </summary>
            private readonly ColumnDefinition[] columns;

            protected TableDefinition(params ColumnDefinition[] columns)
            {
                this.columns = columns;
            }

            public ColumnDefinition[] GetColumns()
            {
                return columns;
            }

            /// <summary>
            /// For a catalog named "sales" this gives ["sales", "Catalog"], bound as p0 and p1.
            /// </summary>
            public ValueBinder MakeRawValues(T info)
            {
                ValueBinder values = new ValueBinder();
                foreach (object value in Values(info))
                {
                    values.Add(value);
                }
                return values;
            }

            protected abstract object[] Values(T info);

            public abstract T ReadRow(IResultSet row);

            /// <summary>
            /// SQL NULL and DBNull both read as null; other values become invariant-culture text,
            /// so an integer 7 reads as "7" whatever the machine's locale.
            /// </summary>
            protected static string S(IResultSet row, int index)
            {
                object value = row.GetValue(index);
                return value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Anything that is not a whole number in invariant form, null included, reads as 0, so
            /// a missing Ordinal comes back as 0 rather than failing.
            /// </summary>
            protected static int N(IResultSet row, int index)
            {
                int number;
                return int.TryParse(S(row, index), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
            }

            protected static bool B(IResultSet row, int index)
            {
                return StringHelper.QI(S(row, index), false);
            }

            /// <summary>
            /// Flags are written as lowercase text because the flag columns are text columns.
            /// </summary>
            protected static string F(bool flag)
            {
                return flag ? "true" : "false";
            }
        }

        internal sealed class CatalogTableDefinition : TableDefinition<CatalogInfo>
        {
            public static readonly ColumnDefinition ObjectType = ObjectsTableDefinition.ObjectType;

            public CatalogTableDefinition() : base(ObjectsTableDefinition.Catalog, ObjectType)
            {
            }

            protected override object[] Values(CatalogInfo info)
            {
                return new object[] { info.GetCatalogName(), "Catalog" };
            }

            /// <summary>
            /// Only position 0 is read; the "Catalog" written at position 1 is not read back.
            /// </summary>
            public override CatalogInfo ReadRow(IResultSet row)
            {
                return new CatalogInfo(S(row, 0), null);
            }
        }

        internal sealed class SchemaTableDefinition : TableDefinition<SchemaInfo>
        {
            public static readonly ColumnDefinition Catalog = ObjectsTableDefinition.Catalog;
            public static readonly ColumnDefinition ObjectType = ObjectsTableDefinition.ObjectType;

            public SchemaTableDefinition() : base(Catalog, ObjectsTableDefinition.Schema, ObjectType)
            {
            }

            protected override object[] Values(SchemaInfo info)
            {
                return new object[] { info.GetCatalogName(), info.GetSchemaName(), "Schema" };
            }

            public override SchemaInfo ReadRow(IResultSet row)
            {
                // Schemas read back catalog and schema only, skipping the type marker at position
                // 2.
                return new SchemaInfo(S(row, 0), S(row, 1), null);
            }
        }

        internal sealed class TableTableDefinition : TableDefinition<TableInfo>
        {
            public static readonly ColumnDefinition Catalog = ObjectsTableDefinition.Catalog;
            public static readonly ColumnDefinition Schema = ObjectsTableDefinition.Schema;
            public static readonly ColumnDefinition TableName = ObjectsTableDefinition.ObjectName;
            public static readonly ColumnDefinition ObjectType = ObjectsTableDefinition.ObjectType;

            public TableTableDefinition() : base(Catalog, Schema, TableName, ObjectType, ObjectsTableDefinition.TableType, ObjectsTableDefinition.Description)
            {
            }

            protected override object[] Values(TableInfo info)
            {
                return new object[] { info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), "Table", info.GetTableType(), info.GetRemark() };
            }

            public override TableInfo ReadRow(IResultSet row)
            {
                // Position 3, the "Table" marker, is skipped: 4 is the table type and 5 the
                // description, and the remaining constructor arguments are fixed.
                return new TableInfo(S(row, 0), S(row, 1), S(row, 2), S(row, 4), null, S(row, 5), false, null);
            }
        }

        internal sealed class ProcedureTableDefinition : TableDefinition<SpInfo>
        {
            public static readonly ColumnDefinition Catalog = ObjectsTableDefinition.Catalog;
            public static readonly ColumnDefinition Schema = ObjectsTableDefinition.Schema;
            public static readonly ColumnDefinition ProcedureName = ObjectsTableDefinition.ObjectName;
            public static readonly ColumnDefinition ObjectType = ObjectsTableDefinition.ObjectType;

            public ProcedureTableDefinition() : base(Catalog, Schema, ProcedureName, ObjectType, ObjectsTableDefinition.Description)
            {
            }

            protected override object[] Values(SpInfo info)
            {
                return new object[] { info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName(), "Procedure", info.GetDescription() };
            }

            public override SpInfo ReadRow(IResultSet row)
            {
                // Position 3, the "Procedure" marker, is skipped and 4 holds the description.
                return new SpInfo(S(row, 0), S(row, 1), S(row, 2), null, S(row, 4), null);
            }
        }

        internal sealed class ColumnTableDefinition : TableDefinition<ColumnInfo>
        {
            public static readonly ColumnDefinition Catalog = ColumnsTableDefinition.Catalog;
            public static readonly ColumnDefinition Schema = ColumnsTableDefinition.Schema;
            public static readonly ColumnDefinition TableName = ColumnsTableDefinition.ObjectName;

            /// <summary>
            /// This list leaves out IsUnique, Kind and IndexName, so positions differ from
            /// ColumnsTableDefinition.Columns: Description is at position 10 here but 13 in the
            /// full list.
            /// </summary>
            public ColumnTableDefinition() : base(Catalog, Schema, TableName, ColumnsTableDefinition.ObjectType, ColumnsTableDefinition.ColumnName, ColumnsTableDefinition.Ordinal, ColumnsTableDefinition.DataType, ColumnsTableDefinition.ColumnSize, ColumnsTableDefinition.IsNullable, ColumnsTableDefinition.IsKey, ColumnsTableDefinition.Description)
            {
            }

            protected override object[] Values(ColumnInfo info)
            {
                return new object[] { info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), "Column", info.GetColumnName(), info.GetOrdinal(), info.GetDataType(), info.GetColumnSize(), F(info.GetIsNullable()), F(info.GetIsKey()), info.GetDescription() };
            }

            public override ColumnInfo ReadRow(IResultSet row)
            {
                // Ordinal at position 5 is the first argument; the names are 0 to 2 and 4, type
                // and size 6 and 7, the two flags 8 and 9, the description 10; all other arguments
                // are constants.
                return new ColumnInfo(N(row, 5), S(row, 0), S(row, 1), S(row, 2), S(row, 4), N(row, 6), N(row, 7), 0, 0, false, false, false, B(row, 8), false, B(row, 9), false, S(row, 10), null, (IList<string>)null);
            }
        }

        internal sealed class ProcedureParameterTableDefinition : TableDefinition<SpParameterInfo>
        {
            public static readonly ColumnDefinition Catalog = ColumnsTableDefinition.Catalog;
            public static readonly ColumnDefinition Schema = ColumnsTableDefinition.Schema;
            public static readonly ColumnDefinition ProcedureName = ColumnsTableDefinition.ObjectName;

            /// <summary>
            /// Unlike the column list this one includes Kind, so Description moves to position 11.
            /// </summary>
            public ProcedureParameterTableDefinition() : base(Catalog, Schema, ProcedureName, ColumnsTableDefinition.ObjectType, ColumnsTableDefinition.ColumnName, ColumnsTableDefinition.Ordinal, ColumnsTableDefinition.DataType, ColumnsTableDefinition.ColumnSize, ColumnsTableDefinition.IsNullable, ColumnsTableDefinition.IsKey, ColumnsTableDefinition.Kind, ColumnsTableDefinition.Description)
            {
            }

            protected override object[] Values(SpParameterInfo info)
            {
                // The required flag is stored in the IsKey column and the parameter type in Kind,
                // both columns shared with column rows.
                return new object[] { info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName(), "Parameter", info.GetParameterName(), info.GetOrdinal(), info.GetDataType(), info.GetColumnSize(), F(info.GetIsNullable()), F(info.GetIsRequired()), info.GetParamType(), info.GetDescription() };
            }

            public override SpParameterInfo ReadRow(IResultSet row)
            {
                // Kind at position 10 is passed before positions 6 and 7, and position 11 is the
                // description.
                return new SpParameterInfo(N(row, 5), null, S(row, 0), S(row, 1), S(row, 2), S(row, 4), N(row, 10), N(row, 6), N(row, 7), 0, 0, B(row, 8), B(row, 9), null, S(row, 11), null);
            }
        }

        internal sealed class IndexTableDefinition : TableDefinition<IndexInfo>
        {
            public static readonly ColumnDefinition Catalog = ColumnsTableDefinition.Catalog;
            public static readonly ColumnDefinition Schema = ColumnsTableDefinition.Schema;
            public static readonly ColumnDefinition TableName = ColumnsTableDefinition.ObjectName;
            public static readonly ColumnDefinition ObjectType = ColumnsTableDefinition.ObjectType;

            /// <summary>
            /// Ordinal comes last here, at position 10, and Description is in the list to carry the
            /// sort order written below.
            /// </summary>
            public IndexTableDefinition() : base(Catalog, Schema, TableName, ObjectType, ColumnsTableDefinition.IndexName, ColumnsTableDefinition.ColumnName, ColumnsTableDefinition.IsUnique, ColumnsTableDefinition.IsKey, ColumnsTableDefinition.Kind, ColumnsTableDefinition.Description, ColumnsTableDefinition.Ordinal)
            {
            }

            protected override object[] Values(IndexInfo info)
            {
                // IsKey carries the primary flag and Description the sort order, so these shared
                // columns mean something different for index rows.
                return new object[] { info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), "Index", info.GetIndexName(), info.GetColumnName(), F(info.GetIsUnique()), F(info.GetIsprimary()), info.GetType(), info.GetSortOrder(), info.GetOrdinal() };
            }

            public override IndexInfo ReadRow(IResultSet row)
            {
                // Positions 4 to 10 are read back in the order they were written, with 6 and 7 as
                // flags and 8 and 10 as numbers.
                return new IndexInfo(S(row, 0), S(row, 1), S(row, 2), S(row, 4), S(row, 5), B(row, 6), B(row, 7), N(row, 8), S(row, 9), N(row, 10), null);
            }
        }
    }

    /// <summary>Reads one entry from the current row of a result set.</summary>
    internal interface IRowReader<T>
    {
        T ReadRow(IResultSet row);
    }

    /// <summary>The values of an entry, in the order of its columns (the parameters p0, p1, ... of its insert).</summary>
    internal sealed class ValueBinder : ItemList<object>
    {
    }

    internal sealed class ResultList<T> : ItemList<T>
    {
    }

    /// <summary>The kinds of cached metadata.</summary>
    internal enum MetadataTarget
    {
        Catalog,
        Schema,
        Table,
        Column,
        Procedure,
        ProcedureParameter,
        Index
    }

    /// <summary>The filters a metadata cache can apply when it is read.</summary>
    internal static class CapabilityFlags
    {
        /// <summary>
        /// Distinct bits, so a value of 3 asks for both filters.
        /// </summary>
        public const long BasicFilter = 1;
        public const long ExtendedFilter = 2;
    }

    internal sealed class MetadataStorageException : Exception
    {
        /// <summary>
        /// Keeps the source apart from Message, which the constructor builds as source, colon,
        /// message: "objects" and "read failed" give "objects: read failed".
        /// </summary>
        public readonly string Source0;

        public MetadataStorageException(string source, string message, Exception inner) : base(source + ": " + message, inner)
        {
            Source0 = source;
        }
    }

    /// <summary>A connection to the database that holds a cache: the layer of the data-access chain over that database's access.</summary>
    internal class DataConnection : ProxyIDataAccess
    {
        /// <summary>
        /// Wraps next, the access opened for the cache database; the first base argument is left
        /// null.
        /// </summary>
        public DataConnection(IDataAccess next) : base(null, next)
        {
        }

        /// <summary>The columns of a table of the cache database (all of them).</summary>
        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            return GetColumns(catalog, schema, table, null);
        }
    }

    /// <summary>A cache connection that can also apply the extended filters.</summary>
    internal sealed class FlaggedConnection : DataConnection
    {
        /// <summary>
        /// Adds no members; only its type marks that the extended filters were asked for.
        /// </summary>
        public FlaggedConnection(IDataAccess next) : base(next)
        {
        }
    }

    /// <summary>Where a metadata cache lives: each CreateDataAccess gives a new connection over the cache database's access.</summary>
    internal sealed class DataContext
    {
        /// <summary>
        /// Called on each CreateDataAccess, so each connection is built over whatever access this
        /// function returns at that moment.
        /// </summary>
        private readonly Func<IDataAccess> openAccess;
        private readonly ILogger logger;

        public DataContext(Func<IDataAccess> openAccess, ILogger logger)
        {
            this.openAccess = openAccess;
            this.logger = logger;
        }

        public DataConnection CreateDataAccess(bool extendedFilter)
        {
            IDataAccess access = openAccess();
            // True gives the flagged type, false the plain one; both sit over the access just
            // opened.
            return extendedFilter ? new FlaggedConnection(access) : new DataConnection(access);
        }

        public ILogger GetLogger()
        {
            return logger;
        }
    }

    /// <summary>The SQL helpers of the metadata cache.</summary>
    internal static class SqlUtilities
    {
        /// <summary>The SQL type of a definition's type name ("string", "int", "bool").</summary>
        public static string GetSqlType(string dataType)
        {
            // Only the two tested names get their own SQL types; every other name falls through to
            // VARCHAR.
            return StringHelper.QK(dataType, "int") ? "INTEGER" : StringHelper.QK(dataType, "bool") ? "BOOLEAN" : "VARCHAR";
        }

        /// <summary>The conditions joined by the operator, left to right; none gives null.</summary>
        public static SqlConditionNode JoinConditions(ItemList<SqlConditionNode> conditions, SqlLogicalOperator op)
        {
            // Folds left: [a, b, c] gives ((a op b) op c), a single condition comes back
            // unchanged, and an empty list gives null.
            SqlConditionNode joined = null;
            foreach (SqlConditionNode condition in conditions)
            {
                joined = joined == null ? condition : new SqlCondition(joined, op, condition);
            }
            return joined;
        }

        /// <summary>
        /// Appends to whatever definitions the statement already holds, so calling it twice lists
        /// every column twice.
        /// </summary>
        public static void SetColumnDefinition(this SqlCreateTableStatement statement, SqlCollection<SqlColumnDefinition> columns)
        {
            foreach (SqlColumnDefinition column in columns)
            {
                statement.GetColumnDefinitions().Add(column);
            }
        }
    }

    /// <summary>The engine's query of a parsed statement, made from the statement alone (a plain command).</summary>
    internal sealed class SQLQuery : EvdeFen.Sql.SQLQuery
    {
        public SQLQuery(SqlParser query) : base(query, 0)
        {
        }
    }

    /// <summary>The engine's column definition of a CREATE TABLE, filled field by field (its name too).</summary>
    internal sealed class SqlColumnDefinition : EvdeFen.Sql.SqlColumnDefinition
    {
        /// <summary>
        /// All three base arguments are null; the name and the rest are set afterwards through
        /// properties.
        /// </summary>
        public SqlColumnDefinition() : base(null, null, null)
        {
        }

        /// <summary>
        /// Hides the base ColumnName; the setter writes the base field _name directly, while reads
        /// go through GetColumnName.
        /// </summary>
        public new string ColumnName
        {
            get { return GetColumnName(); }
            set { _name = value; }
        }
    }
}
