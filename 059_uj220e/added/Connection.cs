using System;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace uj220e {
	/// <summary>
	/// The provider's connection: its properties (from a connection string, names ignoring case) and the runner of the
	/// operations OperationRegistry registers. Tables and columns come from the schema operations (LISTTABLES, LISTCOLUMNS).
	/// </summary>
	internal class ProviderConnection : IDataConnection {
		private const string OperationPrefix = "MELMETRO.ASANAADOOPS.";
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

		public ProviderConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string name in builder.Keys) {
				properties.Put(name, Convert.ToString(builder[name]));
			}
		}

		/// <summary>Runs a registered operation on the connection's properties and the input values; its rows are in the item.</summary>
		internal PipelineItem Run(string operation, SqlParser query, NamedValues values) {
			Type type = OperationRegistry.h.xh(OperationPrefix + operation);
			if(type == null) {
				throw new ProviderException("500", "The operation " + operation + " is not supported.");
			}
			NamedValues input = new NamedValues();
			foreach(KeyValuePair<string, string> property in properties) {
				input.Cj(property.Key, property.Value);
			}
			if(values != null) {
				TextHelpers.QJ(values, input, true);
			}
			PipelineItem item = new PipelineItem(input);
			item.Vi("connection", this);
			item.Vi("query", query);
			((IPipelineOperation)Activator.CreateInstance(type)).Da(item);
			return item;
		}

		/// <summary>The table of that name (null, or an error when required, for an unknown one).</summary>
		internal TableInfo Table(string name, bool required) {
			TableInfo[] tables = GetTables(null, null, name);
			if(tables.Length == 0 && required) {
				throw new ProviderException("404", "Unknown table: " + name + ".");
			}
			return tables.Length == 0 ? null : tables[0];
		}

		internal SourceTableResolver YO() {
			return new SourceTableResolver(this);
		}

		public string GetCatalogName() {
			return "Asana";
		}

		public string GetSchemaName() {
			return "Asana";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			return properties.Get(name);
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(name, value);
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
		}

		/// <summary>The tables LISTTABLES lists (all of them for a null name).</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach(NamedValues row in Run("LISTTABLES", null, null).Rows) {
				string name = row.ji("TableName");
				if(table == null || TextHelpers.uA(name, table)) {
					tables.Add(new TableInfo(GetCatalogName(), GetSchemaName(), name, "TABLE", null, row.ji("Description"), false, null));
				}
			}
			return tables.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		/// <summary>The columns LISTCOLUMNS lists for a table; an unknown table is an error.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			NamedValues input = new NamedValues();
			input.Cj("TableName", Table(table, true).GetTableName());
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(NamedValues row in Run("LISTCOLUMNS", null, input).Rows) {
				List<string> extraInfo = new List<string>(TextHelpers.fW(row.ji("ExtraInfo") ?? "", "\n"));
				if(extraInfo.Count % 2 != 0) {
					extraInfo.RemoveAt(extraInfo.Count - 1);
				}
				columns.Add(new ColumnInfo(columns.Count + 1, GetCatalogName(), GetSchemaName(), row.ji("TableName"), row.ji("ColumnName"),
					int.Parse(row.ji("DataType")), 2000, 0, 0, false, false, false, true, TextHelpers.ux(row.ji("IsReadOnly"), false), TextHelpers.ux(row.ji("IsKey"), false), false,
					row.ji("Description"), row.ji("References"), extraInfo));
			}
			return columns.ToArray();
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public object GetDbOption(DbOptions option) {
			return OperationRegistry.d.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The provider has no functions of its own.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>Resolves the source table of a DELETE ... SELECT through the connection (H); Rows are the rows it gave.</summary>
	internal sealed class SourceTableResolver {
		private readonly ProviderConnection connection;
		public readonly RMp<NamedValues> Rows = new RMp<NamedValues>();

		public SourceTableResolver(ProviderConnection connection) {
			this.connection = connection;
		}

		public ResolvedTable H(SqlTable table) {
			return new ResolvedTable(connection.Table(table.GetName(), true));
		}
	}

	/// <summary>A resolved source table.</summary>
	internal sealed class ResolvedTable {
		public readonly TableInfo Table;

		public ResolvedTable(TableInfo table) {
			Table = table;
		}
	}
}
