using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace fm220u {
	/// <summary>
	/// The base of the operations that call the service (UsersOperation, SurveySelectOperation). Rp takes the run's context (B), a copy of its
	/// input as the request settings (m) and, for a query, its statement (cmu), table (M), the table's columns (cmw)
	/// and the request builder (W); cnb is the service's address, under the connection's AccessURL when it has one.
	/// </summary>
	internal abstract class ServiceOperationBase {
		internal const string DefaultAccessUrl = "https://api.surveymonkey.com";

		// The page size the requests ask for (the service's own default).
		internal const int PageSize = 50;

		protected internal OperationContext B;
		protected internal Record m;
		protected internal string M;
		protected internal string cnb;
		protected internal SqlParser cmu;
		protected internal ColumnList cmw;
		protected internal RequestUrlBuilder W;

		protected internal void Rp(OperationContext context) {
			B = context;
			m = new ContextRecord();
			context.jK().CopyTo(m, true);
			cnb = MP.BN(m.je("AccessURL"), DefaultAccessUrl).TrimEnd('/') + "/v3/";
			cmu = context.jn("query") as SqlParser;
			if(cmu != null) {
				SqlStatement statement = cmu.GetStatement();
				M = statement.GetTableName();
				cmw = QueryHelpers.h((IDataConnection)context.jn("connection"), M);
				W = new RequestUrlBuilder(statement, cmw, cmu.GetStatementType(), PageSize);
			}
		}

		/// <summary>Whether the table's name ends with the suffix (ignoring case).</summary>
		public static bool P(string table, string suffix) {
			return table != null && table.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The include query of the first page's address ("&amp;include=a,b") for a next page's address that has none, else empty.</summary>
		protected internal string o(string next, string first) {
			Match include = Regex.Match(first, "[?&](include=[^&]*)");
			return !include.Success || Regex.IsMatch(next, "[?&]include=") ? "" : (next.Contains("?") ? "&" : "?") + include.Groups[1].Value;
		}
	}

	/// <summary>The base of the provider's request builders (RequestUrlBuilder builds a request's address from a statement).</summary>
	internal abstract class RequestBuilderBase {
	}

	/// <summary>The columns of a table (k); Find gives one by name (ignoring case), null when absent.</summary>
	internal sealed class ColumnList : ItemList<ColumnInfo> {
		public ColumnList(IEnumerable<ColumnInfo> columns) : base(columns) {
		}

		public ColumnInfo[] k() {
			return ToArray(typeof(ColumnInfo));
		}

		internal ColumnInfo Find(string name) {
			foreach(ColumnInfo column in this) {
				if(MP.Bg(column.GetColumnName(), name)) {
					return column;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// A side of a comparison: R its text (a column's internal name, else its name; a value's text), Q the column,
	/// ID() the name an address takes (a column's in lower case, a value's text) and IO() the values of an IN list.
	/// </summary>
	internal sealed class ComparisonSide {
		public string R;
		public ColumnInfo Q;
		internal readonly ItemCollection<string> Values = new ItemCollection<string>();

		public string ID() {
			return Q != null && R != null ? R.ToLowerInvariant() : R;
		}

		public ItemCollection<string> IO() {
			return Values;
		}
	}

	/// <summary>A request parameter: I its name, T its value and the comparison it came from (EQUAL unless given).</summary>
	internal sealed class RequestParameter {
		public string I;
		public string T;
		internal readonly string Comparison;

		public RequestParameter(string name, string value) : this(name, value, ComparisonType.EQUAL.ToString()) {
		}

		public RequestParameter(string name, string value, string comparison) {
			I = name;
			T = value;
			Comparison = comparison;
		}
	}

	/// <summary>The sub-repeat paths of a response's pages, questions and answers: W for one response (by id), crh for a page of them.</summary>
	internal static class SubRepeatPaths {
		public static readonly string[] W = { "/json/pages/", "/json/pages/questions/", "/json/pages/questions/answers/" };
		public static readonly string[] crh = { "/json/data/pages/", "/json/data/pages/questions/", "/json/data/pages/questions/answers/" };
	}

	/// <summary>A point in time (UTC): k reads one, o moves it by seconds, gb writes it in a format.</summary>
	internal sealed class UtcTimestamp {
		private DateTime value;

		private UtcTimestamp(DateTime value) {
			this.value = value;
		}

		/// <summary>Reads a date or date and time; without a zone it is taken as UTC (utc), else as local time.</summary>
		public static UtcTimestamp k(string text, bool exact, bool utc) {
			DateTimeStyles styles = utc ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal;
			DateTime parsed;
			if(!DateTime.TryParse(text, CultureInfo.InvariantCulture, styles, out parsed)) {
				throw new YL("500", "Could not read the date: " + text + ".");
			}
			return new UtcTimestamp(parsed);
		}

		public void o(int seconds) {
			value = value.AddSeconds(seconds);
		}

		public string gb(string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The query helpers of the operations: the columns (h) and tables (u) of the connection, the comparisons of a
	/// statement (d, Qn), the address of a request (r), the columns' internal names (E, Qe), aggregates (F), the
	/// values mirrored from the query into the rows (Y, o) and the connection's cache (uA).
	/// </summary>
	internal static class QueryHelpers {
		public static ColumnList h(IDataConnection connection, string table) {
			return new ColumnList(connection.GetColumns(null, null, table));
		}

		/// <summary>The table of that name; an unknown one is an error when required, else null.</summary>
		public static TableInfo u(OperationContext context, string table, bool required) {
			TableInfo[] tables = ((SurveyMonkeyConnection)context.jn("connection")).GetTables(null, null, table);
			if(tables.Length == 0) {
				if(required) {
					throw LocalizedMessages.LC("500", "A table could not be found that matches {0}.", new object[] { table });
				}
				return null;
			}
			return tables[0];
		}

		/// <summary>
		/// Reads a comparison of a column of the table with a value (or an IN list): false for anything else. The
		/// column is named by its extra info nameInfo when it has one.
		/// </summary>
		public static bool d(SqlCriteria criteria, ComparisonSide column, ComparisonSide value, ColumnList columns, ComparisonType op, string nameInfo) {
			SqlColumn left = criteria.GetLeft() as SqlColumn;
			ColumnInfo info = left == null ? null : columns.Find(left.GetColumnName());
			if(info == null) {
				return false;
			}
			column.Q = info;
			column.R = MP.BN(info.GetExtraInfo(nameInfo), info.GetColumnName());
			SqlExpression right = criteria.GetRight();
			if(right is SqlExpressionList) {
				foreach(SqlExpression item in ((SqlExpressionList)right).GetExprList()) {
					SqlValueExpression itemValue = item as SqlValueExpression;
					if(itemValue == null) {
						return false;
					}
					value.Values.Add(itemValue.GetParameterValueAsString());
				}
				value.R = value.Values.Count() > 0 ? value.Values.Fv(0) : null;
				return true;
			}
			SqlValueExpression single = right as SqlValueExpression;
			if(single == null) {
				return false;
			}
			value.R = single.GetParameterValueAsString();
			value.Values.Add(value.R);
			return true;
		}

		/// <summary>The value an equality in the condition (its AND parts) gives the column, null when none does.</summary>
		public static string Qn(SqlExpression condition, string columnName) {
			if(condition is SqlCondition) {
				SqlCondition and = (SqlCondition)condition;
				if(and.GetLogicOp() != SqlLogicalOperator.And) {
					return null;
				}
				return Qn(and.GetLeft(), columnName) ?? Qn(and.GetRight(), columnName);
			}
			SqlCriteria criteria = condition as SqlCriteria;
			if(criteria == null || criteria.GetOperator() != ComparisonType.EQUAL || !(criteria.GetLeft() is SqlColumn) || !(criteria.GetRight() is SqlValueExpression)) {
				return null;
			}
			return MP.Bg(((SqlColumn)criteria.GetLeft()).GetColumnName(), columnName) ? ((SqlValueExpression)criteria.GetRight()).GetParameterValueAsString() : null;
		}

		/// <summary>
		/// Refuses a condition on an input the rows hold only as the value an equality every row must meet gives it (a
		/// column mirrored to the output, but the key, or a hidden input) where no such equality gives one.
		/// </summary>
		public static void Mirrored(SqlConditionNode node, SqlExpression where, ColumnList columns) {
			SqlCriteria criteria = node as SqlCriteria;
			ColumnInfo column = criteria == null || !(criteria.GetLeft() is SqlColumn) ? null : columns.Find(((SqlColumn)criteria.GetLeft()).GetColumnName());
			if(node is SqlCondition || node is SqlConditionNot) {
				Mirrored(node is SqlConditionNot ? ((SqlConditionNot)node).GetCondition() : ((SqlCondition)node).GetLeft(), where, columns);
				Mirrored(node is SqlConditionNot ? null : ((SqlCondition)node).GetRight(), where, columns);
			} else if(column != null && !column.GetIsKey() && (MP.BD(column.GetExtraInfo("other:mirrorToOutput"), false) || column.GetIsHidden()) && Qn(where, column.GetColumnName()) == null) {
				throw LocalizedMessages.LC("500", "The input {0} is taken only from an equality (=) that every row must meet.", new object[] { column.GetColumnName() });
			}
		}

		/// <summary>
		/// The address of the endpoint whose {name} parts the equality parameters fill, the one with the most such
		/// parts first (of equals, the later one: a parent's list, whose rows the other conditions are applied to);
		/// used gives that endpoint. When none is filled whole, the inputs missing are refused by their column's name.
		/// With escape the values are URL-escaped.
		/// </summary>
		public static string r(ItemCollection<RequestParameter> parameters, string[] endpoints, bool escape, ColumnList columns, out string used) {
			string best = null;
			int bestCount = -1;
			List<string> missing = new List<string>();
			used = null;
			foreach(string endpoint in endpoints) {
				MatchCollection names = Regex.Matches(endpoint, "\\{([^}]+)\\}");
				string address = endpoint;
				bool filled = true;
				foreach(Match name in names) {
					RequestParameter parameter = Find(parameters, name.Groups[1].Value);
					if(parameter == null) {
						filled = false;
						ColumnInfo column = columns.Find(name.Groups[1].Value);
						if(!missing.Contains(column == null ? name.Groups[1].Value : column.GetColumnName())) {
							missing.Add(column == null ? name.Groups[1].Value : column.GetColumnName());
						}
						break;
					}
					address = address.Replace(name.Value, escape ? Uri.EscapeDataString(parameter.T ?? "") : parameter.T);
				}
				if(filled && names.Count >= bestCount) {
					best = address;
					bestCount = names.Count;
					used = endpoint;
				}
			}
			if(best == null) {
				throw LocalizedMessages.LC("500", "The input {0} is required: give it by an equality (=) that every row must meet.", new object[] { string.Join(" or ", missing.ToArray()) });
			}
			return best;
		}

		private static RequestParameter Find(ItemCollection<RequestParameter> parameters, string name) {
			foreach(RequestParameter parameter in parameters) {
				if(MP.Bg(parameter.I, name) && parameter.Comparison == ComparisonType.EQUAL.ToString()) {
					return parameter;
				}
			}
			return null;
		}

		/// <summary>Notes a column's internal name (its extra info nameInfo) with the column's name.</summary>
		public static void E(ColumnInfo column, KeyMap<string, string> internalNames, string nameInfo) {
			string internalName = column.GetExtraInfo(nameInfo);
			if(!MP.bU(internalName)) {
				internalNames.E(internalName, column.GetColumnName());
			}
		}

		/// <summary>Renames the layout's internal names to the columns' names.</summary>
		public static void Qe(NameMap layout, KeyMap<string, string> internalNames) {
			foreach(KeyValuePair<string, string> name in internalNames) {
				object index = layout.f(name.Key);
				if(index != null && !MP.Bg(name.Key, name.Value)) {
					layout.Remove(name.Key);
					layout.B(name.Value, index);
				}
			}
		}

		/// <summary>
		/// For a column with an aggregate (its extra info aggregateInfo, a path under the row), adds that path under
		/// the repeat path to the settings' list pathsName and the column's name to namesName.
		/// </summary>
		public static void F(ColumnInfo column, Record settings, string aggregateInfo, string pathsName, string namesName, string repeatPath) {
			string aggregate = column.GetExtraInfo(aggregateInfo);
			if(MP.bU(aggregate)) {
				return;
			}
			settings.OR(pathsName, (repeatPath ?? "").TrimEnd('/') + "/" + aggregate.TrimStart('/'));
			settings.OR(namesName, column.GetColumnName());
		}

		/// <summary>
		/// For the columns marked by mirrorInfo that the statement gives a value by equality, adds the column to the
		/// layout (when absent) and notes the value in mirrored.
		/// </summary>
		public static void Y(NameMap layout, ColumnList columns, SqlStatement statement, NameMap mirrored, string mirrorInfo) {
			foreach(ColumnInfo column in columns.k()) {
				if(!MP.BD(column.GetExtraInfo(mirrorInfo), false)) {
					continue;
				}
				string value = Qn(statement.GetCriteria(), column.GetColumnName());
				if(value == null) {
					continue;
				}
				if(!layout.ContainsKey(column.GetColumnName())) {
					layout.B(column.GetColumnName(), layout.Q());
				}
				mirrored.B(column.GetColumnName(), value);
			}
		}

		/// <summary>Puts the mirrored values into a row's values.</summary>
		public static void o(NameMap layout, RowValues values, NameMap mirrored) {
			foreach(KeyValuePair<string, object> value in mirrored) {
				object index = layout.f(value.Key);
				if(index != null) {
					values.J((int)index, value.Value);
				}
			}
		}

		public static AnswerCache uA(OperationContext context) {
			return ((SurveyMonkeyConnection)context.jn("connection")).Cache;
		}
	}
}
