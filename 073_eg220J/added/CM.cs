using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using EvdeFen.Objects;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;

namespace eg220J {
	/// <summary>Helpers of the request builder and the operations.</summary>
	internal static class CM {
		private static readonly Regex PathParameter = new Regex(@"\{([^}]+)\}");

		/// <summary>
		/// The first of the paths whose every {name} has a service parameter, with the values put in (URL-encoded
		/// when encode is set, names matched ignoring case when ignoreCase is set); when consume is set, a parameter
		/// put into the path is left out of the query (l).
		/// </summary>
		public static string O(yfH<RequestParameter> parameters, string[] paths, bool encode, bool ignoreCase, bool consume) {
			string missing = null;
			foreach(string path in paths) {
				List<RequestParameter> found = new List<RequestParameter>();
				missing = null;
				foreach(Match match in PathParameter.Matches(path)) {
					RequestParameter parameter = Find(parameters, match.Groups[1].Value, ignoreCase);
					if(parameter == null) {
						missing = match.Groups[1].Value;
						break;
					}
					found.Add(parameter);
				}
				if(missing != null) {
					continue;
				}
				string result = path;
				foreach(RequestParameter parameter in found) {
					result = Regex.Replace(result, "\\{" + Regex.Escape(parameter.k) + "\\}", (encode ? IC.UZ(parameter.e) : parameter.e).Replace("$", "$$"), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
					parameter.used = consume;
				}
				return result;
			}
			throw new ProviderException("500", "The " + missing + " must be specified.");
		}

		/// <summary>The query string of the parameters the path did not take ("" when none).</summary>
		public static string l(yfH<RequestParameter> parameters, bool encode) {
			StringBuilder query = new StringBuilder();
			foreach(RequestParameter parameter in parameters) {
				if(!parameter.used) {
					query.Append(query.Length == 0 ? "?" : "&").Append(encode ? IC.UZ(parameter.k) : parameter.k).Append('=').Append(encode ? IC.UZ(parameter.e) : parameter.e);
				}
			}
			return query.ToString();
		}

		/// <summary>
		/// Reads a criterion of the form column op value: the column (with its internal name from the extra info
		/// named infoName) into left, the value into right. False for any other form or an unknown column.
		/// </summary>
		public static bool g(SqlCriteria criteria, By left, By right, GV columns, ComparisonType op, string infoName) {
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			SqlExpression value = criteria.GetRight();
			if(column == null || value == null || value is SqlColumn) {
				return false;
			}
			try {
				left.t = columns.v(column.GetColumnName());
			} catch(ProviderException) {
				return false;
			}
			left.column = column;
			string internalName = left.t.GetExtraInfo(infoName);
			left.internalName = IC.Ui(internalName) ? left.t.GetColumnName() : internalName;
			right.V = value.Evaluate().GetValueAsString(null);
			return true;
		}

		/// <summary>The value given for a column in an INSERT or UPDATE column list (null when none).</summary>
		public static string Ij(SqlCollection<SqlColumn> columns, string name) {
			foreach(SqlColumn column in columns) {
				if(IC.dt(column.GetColumnName(), name)) {
					return column.IsValueNull() ? null : column.EvaluateValue().GetValueAsString(null);
				}
			}
			return null;
		}

		/// <summary>The value a criterion column = value under AND gives for a column (null when none).</summary>
		public static string ID(SqlConditionNode criteria, string name) {
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null) {
				if(condition.GetLogicOp() != SqlLogicalOperator.And) {
					return null;
				}
				string value = ID(condition.GetLeft(), name);
				return value ?? ID(condition.GetRight(), name);
			}
			SqlCriteria single = criteria as SqlCriteria;
			SqlColumn column = single == null ? null : single.GetLeft() as SqlColumn;
			if(column == null || single.GetOperator() != ComparisonType.EQUAL || !IC.dt(column.GetColumnName(), name) || single.GetRight() is SqlColumn) {
				return null;
			}
			return single.GetRight().Evaluate().GetValueAsString(null);
		}

		/// <summary>
		/// Asks the reader for a column as one value: the JSON below its internal path (extra info infoName) under
		/// the repeated element, named after the column.
		/// </summary>
		public static void I(ColumnInfo column, LWL input, string infoName, string xpathsName, string namesName, string repeatXPath) {
			input.gd(xpathsName, XPathOf(column, infoName, repeatXPath));
			input.gd(namesName, column.GetColumnName());
		}

		/// <summary>Notes that a column's values come under its internal name.</summary>
		public static void H(ColumnInfo column, yZR<string, string> aliases, string infoName) {
			aliases.l(column.GetColumnName().ToLower(), column.GetExtraInfo(infoName).ToLower());
		}

		/// <summary>Puts the mirror values (slot to value) into a record.</summary>
		public static void c(LXp columns, LXR record, LXp mirrorValues) {
			foreach(KeyValuePair<object, object> value in mirrorValues) {
				record.x((int)value.Key, (string)value.Value);
			}
		}

		private static RequestParameter Find(yfH<RequestParameter> parameters, string name, bool ignoreCase) {
			foreach(RequestParameter parameter in parameters) {
				if(ignoreCase ? IC.dt(parameter.k, name) : parameter.k == name) {
					return IC.Ui(parameter.e) ? null : parameter;
				}
			}
			return null;
		}

		/// <summary>The path of a column below the repeated element: its internal name with '_' as the separator.</summary>
		internal static string XPathOf(ColumnInfo column, string infoName, string repeatXPath) {
			string internalName = column.GetExtraInfo(infoName);
			string name = IC.Ui(internalName) ? column.GetColumnName() : internalName;
			return repeatXPath.TrimEnd('/') + "/" + name.Replace('_', '/');
		}
	}
}
