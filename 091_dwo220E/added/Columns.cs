using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dwo220E {
	/// <summary>A data-access layer of the part's connection (the engine's proxy layer): GetConnection gives it.</summary>
	internal class OOO : ProxyIDataAccess {
		private readonly rg connection;

		public OOO(rg connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public rg GetConnection() { return connection; }
	}

	/// <summary>A pseudo column the PseudoColumns setting allows ("Table=Column", '*' for any).</summary>
	internal sealed class PseudoColumn {
		public string Table;
		public string Column;
	}

	/// <summary>Type names (E gives a DbType code's name) and the PseudoColumns setting (D reads it, G matches a column).</summary>
	internal static class OEO {
		public static string E(int dataType) {
			switch((System.Data.DbType)dataType) {
				case System.Data.DbType.Int32: return "int";
				case System.Data.DbType.Int64: return "long";
				case System.Data.DbType.Boolean: return "bool";
				case System.Data.DbType.DateTime: return "datetime";
				case System.Data.DbType.Date: return "date";
				case System.Data.DbType.Time: return "time";
				case System.Data.DbType.Double: return "double";
				case System.Data.DbType.Single: return "float";
				case System.Data.DbType.Decimal: return "decimal";
				case System.Data.DbType.Binary: return "binary";
				default: return "string";
			}
		}

		public static Ogr<PseudoColumn> D(string setting, string tableName) {
			Ogr<PseudoColumn> list = new Ogr<PseudoColumn>();
			foreach(string pair in Vn.KY(setting, true, ";")) {
				int eq = pair.IndexOf('=');
				if(eq <= 0) continue;
				PseudoColumn entry = new PseudoColumn { Table = pair.Substring(0, eq).Trim(), Column = pair.Substring(eq + 1).Trim() };
				if(entry.Table == "*" || tableName == null || Vn.OQ(entry.Table, tableName)) list.Add(entry);
			}
			return list;
		}

		public static bool G(Ogr<PseudoColumn> list, string columnName) {
			foreach(PseudoColumn entry in list) if(entry.Column == "*" || Vn.OQ(entry.Column, columnName)) return true;
			return false;
		}
	}

	/// <summary>The type name of a column (its native type when asked and given).</summary>
	internal static class nL {
		public static string o(ColumnInfo column, bool native) {
			string name = native ? column.GetExtraInfo("native type") : null;
			return Vn.cm(name) ? OEO.E(column.GetDataType()) : name;
		}
	}

	/// <summary>A key of catalog, schema and table.</summary>
	internal static class OKJ {
		public static string h(string catalog, string schema, string table) { return catalog + "\u0001" + schema + "\u0001" + table; }
	}
}
