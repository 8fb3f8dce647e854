using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace bz220n
{
	/// <summary>The columns of a table: B all of them, q one by name (null when it has none such), x counts, O by position.</summary>
	internal class TableColumns
	{
		private readonly EvdeFen.Sql.ColumnInfo[] columns;

		public TableColumns(EvdeFen.Sql.ColumnInfo[] columns) {
			this.columns = columns;
		}

		public EvdeFen.Sql.ColumnInfo[] B() {
			return columns;
		}

		public EvdeFen.Sql.ColumnInfo q(string name) {
			return Array.Find(columns, c => pq.Np(c.GetColumnName(), name));
		}

		public int x() {
			return columns.Length;
		}

		public EvdeFen.Sql.ColumnInfo O(int index) {
			return columns[index];
		}
	}

	/// <summary>One side of a comparison or a value given to a column: its column (O), its value (j) or values (a list).</summary>
	internal class SZ
	{
		public EvdeFen.Sql.ColumnInfo O;
		public string j;
		internal eN.mZ Kind = eN.mZ.Value;
		internal afe<string> Values = new afe<string>();
	}

	/// <summary>A column's value: sE its kind, sl its values (a list), sX its column, sv its value.</summary>
	internal class rB : SZ
	{
		public eN.mZ sE() {
			return Kind;
		}

		public afe<string> sl() {
			return Values;
		}

		public EvdeFen.Sql.ColumnInfo sX() {
			return O;
		}

		public string sv() {
			return j;
		}
	}

	/// <summary>A value of a request's URL: its name (E) and value (O), with the column and comparison it came from.</summary>
	internal class UrlValue
	{
		public string E;
		public string O;
		internal string Column;
		internal string Operator;

		public UrlValue(string name, string value) {
			E = name;
			O = value;
		}

		public UrlValue(string name, string value, string column, string op) : this(name, value) {
			Column = column;
			Operator = op;
		}
	}

	/// <summary>
	/// The types of the custom attributes a row scan finds: e(name, value) takes a value of one, e() gives them by
	/// name (ScannedAttribute: the name and the type its values have).
	/// </summary>
	internal class AttributeTypeScanner
	{
		private readonly aZm<string, ScannedAttribute> types = new aZm<string, ScannedAttribute>();

		public aZm<string, ScannedAttribute> e() {
			return types;
		}

		public void e(string name, string value) {
			ScannedAttribute type = types.u(name);
			if (type == null) {
				type = new ScannedAttribute(name);
				types.q(name, type);
			}
			type.Take(value);
		}
	}

	/// <summary>A scanned attribute: its name (Y) and the type of its values so far (V): integer, double, boolean, datetime or string.</summary>
	internal class ScannedAttribute
	{
		private readonly string name;
		private string type;

		public ScannedAttribute(string name) {
			this.name = name;
		}

		public string Y() {
			return name;
		}

		public string V() {
			return type ?? "string";
		}

		internal void Take(string value) {
			if (pq.Lb(value)) {
				return;
			}
			long whole;
			double number;
			bool flag;
			DateTime date;
			string found = long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole) ? "integer"
				: double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? "double"
				: bool.TryParse(value, out flag) ? "boolean"
				: DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? "datetime" : "string";
			if (type == null || type == found) {
				type = found;
			} else {
				type = (type == "integer" || type == "double") && (found == "integer" || found == "double") ? "double" : "string";
			}
		}
	}

	/// <summary>
	/// The part's helpers between operations and the engine: tables and columns of the context's connection, the
	/// values and columns of a statement's comparisons, and the URLs of a table's requests.
	/// </summary>
	internal static class eN
	{
		/// <summary>The kinds of a comparison's value.</summary>
		internal enum mZ
		{
			Value,
			List
		}

		/// <summary>The table (or view) of the context's connection; an error when it has none such and required.</summary>
		public static TableInfo q(OperationContext context, string table, bool required) {
			return F((IDataConnection)context.MM("connection"), null, null, table, required, false);
		}

		/// <summary>The columns of the table of the context's connection.</summary>
		public static TableColumns B(OperationContext context, string table) {
			return G((IDataConnection)context.MM("connection"), null, null, table);
		}

		/// <summary>The columns of the table; an error when it has none (no such table).</summary>
		public static TableColumns G(IDataConnection connection, string catalog, string schema, string table) {
			EvdeFen.Sql.ColumnInfo[] columns = connection.GetColumns(catalog, schema, table);
			if (columns.Length == 0) {
				throw new mo("404", "The table [" + table + "] does not exist.");
			}
			return new TableColumns(columns);
		}

		public static TableInfo F(IDataConnection connection, string catalog, string schema, string table, bool required, bool views) {
			List<TableInfo> tables = new List<TableInfo>(connection.GetTables(catalog, schema, table));
			tables.AddRange(connection.GetViews(catalog, schema, table));
			TableInfo found = tables.Find(t => pq.Np(t.GetTableName(), table));
			if (found == null && required) {
				throw new mo("404", "The table [" + table + "] does not exist.");
			}
			return found;
		}

		public static string qq(StatementType type) {
			return type.ToString();
		}

		/// <summary>Gives holder the value of the expression (a literal or a bound parameter).</summary>
		public static SZ K(SqlValueExpression value, SZ holder) {
			SqlValue evaluated = value.Evaluate();
			holder.j = evaluated == null ? null : evaluated.GetValueAsString(null);
			return holder;
		}

		/// <summary>
		/// Reads a comparison "column op value": left gets the column (by the resolver) and its name as the info
		/// names it, right the value (a list for IN). False for any other comparison.
		/// </summary>
		public static bool w(SqlCriteria criteria, SZ left, SZ right, TableColumns resolver, ComparisonType op, string infoName) {
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			if (column == null || column is SqlFormulaColumn) {
				return false;
			}
			left.O = resolver.q(column.GetColumnName());
			if (left.O == null) {
				return false;
			}
			left.j = pq.Nu(left.O.GetExtraInfo(infoName), left.O.GetColumnName());
			SqlExpression value = criteria.GetRight();
			if (value is SqlExpressionList) {
				right.Kind = mZ.List;
				foreach (SqlExpression item in ((SqlExpressionList)value).GetExprList()) {
					if (!(item is SqlValueExpression)) {
						return false;
					}
					right.Values.Add(K((SqlValueExpression)item, new SZ()).j);
				}
				return true;
			}
			if (value is SqlValueExpression) {
				K((SqlValueExpression)value, right);
				return true;
			}
			return value == null && (op == ComparisonType.IS || op == ComparisonType.IS_NOT);
		}

		/// <summary>
		/// The URL of names whose {parameters} the values all fill (the one with most of them), filled (encoded); an
		/// error naming a parameter no value fills when none is. The values that fill it are added to used, where given.
		/// </summary>
		public static string j(afe<UrlValue> values, string[] urls, bool encode, List<UrlValue> used = null) {
			string best = null;
			int bestCount = -1;
			string missing = null;
			List<UrlValue> bestUsed = null;
			foreach (string url in urls) {
				string filled = url;
				int count = 0;
				int open;
				List<UrlValue> taken = new List<UrlValue>();
				while ((open = filled.IndexOf('{')) >= 0) {
					int close = filled.IndexOf('}', open);
					string name = filled.Substring(open + 1, close - open - 1);
					UrlValue value = Find(values, name);
					if (value == null) {
						missing = missing ?? name;
						filled = null;
						break;
					}
					taken.Add(value);
					filled = filled.Substring(0, open) + (encode ? Uri.EscapeDataString(value.O ?? "") : value.O) + filled.Substring(close + 1);
					count++;
				}
				if (filled != null && count > bestCount) {
					best = filled;
					bestCount = count;
					bestUsed = taken;
				}
			}
			if (best == null) {
				throw ProviderErrors.i("500", "Column {0} is required", new object[] { pq.Lx(missing) });
			}
			used?.AddRange(bestUsed);
			return best;
		}

		public static string Rc(afe<UrlValue> values, string[] urls) {
			return j(values, urls, true);
		}

		private static UrlValue Find(afe<UrlValue> values, string name) {
			string plain = pq.yj(name, "_", "");
			for (int i = values.AF() - 1; i >= 0; i--) {
				if (pq.Np(pq.yj(values.Cg(i).E, "_", ""), plain)) {
					return values.Cg(i);
				}
			}
			return null;
		}

		/// <summary>
		/// Maps the column's info (its name in the answers, lower case) to the column's name; a column named as in the
		/// answers (in any case) needs no entry, since a row's names match in any case.
		/// </summary>
		public static void m(string infoName, Xqq names, EvdeFen.Sql.ColumnInfo column) {
			string name = column.GetExtraInfo(infoName);
			if (!pq.Lb(name) && !pq.Np(name, column.GetColumnName())) {
				names.B(name.ToLowerInvariant(), column.GetColumnName());
			}
		}

		/// <summary>
		/// Names a column that holds a part of the answer (its info names it, relative to the rows' path) in the request
		/// settings: pathPrefix n is its path, namePrefix n its name in the rows (the column's internal name).
		/// </summary>
		public static void R(EvdeFen.Sql.ColumnInfo column, NamedValues settings, string infoName, string pathPrefix, string namePrefix, string rowsPath) {
			string aggregate = column.GetExtraInfo(infoName);
			if (pq.Lb(aggregate)) {
				return;
			}
			int n = 1;
			while (settings.Ab(pathPrefix + n, 0) != null) {
				n++;
			}
			settings.Ag(pathPrefix + n, rowsPath.TrimEnd('/') + "/" + aggregate);
			settings.Ag(namePrefix + n, pq.Nu(column.GetExtraInfo("OTHER:INTERNALNAME"), column.GetColumnName()));
		}

		/// <summary>The value the criteria compare the column to with "=" (in its AND parts), or null.</summary>
		public static string Ra(SqlExpression criteria, string column) {
			if (criteria is SqlCondition && ((SqlCondition)criteria).GetLogicOp() == SqlLogicalOperator.And) {
				return Ra(((SqlCondition)criteria).GetLeft(), column) ?? Ra(((SqlCondition)criteria).GetRight(), column);
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if (comparison != null && comparison.GetOperator() == ComparisonType.EQUAL && comparison.GetLeft() is SqlColumn
				&& pq.Np(((SqlColumn)comparison.GetLeft()).GetColumnName(), column) && comparison.GetRight() is SqlValueExpression) {
				return K((SqlValueExpression)comparison.GetRight(), new SZ()).j;
			}
			return null;
		}

		/// <summary>Copies the connection's properties to the settings (keeping the ones they have).</summary>
		public static void c(NamedValues settings, IDataConnection connection) {
			foreach (string name in connection.ListConnectionPropertyNames()) {
				if (settings.Ab(name, 0) == null) {
					settings.Ag(name, connection.GetConnectionProperty(name));
				}
			}
		}

		/// <summary>Whether the listing asks for views (its tabletype input names VIEW, or nothing).</summary>
		public static bool qc(OperationContext context) {
			return Asks(context, "VIEW");
		}

		/// <summary>Whether the listing asks for tables.</summary>
		public static bool qp(OperationContext context) {
			return Asks(context, "TABLE");
		}

		private static bool Asks(OperationContext context, string type) {
			string types = context.MC("tabletype");
			return pq.Lb(types) || Array.Exists(pq.dg(types, ","), t => pq.Np(t, type));
		}
	}
}
