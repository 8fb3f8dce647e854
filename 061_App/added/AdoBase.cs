using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.CData.AzureTables;
using EvdeFen.Sql;

namespace App.Cryptography {
	/// <summary>
	/// The base of the provider's public connection: its connection string, property map (connectionProperties),
	/// the data connection (v) that runs statements, and its events; GetSchema's collections come from the data
	/// connection's tables and columns.
	/// </summary>
	public abstract class ConnectionBase : DbConnection {
		public delegate void AQ(object sender, string message);

		internal string connectionString = "";
		internal ConnectionContext v;
		internal AQ customLogger;
		internal Delegate H;
		internal object customLoggerExternal;
		internal KeyValueMap<string, object> connectionProperties = new KeyValueMap<string, object>();

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract DataConnection DataConnection { get; }

		internal abstract void Initialize();

		internal DataConnection GetInfo() {
			return v;
		}

		internal StatementFactory GetStatementFactory() {
			return DataConnection.GetStatementFactory();
		}

		internal AdoStatement getCommand(int commandType, string commandText) {
			return GetStatementFactory().GetAdoStatement(DataConnection, commandType, commandText);
		}

		/// <summary>
		/// Connects the data connection after the connection's licence check (a connection string opened with
		/// UseConnectionPooling keeps its builder in the pool).
		/// </summary>
		public override void Open() {
			DataConnection connection = DataConnection;
			AzureTablesConnection azure = this as AzureTablesConnection;
			if (azure != null) {
				azure.ValidateLicense();
			}
			connection.Open();
			if (FeatureFlags.vY(connection.GetConnectionProperty("UseConnectionPooling"), false)) {
				ConnectionPoolManager.g().Add(connectionString, ConnString);
			}
		}

		public override void Close() {
			if (v != null) {
				v.Close();
			}
		}

		/// <summary>
		/// Tests the connection through the data connection's chain.
		/// </summary>
		internal void L() {
			if (State != ConnectionState.Open) {
				Open();
			}
			v.TestConnection();
		}

		internal Hashtable GetLastEventArgsValues() {
			return v == null ? new Hashtable() : v.LastResult;
		}

		/// <summary>
		/// The schema collections: MetaDataCollections, Tables and Columns (restrictions: catalog, schema, table) and
		/// ProcedureParameters (restriction: the procedure).
		/// </summary>
		internal DataTable GetSchemaCore(string collection, string[] restrictions) {
			if (State != ConnectionState.Open) {
				Open();
			}
			string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
			DataTable result = new DataTable(collection);
			if (FeatureFlags.vw(collection, SchemaCollectionNames.c)) {
				result.Columns.Add("CollectionName");
				result.Rows.Add("Tables");
				result.Rows.Add("Columns");
			} else if (FeatureFlags.vw(collection, "Tables")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				foreach (TableInfo info in v.GetTables(null, null, table)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
				}
			} else if (FeatureFlags.vw(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				result.Columns.Add("IS_KEY", typeof(bool));
				foreach (TableInfo info in v.GetTables(null, null, table)) {
					foreach (ColumnInfo column in v.GetColumns(null, null, info.GetTableName())) {
						result.Rows.Add(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(),
							((DbType)column.GetDataType()).ToString(), column.GetIsKey());
					}
				}
			} else if (FeatureFlags.vw(collection, SchemaCollectionNames.ProcedureParameters)) {
				result.Columns.Add("PARAMETER_NAME");
				result.Columns.Add("PROVIDER_TYPE", typeof(Type));
				result.Columns.Add("PARAMETER_MODE");
				string procedure = restrictions != null && restrictions.Length > 0 ? restrictions[0] : null;
				foreach (SpParameterInfo parameter in v.GetProcedureParameters(null, null, procedure)) {
					result.Rows.Add(parameter.GetParameterName(), SqlHelper.toType(parameter.GetDataType()), "IN");
				}
			} else {
				throw new ArgumentException("The schema collection " + collection + " is not known.");
			}
			return result;
		}

		/// <summary>
		/// A development command (name=value pairs): each pair is set as a connection property.
		/// </summary>
		internal string ConfigCore(ConfigRequest request) {
			foreach (KeyValuePair<string, string> pair in request.Pairs) {
				connectionProperties[FeatureFlags.lK(pair.Key)] = pair.Value;
				if (v != null) {
					v.SetConnectionProperty(FeatureFlags.lK(pair.Key), pair.Value);
				}
			}
			return "";
		}
	}

