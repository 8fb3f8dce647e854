namespace ixmerio {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;

	using EvdeFen.Sql;

	/// <summary>
	/// The columns of a table as the operations read them: q the count, h a column's name, Wj one of its extra
	/// infos (such as "other:xPath").
	/// </summary>
	internal sealed class ColumnTable {
		internal readonly ColumnInfo[] Columns;

		public ColumnTable() : this(new ColumnInfo[0]) {
		}

		public ColumnTable(ColumnInfo[] columns) {
			Columns = columns ?? new ColumnInfo[0];
		}

		public int q() {
			return Columns.Length;
		}

		public string h(int index) {
			return Columns[index].GetColumnName();
		}

		public string Wj(int index, string infoName) {
			return Columns[index].GetExtraInfo(infoName);
		}

		/// <summary>The table's spelling of a column's name (null when the table has no such column).</summary>
		internal string Find(string name) {
			foreach (ColumnInfo column in Columns) {
				if (ValueHelpers.ai(column.GetColumnName(), name)) {
					return column.GetColumnName();
				}
			}
			return null;
		}
	}

	/// <summary>
	/// One side of a comparison: what it is (Oi: a column, a value or nothing).
	/// </summary>
	internal class ComparisonSide {
		internal StatementHelpers.SideKind Kind = StatementHelpers.SideKind.None;

		public StatementHelpers.SideKind Oi() {
			return Kind;
		}
	}

	/// <summary>
	/// One side of a comparison with its text (Op: the column's name or the value).
	/// </summary>
	internal class NamedComparisonSide : ComparisonSide {
		internal string Text;

		public string Op() {
			return Text;
		}
	}

	/// <summary>
	/// Helpers over the statement and the connection that the operations call.
	/// </summary>
	internal static class StatementHelpers {
		/// <summary>What a side of a comparison is: A a column, B a value.</summary>
		public enum SideKind {
			None,
			A,
			B,
		}

		/// <summary>Copies the connection's request settings into an operation's settings: its Timeout.</summary>
		public static void q(ScriptItem settings, IDataConnection connection) {
			string timeout = connection.GetConnectionProperty("timeout");
			if (!ValueHelpers.rW(timeout) && ValueHelpers.rW(settings.lt("timeout"))) {
				settings.ul("timeout", timeout);
			}
		}

		/// <summary>
		/// Collects the values that the criteria compare column key with (key = value or IN, also in OR and AND
		/// trees), as SQL literals: from an OR only when each of its sides names the key's values.
		/// </summary>
		public static void G(SqlExpression criteria, nBB<string> values, string key) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				int before = values.uf();
				G(condition.GetLeft(), values, key);
				int left = values.uf();
				G(condition.GetRight(), values, key);
				while (condition.GetLogicOp() == SqlLogicalOperator.Or && (left == before || values.uf() == left) && values.uf() > before) {
					values.RemoveAt(values.uf() - 1);
				}
				return;
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if (comparison != null && comparison.GetOperator() == ComparisonType.IN && comparison.GetRight() is SqlExpressionList) {
				foreach (SqlExpression item in ((SqlExpressionList)comparison.GetRight()).GetExprList()) {
					G(new SqlCriteria(comparison.GetLeft(), ComparisonType.EQUAL, item), values, key);
				}
			}
			if (comparison == null || comparison.GetOperator() != ComparisonType.EQUAL) {
				return;
			}
			SqlGeneralColumn column = comparison.GetLeft() as SqlGeneralColumn;
			SqlValueExpression value = comparison.GetRight() as SqlValueExpression;
			if (column == null) {
				column = comparison.GetRight() as SqlGeneralColumn;
				value = comparison.GetLeft() as SqlValueExpression;
			}
			if (column != null && value != null && ValueHelpers.ai(column.GetColumnName(), key)) {
				object given = value.IsParameter() ? value.GetParameterValue() : value.GetValue().GetOriginalValue();
				if (given is string) {
					values.Add("'" + ((string)given).Replace("'", "''") + "'");
				} else if (given != null) {
					values.Add(Convert.ToString(given, CultureInfo.InvariantCulture));
				}
			}
		}

		/// <summary>A column side: its name as the table spells it.</summary>
		public static ComparisonSide y(SqlGeneralColumn column, NamedComparisonSide side, ColumnTable columns, string alias) {
			side.Kind = SideKind.A;
			side.Text = (columns == null ? null : columns.Find(column.GetColumnName())) ?? column.GetColumnName();
			return side;
		}

		/// <summary>A value side: the value (a parameter's given value) as text.</summary>
		public static ComparisonSide Xd(SqlValueExpression value, NamedComparisonSide side) {
			object given = value.IsParameter() ? value.GetParameterValue() : value.GetValue().GetOriginalValue();
			side.Kind = SideKind.B;
			side.Text = given is DateTime ? ((DateTime)given).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(given, CultureInfo.InvariantCulture);
			return side;
		}

		/// <summary>The columns of a table of the context's connection.</summary>
		public static ColumnTable A(OperationContext context, string table) {
			return new ColumnTable(s((IDataConnection)context.lu("connection"), null, null, table));
		}

		public static ColumnInfo[] s(IDataConnection connection, string catalog, string schema, string table) {
			return connection.GetColumns(catalog, schema, table);
		}

		/// <summary>A table of the context's connection (also among its views with includeViews); one it lacks is refused.</summary>
		public static TableInfo h(OperationContext context, string table, bool includeViews) {
			IDataConnection connection = (IDataConnection)context.lu("connection");
			List<TableInfo> found = new List<TableInfo>(connection.GetTables(null, null, table));
			if (includeViews) {
				found.AddRange(connection.GetViews(null, null, table));
			}
			if (found.Count == 0) {
				throw new ws("500", "The table {0} does not exist.", table);
			}
			return found[0];
		}

		/// <summary>An id for a read: the query's text and the item's values.</summary>
		public static string Xk(OperationContext context, ScriptItem item) {
			StringBuilder text = new StringBuilder();
			SqlParser query = context.lu("query") as SqlParser;
			text.Append(query == null ? "" : query.GetOriginal());
			foreach (string name in item.Names()) {
				text.Append('|').Append(name).Append('=').Append(string.Join(",", item.Values(name).ToArray()));
			}
			return text.ToString().GetHashCode().ToString("X8", CultureInfo.InvariantCulture);
		}
	}
}
