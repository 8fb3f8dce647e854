using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Cryptography {
	/// <summary>
	/// Writes a query's OData options from its statement (H) and its table's columns (J): $filter (g()) from the
	/// WHERE clause, $select (u), $orderby (n), whether the LIMIT can go as $top (m), and the entity's own address
	/// when the WHERE clause gives exactly its keys (H(base, entity set, href); bk turns that off). The other settings
	/// of the query change nothing here: literals are OData v3 ones in UTC, and no functions, LIKE, navigation or
	/// count are sent (conditions that can't be sent, as LIKE, IS NULL or NOT, are left to the engine's row filter: Rest).
	/// </summary>
	internal class QueryOptionsBuilder {
		internal ColumnSet B = new ColumnSet();
		protected SqlQueryStatement statement;
		protected bool getOnKeyFilter = true;

		internal void J(ColumnSet columns) { B = columns; }
		internal void H(SqlQueryStatement value) { statement = value; }
		internal void bk(bool value) { getOnKeyFilter = value; }
		internal void bb(bool value) { }
		internal void q(bool value) { }
		internal void g(string value) { }
		internal void V(string value) { }
		internal void C(string value) { }
		internal void Z(string value) { }
		internal void bJ(bool value) { }
		internal void bT(bool value) { }
		internal void bU(bool value) { }
		internal void bM(string value) { }
		internal void p(string value) { }
		internal void b(string value) { }
		internal void L(string value) { }
		internal void s(string value) { }
		internal void bH(bool value) { }
		internal void bo(string value) { }
		internal void bX(string value) { }

		/// <summary>
		/// $expand: none (the columns of a table are its own properties).
		/// </summary>
		internal string C() { return ""; }

		/// <summary>
		/// $apply: none (aggregates are not sent to the service).
		/// </summary>
		internal string K() { return ""; }

		/// <summary>
		/// The count mode: none (rows are counted as they are read).
		/// </summary>
		internal string L() { return ""; }

		/// <summary>
		/// Whether the LIMIT can go to the service as $top: not when an OFFSET is to be skipped first (the service takes
		/// no $skip), nor when the rows are to be ordered and the service does not order them, or filtered by the row filter.
		/// </summary>
		internal virtual bool m() {
			return statement == null || statement.GetOffset() <= 0 && Rest(statement.GetCriteria()) == null && (statement.GetOrderBy().Size() == 0 || !FeatureFlags.lp(n()));
		}

		/// <summary>
		/// $select: the service names of the statement's columns and of the table's columns it orders by (empty for "*", for
		/// a function or expression in the select list or ORDER BY, and where the row filter applies a condition, so that the
		/// columns they name come back).
		/// </summary>
		internal string u() {
			if (statement == null || statement.IsAsteriskQuery() || Rest(statement.GetCriteria()) != null) {
				return "";
			}
			List<string> names = new List<string>();
			List<SqlColumn> columns = new List<SqlColumn>(statement.GetColumns());
			foreach (SqlOrderSpec spec in statement.GetOrderBy()) {
				if (spec.GetExpr() is SqlColumn && B.Find(((SqlColumn)spec.GetExpr()).GetColumnName()) != null) {
					columns.Add((SqlColumn)spec.GetExpr());
				} else if (!(spec.GetExpr() is SqlGeneralColumn || spec.GetExpr() is SqlValueExpression)) {
					return "";
				}
			}
			foreach (SqlColumn column in columns) {
				if (!(column is SqlGeneralColumn)) {
					return "";
				}
				ColumnInfo info = B.Find(column.GetColumnName());
				string name = info == null ? column.GetColumnName() : FeedQueryBase.qo(info);
				if (!name.StartsWith("EvdeFen.") && !names.Contains(name)) {
					names.Add(name);
				}
			}
			return string.Join(",", names.ToArray());
		}

		/// <summary>
		/// $orderby: each ORDER BY column with asc or desc.
		/// </summary>
		internal virtual string n() {
			if (statement == null) {
				return "";
			}
			List<string> parts = new List<string>();
			foreach (SqlOrderSpec spec in statement.GetOrderBy()) {
				SqlColumn column = spec.GetExpr() as SqlColumn;
				if (column == null) {
					throw new MirorelException("OData", "Only columns can be ordered by in the service's query.");
				}
				parts.Add(Name(column.GetColumnName()) + (spec.GetOrder() == SortOrder.Desc ? " desc" : " asc"));
			}
			return string.Join(",", parts.ToArray());
		}

		/// <summary>
		/// $filter: the WHERE clause in OData's terms (comparisons of a column with a value, AND, OR, IN), without
		/// its AND-joined conditions that can't be sent (Rest), NOT among them.
		/// </summary>
		internal string g() {
			return statement == null || statement.GetCriteria() == null ? "" : Filter(statement.GetCriteria(), true) ?? "";
		}

		/// <summary>The AND-joined conditions of the WHERE clause that $filter does not take, for the row filter; null when it takes all.</summary>
		internal SqlConditionNode Rest(SqlConditionNode node) {
			SqlCondition and = node as SqlCondition;
			if (and != null && and.GetLogicOp() == SqlLogicalOperator.And) {
				SqlConditionNode left = Rest(and.GetLeft()), right = Rest(and.GetRight());
				return left == null ? right : right == null ? left : new SqlCondition(left, SqlLogicalOperator.And, right);
			}
			return node == null || Filter(node, false) != null ? null : node;
		}

		/// <summary>
		/// The address of the one entity the WHERE clause asks for (only its keys, each equal to a value; when the
		/// service is asked by key), else "".
		/// </summary>
		internal string H(string baseUrl, string entitySet, string href) {
			if (!getOnKeyFilter || statement == null || statement.GetCriteria() == null) {
				return "";
			}
			List<ColumnInfo> keys = new List<ColumnInfo>();
			foreach (ColumnInfo column in B) {
				if (column.GetIsKey() && !FeedQueryBase.qo(column).StartsWith("EvdeFen.")) {
					keys.Add(column);
				}
			}
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (keys.Count == 0 || !KeyValues(statement.GetCriteria(), values) || values.Count != keys.Count) {
				return "";
			}
			List<string> parts = new List<string>();
			foreach (ColumnInfo key in keys) {
				string value;
				if (!values.TryGetValue(key.GetColumnName(), out value)) {
					return "";
				}
				parts.Add(Uri.EscapeUriString(KeyFormatter.Format(key.GetExtraInfo("other:internaldatatype"), value, 3.0, keys.Count > 1 ? FeedQueryBase.qo(key) + "=" : "", false, null, null, null, "", true)));
			}
			string set = FeatureFlags.lp(href) ? (baseUrl ?? "").TrimEnd('/') + "/" + entitySet : href;
			return set + "(" + string.Join(",", parts.ToArray()) + ")";
		}

		/// <summary>Whether the criteria hold nothing but PartitionKey and RowKey, each equal to a value (a point read).</summary>
		internal static bool OnlyKeys(SqlConditionNode criteria) {
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			return KeyValues(criteria, values) && values.Count == 2 && values.ContainsKey("PartitionKey") && values.ContainsKey("RowKey");
		}

		/// <summary>
		/// Collects column = value pairs joined by AND; false when the criteria hold anything else or give a column two values.
		/// </summary>
		private static bool KeyValues(SqlConditionNode criteria, Dictionary<string, string> values) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				return condition.GetLogicOp() == SqlLogicalOperator.And && KeyValues(condition.GetLeft(), values) && KeyValues(condition.GetRight(), values);
			}
			SqlCriteria leaf = criteria as SqlCriteria;
			if (leaf == null || leaf.GetOperator() != ComparisonType.EQUAL || !(leaf.GetLeft() is SqlGeneralColumn) || !(leaf.GetRight() is SqlValueExpression)) {
				return false;
			}
			SqlValue value = leaf.GetRight().Evaluate();
			if (value == null || value.GetOriginalValue() == null) {
				return false;
			}
			string name = ((SqlGeneralColumn)leaf.GetLeft()).GetColumnName(), text = EntityBody.Text(value.GetOriginalValue()), seen;
			bool agrees = !values.TryGetValue(name, out seen) || seen == text;
			values[name] = text;
			return agrees;
		}

		private string Name(string column) {
			ColumnInfo info = B.Find(column);
			return info == null ? column : FeedQueryBase.qo(info);
		}

		/// <summary>The condition as a filter; null where it can't be sent (top: an AND of the WHERE clause sends the parts it can).</summary>
		private string Filter(SqlConditionNode node, bool top) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				string op = condition.GetLogicOp() == SqlLogicalOperator.And ? " and " : " or ";
				top &= op == " and ";
				string left = Filter(condition.GetLeft(), top), right = Filter(condition.GetRight(), top);
				return left == null || right == null ? (top ? left ?? right : null) : "(" + left + ")" + op + "(" + right + ")";
			}
			// NOT is left to the row filter: the service's not keeps the entities that lack the property.
			SqlCriteria criteria = node as SqlCriteria;
			if (criteria != null) {
				SqlExpression left = criteria.GetLeft();
				SqlExpression right = criteria.GetRight();
				ComparisonType op = criteria.GetOperator();
				if (!(left is SqlGeneralColumn) && right is SqlGeneralColumn) {
					SqlExpression swap = left;
					left = right;
					right = swap;
					op = Reverse(op);
				}
				SqlGeneralColumn column = left as SqlGeneralColumn;
				if (column != null && Name(column.GetColumnName()).StartsWith("EvdeFen.")) {
					return null;
				}
				if (column != null && op == ComparisonType.IN && right is SqlExpressionList) {
					List<string> parts = new List<string>();
					foreach (SqlExpression item in ((SqlExpressionList)right).GetExprList()) {
						parts.Add(Name(column.GetColumnName()) + " eq " + Literal(column.GetColumnName(), item));
					}
					return "(" + string.Join(" or ", parts.ToArray()) + ")";
				}
				string odataOp = Operator(op);
				if (column != null && odataOp != null && right is SqlValueExpression) {
					return Name(column.GetColumnName()) + " " + odataOp + " " + Literal(column.GetColumnName(), right);
				}
			}
			return null;
		}

		private static ComparisonType Reverse(ComparisonType op) {
			switch (op) {
				case ComparisonType.BIGGER: return ComparisonType.SMALLER;
				case ComparisonType.BIGGER_EQUAL: return ComparisonType.SMALLER_EQUAL;
				case ComparisonType.SMALLER: return ComparisonType.BIGGER;
				case ComparisonType.SMALLER_EQUAL: return ComparisonType.BIGGER_EQUAL;
				default: return op;
			}
		}

		private static string Operator(ComparisonType op) {
			switch (op) {
				case ComparisonType.EQUAL: return "eq";
				case ComparisonType.NOT_EQUAL: return "ne";
				case ComparisonType.BIGGER: return "gt";
				case ComparisonType.BIGGER_EQUAL: return "ge";
				case ComparisonType.SMALLER: return "lt";
				case ComparisonType.SMALLER_EQUAL: return "le";
				default: return null;
			}
		}

		/// <summary>
		/// A value as an OData literal of the column's Edm type.
		/// </summary>
		private string Literal(string column, SqlExpression expression) {
			SqlValue value = expression.Evaluate();
			object original = value == null ? null : value.GetOriginalValue();
			if (original == null) {
				return "null";
			}
			ColumnInfo info = B.Find(column);
			string type = info == null ? null : FeatureFlags.vJ(info.GetExtraInfo("other:internaldatatype"), EdmTypeMapper.GetEdmTypeName(info.GetDataType()));
			return KeyFormatter.Format(type, EntityBody.Text(original), 3.0, "", false, null, null, null, "", true);
		}
	}

	/// <summary>
	/// The query options of the Table service: it takes no $orderby.
	/// </summary>
	internal class TableQueryOptionsBuilder : QueryOptionsBuilder {
		internal override string n() {
			return "";
		}
	}

	/// <summary>
	/// Writes a value as an OData (v3) literal of an Edm type: quoted text (quotes doubled), numbers as they are
	/// (Int64 with L, Double with a decimal point), datetime'..', guid'..', X'..' for binary, true/false.
	/// </summary>
	internal static class KeyFormatter {
		internal static string Format(string keyType, string keyValue, double version, string prefix, bool convertToGmt, string dateTimeFormat, string dateFormat, string timeFormat, string suffix, bool quoteStrings) {
			string type = FeatureFlags.vJ(keyType, "Edm.String");
			string literal;
			switch (type) {
				case "Edm.Int32":
				case "Edm.Int16":
				case "Edm.Byte":
				case "Edm.SByte":
				case "Edm.Decimal":
					literal = keyValue;
					break;
				case "Edm.Int64":
					literal = keyValue + (version < 4.0 ? "L" : "");
					break;
				case "Edm.Double":
				case "Edm.Single":
					literal = keyValue.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 ? keyValue + ".0" : keyValue;
					break;
				case "Edm.Boolean":
					literal = MirorelValueParser.ParseBool(keyValue) ? "true" : "false";
					break;
				case "Edm.DateTime":
				case "Edm.DateTimeOffset":
					DateTime date = DateTime.Parse(keyValue, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
					string text = date.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);
					literal = version < 4.0 ? "datetime'" + text + "'" : text;
					break;
				case "Edm.Guid":
					literal = version < 4.0 ? "guid'" + keyValue + "'" : keyValue;
					break;
				case "Edm.Binary":
					literal = "X'" + BitConverter.ToString(Convert.FromBase64String(keyValue)).Replace("-", "") + "'";
					break;
				default:
					literal = quoteStrings ? "'" + keyValue.Replace("'", "''") + "'" : keyValue;
					break;
			}
			return prefix + literal + suffix;
		}
	}
}