	/// <summary>
	/// The names of the schema collections (c: the collection of collections).
	/// </summary>
	internal static class SchemaCollectionNames {
		internal const string c = "MetaDataCollections";
		internal const string ProcedureParameters = "ProcedureParameters";
	}

	/// <summary>
	/// A Config command's text: name=value pairs separated by ';'.
	/// </summary>
	internal class ConfigRequest {
		internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public ConfigRequest(string text) {
			foreach (string part in (text ?? "").Split(';')) {
				int eq = part.IndexOf('=');
				if (eq > 0) {
					Pairs.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
				}
			}
		}
	}

	/// <summary>
	/// The base of the provider's command: ExecuteReader remembers the last reader; the parser and parameters come
	/// from the command.
	/// </summary>
	public abstract class ProviderCommandBase : DbCommand {
		internal DbDataReader LastReader;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract QueryParameterCollection DeriveParameters();

		protected virtual void Close() {
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				Close();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The base of the provider's parameter: its fields (name bdl, value bdp, source column bdm, nullable bdk,
	/// version bdo, direction bdj, type e, type set bdq, size g) and their accessors.
	/// </summary>
	public abstract class ParameterBase : DbParameter {
		internal string bdl;
		internal object bdp;
		internal string bdm;
		internal bool bdk;
		internal DataRowVersion bdo;
		internal ParameterDirection bdj;
		internal DbType e;
		internal bool bdq;
		internal int g;
		internal bool bdn;

		/// <summary>
		/// Whether name is a parameter name (starts with '@' or is '?').
		/// </summary>
		internal static bool f(string name) {
			return name != null && (name.StartsWith("@") || name == "?");
		}

		internal DbType t() { return e; }
		internal void x(DbType value) { e = value; bdq = true; }
		internal ParameterDirection V() { return bdj; }
		internal void D(ParameterDirection value) { bdj = value; }
		internal bool O() { return bdk; }
		internal void W(bool value) { bdk = value; }
		internal string H() { return bdl; }
		internal void q(string value) { bdl = value; }
		internal int I() { return g; }
		internal void A(int value) { g = value; }
		internal string p() { return bdm; }
		internal void p(string value) { bdm = value; }
		internal bool b() { return bdn; }
		internal void m(bool value) { bdn = value; }
		internal DataRowVersion J() { return bdo; }
		internal void R(DataRowVersion value) { bdo = value; }
		internal object u() { return bdp; }

		/// <summary>
		/// Sets the value; the type follows the value unless one was given.
		/// </summary>
		internal void I(object value) {
			bdp = value;
			if (!bdq && value != null && value != DBNull.Value) {
				e = SqlHelper.toDbType(value.GetType());
			}
		}

		public override void ResetDbType() {
			e = DbType.Object;
			bdq = false;
		}

		internal string GetName() { return bdl; }

		/// <summary>
		/// The name without its '@'.
		/// </summary>
		internal string GetLocalName() { return bdl != null && bdl.StartsWith("@") ? bdl.Substring(1) : bdl; }

		internal bool isNull() { return bdp == null || bdp == DBNull.Value; }
	}

	public abstract class ParameterCollectionBase : DbParameterCollection {
	}

	public abstract class ProviderFactoryBase : DbProviderFactory {
	}

	/// <summary>
	/// The base of the About property's editor: shows the product's About text.
	/// </summary>
	public class TypeEditorBase : System.Drawing.Design.UITypeEditor {
		internal object t(int selector, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			System.Windows.Forms.MessageBox.Show(ProductInfo.q);
			return value;
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
		}
	}
}
