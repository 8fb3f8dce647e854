using System;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;

namespace rxo240o {
	/// <summary>
	/// The data connection the provider's connection (CCA) opens: its catalog is read by running the listing
	/// operations on the connection's files (ListSchemasOperation the schemas, ListTablesOperation the tables, ListColumnsOperation the columns).
	/// </summary>
	internal class ExcelDataConnection : DataConnectionBase {
		public ExcelDataConnection(IEnumerable<KeyValuePair<string, string>> settings, ILogger logger) : base(settings, logger) {
			// The commands evaluate WHERE and ORDER BY over the rows the sheet operations read (InternalCommand), so the
			// operations may be handed criteria (GetSheetOperation refuses them unless enhanced SQL is on).
			if(GetConnectionProperty("SupportEnhancedSQL") == null) {
				SetConnectionProperty("SupportEnhancedSQL", "true");
			}
			// The connection string builder's defaults (ExcelConnectionStringBuilder.Header, TypeDetectionScheme): the first
			// row names the columns, and a column takes the type of its column style's number format.
			if(GetConnectionProperty("Header") == null) {
				SetConnectionProperty("Header", "true");
			}
			if(GetConnectionProperty("TypeDetectionScheme") == null) {
				SetConnectionProperty("TypeDetectionScheme", "ColumnFormat");
			}
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			List<SchemaInfo> schemas = new List<SchemaInfo>();
			foreach(OperationRecord row in Run(new ListSchemasOperation(), MRR.m(), null)) {
				schemas.Add(new SchemaInfo(row.vR("BaseCatalogName"), row.vR("BaseSchemaName"), null));
			}
			return schemas.ToArray();
		}

		/// <summary>The sheets, named ranges and defined tables of the files (of the schema's file when one is given).</summary>
		public override TableInfo[] GetTables(string catalog, string schema, string table) {
			OperationRecord input = MRR.m();
			input.fU("SchemaName", schema);
			List<TableInfo> tables = new List<TableInfo>();
			foreach(OperationRecord row in Run(new ListTablesOperation(), input, null)) {
				string name = row.vR("TableName");
				if(!PY.FM(table) && !PY.Er(table, name)) {
					continue;
				}
				tables.Add(new TableInfo(row.vR("BaseCatalogName"), row.vR("BaseSchemaName"), name, row.vR("TableType"), null,
					row.vR("Description"), PY.Eb(row.vR("IsHidden"), false), ExtraInfo(row)));
			}
			return tables.ToArray();
		}

		/// <summary>The columns of a sheet, as the column listing operation reads them from its header row and cells.</summary>
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			OperationRecord input = MRR.m();
			input.fU("SchemaName", schema);
			input.fU("Table", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(OperationRecord row in Run(new ListColumnsOperation(), input, null)) {
				string name = row.vR("ColumnName");
				if(PY.FM(name)) {
					continue;
				}
				int dataType = DataType(row.vR("DataTypeName"));
				columns.Add(new ColumnInfo(columns.Count, row.vR("BaseCatalogName"), row.vR("BaseSchemaName"), table, name, dataType,
					dataType == (int)DbType.String ? 2000 : 0, 0, 0, false, false, false, true, PY.Eb(row.vR("IsReadOnly"), false),
					PY.Eb(row.vR("IsKey"), false), false, row.vR("Description"), null, ExtraInfo(row)));
			}
			return columns.ToArray();
		}

		/// <summary>The "other:name" values of a result, as the name/value pairs of extra info (internalcolumnname, sheet, ...).</summary>
		private static IList<string> ExtraInfo(OperationRecord row) {
			List<string> pairs = new List<string>();
			foreach(string name in row.vT()) {
				if(name.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
					pairs.Add(name.Substring(6));
					pairs.Add(row.vR(name));
				}
			}
			string internalName = row.vR("InternalColumnName");
			if(internalName != null && InfoUtilities.GetExtraInfo(pairs, "internalcolumnname") == null) {
				pairs.Add("internalcolumnname");
				pairs.Add(internalName);
			}
			return pairs;
		}

		/// <summary>The DbType of a column type name the column operations report.</summary>
		internal static int DataType(string name) {
			switch((name ?? "").ToLowerInvariant()) {
				case "int":
				case "integer":
					return (int)DbType.Int32;
				case "long":
				case "bigint":
					return (int)DbType.Int64;
				case "bool":
				case "boolean":
				case "bit":
					return (int)DbType.Boolean;
				case "double":
				case "float":
					return (int)DbType.Double;
				case "decimal":
					return (int)DbType.Decimal;
				case "datetime":
				case "timestamp":
					return (int)DbType.DateTime;
				case "date":
					return (int)DbType.Date;
				case "time":
					return (int)DbType.Time;
				default:
					return (int)DbType.String;
			}
		}
	}
}
