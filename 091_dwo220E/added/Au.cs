using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>
	/// The provider's query helpers: the URI values a WHERE names (J, rn), the state store of a run (oc, oe,
	/// rQ, X), the results table of a command (of, om, y), a query string (J), table and column lookups (Q, U,
	/// m, k, Z), and the schema text of a table (C).
	/// </summary>
	internal static class au {
		public const string ResultsTable = "Results";

		/// <summary>The query string of the name/value pairs ("?a=1&amp;b=2"; empty when there are none).</summary>
		public static string J(Ogr<Vw> query) {
			StringBuilder text = new StringBuilder();
			foreach(Vw pair in query) {
				text.Append(text.Length == 0 ? "?" : "&").Append(Uri.EscapeDataString(pair.F)).Append('=').Append(Uri.EscapeDataString(pair.u ?? ""));
			}
			return text.ToString();
		}

		/// <summary>Adds the values the criteria give the column with "=" or IN (ANDed conditions only).</summary>
		public static void J(SqlConditionNode criteria, Ogr<string> values, string columnName) {
			SqlCriteria single = criteria as SqlCriteria;
			if(single != null) {
				if(!Vn.OQ(single.GetResolvedLeftName(), columnName)) return;
				if(single.GetOperator() == ComparisonType.IN && single.GetRight() is SqlExpressionList) {
					foreach(SqlExpression item in ((SqlExpressionList)single.GetRight()).GetExprList()) {
						string value = Text(item);
						if(value != null) values.Add(value);
					}
				}
				return;
			}
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				J(condition.GetLeft(), values, columnName);
				J(condition.GetRight(), values, columnName);
			}
		}

		/// <summary>The value the criteria give the column with "=", or null.</summary>
		public static string rn(SqlConditionNode criteria, string columnName) {
			SqlCriteria single = criteria as SqlCriteria;
			if(single != null) {
				return single.GetOperator() == ComparisonType.EQUAL && Vn.OQ(single.GetResolvedLeftName(), columnName) ? Text(single.GetRight()) : null;
			}
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				return rn(condition.GetLeft(), columnName) ?? rn(condition.GetRight(), columnName);
			}
			return null;
		}

		private static string Text(SqlExpression expression) {
			SqlValueExpression value = expression as SqlValueExpression;
			if(value == null) return null;
			return value.IsParameter() ? value.GetParameterValueAsString() : value.GetValue().GetValueAsString(null);
		}

		public static OgQ oc(MIRORELContext context) { return FKy.h(context); }

		public static ConnectionStateStore oe(MIRORELContext context) {
			ConnectionStateStore store = FKy.h(context) as ConnectionStateStore;
			return store ?? new ConnectionStateStore();
		}

		public static object rQ(OgQ store, string key) { return store.Yd(key); }
		public static void X(OgQ store, string key, object value) { store.MV(key, value); }

		public static string X(StatementType type) { return type.ToString(); }

		/// <summary>The stream name of a table's file (relative names are under the connection's Location).</summary>
		public static string N(string tableName) { return tableName; }

		/// <summary>The results table of a command that changes rows (null for a query).</summary>
		public static string of(SqlStatement statement) { return om(statement) ? ResultsTable : null; }

		/// <summary>Whether the statement changes rows (and so reports per-row results).</summary>
		public static bool om(SqlStatement statement) {
			StatementType type = statement.GetStatementType();
			return type == StatementType.INSERT || type == StatementType.UPDATE || type == StatementType.DELETE;
		}

		/// <summary>Keeps the affected rows as the results table (their attributes and the extra columns).</summary>
		public static void y(ColumnInfo[] extraColumns, ResultTables store, EcB<MIRORELItem> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			List<string> names = new List<string>();
			foreach(MIRORELItem row in rows) {
				foreach(string name in row.ListAttrs()) {
					if(!names.Contains(name)) { names.Add(name); columns.Add(new ColumnInfo(name, (int)System.Data.DbType.String, 2000)); }
				}
			}
			if(extraColumns != null) {
				foreach(ColumnInfo column in extraColumns) {
					if(!names.Contains(column.GetColumnName())) { names.Add(column.GetColumnName()); columns.Add(column); }
				}
			}
			store.P(ResultsTable, columns.ToArray());
			foreach(MIRORELItem row in rows) store.J(ResultsTable, row);
		}

		/// <summary>Copies the connection's properties into the item where it lacks them.</summary>
		public static void F(MIRORELItem item, IDataConnection connection) {
			foreach(string name in connection.ListConnectionPropertyNames()) {
				if(Vn.cm(item.GetAttr(name)) && !Vn.cm(connection.GetConnectionProperty(name))) {
					item.SetAttr(name, connection.GetConnectionProperty(name));
				}
			}
		}

		/// <summary>The table named (null when the connection does not know it).</summary>
		public static TableInfo Q(IDataConnection connection, string catalog, string schema, string table, bool ignoreCase, bool throwWhenMissing) {
			foreach(TableInfo info in connection.GetTables(catalog, schema, null)) {
				if(ignoreCase ? Vn.OQ(info.GetTableName(), table) : info.GetTableName() == table) return info;
			}
			if(throwWhenMissing) throw new MIRORELException("", "Could not find the table [" + table + "].");
			return null;
		}

		public static ColumnInfo[] U(IDataConnection connection, string table) { return connection.GetColumns(connection.GetCatalogName(), connection.GetSchemaName(), table); }

		public static ColumnInfo[] m(IDataConnection connection, string catalog, string schema, string table) { return connection.GetColumns(catalog, schema, table); }

		public static ColumnInfo[] k(MIRORELContext context, string table) {
			IDataConnection connection = (IDataConnection)context.GetObject("connection");
			return U(connection, table);
		}

		public static TableColumnList Z(MIRORELContext context, string table) { return new TableColumnList(k(context, table)); }

		/// <summary>
		/// The schema document of a table: its columns and the operations that read (get) and change it
		/// (add, merge, delete); the item's uri is written as other:uri.
		/// </summary>
		public static string C(TableInfo table, ColumnInfo[] columns, MIRORELItem item, string get, string add, string merge, string delete, string extra, bool hidden) {
			StringBuilder text = new StringBuilder();
			text.Append("<schema table=\"").Append(Xml(table.GetTableName())).Append("\"");
			if(!Vn.cm(item.GetAttr("uri"))) text.Append(" other:uri=\"").Append(item.GetAttr("uri")).Append("\"");
			text.Append(">\r\n");
			foreach(ColumnInfo column in columns) {
				text.Append("  <column name=\"").Append(Xml(column.GetColumnName())).Append("\" type=\"").Append(OEO.E(column.GetDataType()))
					.Append("\" size=\"").Append(column.GetColumnSize()).Append("\"").Append(column.GetIsKey() ? " key=\"true\"" : "").Append(" />\r\n");
			}
			Operation(text, "GET", get);
			Operation(text, "POST", add);
			Operation(text, "MERGE", merge);
			Operation(text, "DELETE", delete);
			text.Append("</schema>\r\n");
			return text.ToString();
		}

		private static void Operation(StringBuilder text, string method, string operation) {
			if(!Vn.cm(operation)) text.Append("  <operation method=\"").Append(method).Append("\" call=\"").Append(Xml(operation)).Append("\" />\r\n");
		}

		private static string Xml(string value) { return System.Security.SecurityElement.Escape(value ?? ""); }
	}
}
