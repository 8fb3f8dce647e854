using System;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace uj220e {
	/// <summary>An error of the provider with its code.</summary>
	internal class ProviderException : Exception {
		public readonly string Code;

		public ProviderException(string code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>An error that wraps another, or a message.</summary>
	internal sealed class WrappedException : Exception {
		public WrappedException(Exception inner) : base(inner.Message, inner) {
		}

		public WrappedException(string message) : base(message) {
		}
	}

	/// <summary>An error of the cipher with its number.</summary>
	internal sealed class CipherException : Exception {
		public readonly int Number;

		public CipherException(int number, string message) : base(message) {
			Number = number;
		}
	}

	/// <summary>The errors of the generic handlers (b) and of the Asana handlers (A): a code and a formatted message.</summary>
	internal static class HandlerErrors {
		public static Exception b(string code, string message, object[] args) {
			return new ProviderException(code, string.Format(message, args));
		}
	}

	internal static class AsanaHandlerErrors {
		public static Exception A(string code, string message, object[] args) {
			return new ProviderException(code, string.Format(message, args));
		}
	}

	/// <summary>Text of substrings (Substrings.W from, to) and of errors (ErrorText.J, ErrorMessageText.N).</summary>
	internal static class Substrings {
		public static string W(string value, int start, int end) {
			return value.Substring(start, end - start);
		}
	}

	internal static class ErrorText {
		public static string J(Exception error) {
			return error.Message;
		}
	}

	internal static class ErrorMessageText {
		public static string N(Exception error) {
			return error.Message;
		}
	}

	/// <summary>The affected rows of an item (b) and the rows it reports (u).</summary>
	internal static class RowCounts {
		public static void b(PipelineItem item, int count) {
			item.AffectedRows = count;
		}

		public static void u(PipelineItem item, RMp<NamedValues> rows) {
			foreach(NamedValues row in rows) {
				item.Rows.Add(row);
			}
		}
	}

	/// <summary>The data-access chain over the bottom layer (R) and a setting saved on the connection (W).</summary>
	internal static class DataAccessChain {
		public static IDataAccess R(IDataConnection connection, DataAccessOptions options, IDataAccess bottom) {
			return new PassThroughLayer(connection, bottom);
		}

		public static void W(PipelineItem item, string name, object value) {
			((ProviderConnection)item.jG("connection")).SetConnectionProperty(name, Convert.ToString(value));
		}
	}

	/// <summary>The OAuth settings of a connection put into the request settings (u for OAuth 2, c for OAuth 1).</summary>
	internal static class OAuthRequestSettings {
		/// <summary>The callback address used when the connection gives none (none is known to the part).</summary>
		public static readonly string S = null;

		public static void u(IDataConnection connection, NamedValues cache, string clientId, string clientSecret, string callbackUrl) {
			cache.Cj("OAuthAccessToken", connection.GetConnectionProperty("OAuthAccessToken"));
			cache.Cj("OAuthClientId", clientId ?? connection.GetConnectionProperty("OAuthClientId"));
			cache.Cj("OAuthClientSecret", clientSecret ?? connection.GetConnectionProperty("OAuthClientSecret"));
			cache.Cj("CallbackURL", connection.GetConnectionProperty("CallbackURL") ?? callbackUrl);
		}

		public static void c(IDataConnection connection, NamedValues cache, string clientId, string clientSecret, string callbackUrl) {
			u(connection, cache, clientId, clientSecret, callbackUrl);
			cache.Cj("OAuthVersion", "1.0");
		}
	}

	/// <summary>Text helpers of the handlers.</summary>
	internal static class TextHelpers {
		public static void QJ(NamedValues from, NamedValues to, bool overwrite) {
			KeyWalker keys = from.jr().q();
			while(keys.Gk()) {
				string name = (string)keys.GT();
				if(overwrite || to.ji(name) == null) {
					to.Cj(name, from.ji(name));
				}
			}
		}

		public static bool Qk(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static string fH(string format, string arg) {
			return string.Format(format, arg);
		}

		public static string u(string filePath) {
			return System.IO.Path.GetFileName(filePath);
		}

		public static byte[] Cr(string value) {
			return System.Text.Encoding.UTF8.GetBytes(value);
		}

		public static byte[] y(ContentStream stream) {
			System.IO.MemoryStream bytes = new System.IO.MemoryStream();
			stream.Content.CopyTo(bytes);
			return bytes.ToArray();
		}

		public static string QF(bool value) {
			return value ? "true" : "false";
		}

		public static string[] fW(string value, string separator) {
			return value.Split(new[] { separator }, StringSplitOptions.None);
		}

		public static bool uA(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static RMp<string> CC(string[] values) {
			RMp<string> list = new RMp<string>();
			foreach(string value in values) {
				list.Add(value);
			}
			return list;
		}

		public static bool ux(string value, bool nullValue) {
			bool result;
			return bool.TryParse(value, out result) ? result : nullValue;
		}

		public static object CP(string[] names) {
			string[] sorted = (string[])names.Clone();
			Array.Sort(sorted, StringComparer.OrdinalIgnoreCase);
			return sorted;
		}

		public static string QZ(string value) {
			return Uri.EscapeDataString(value ?? "");
		}

		/// <summary>Where an error answer holds its message and code (the first path that has a value).</summary>
		public static void Q(NamedValues settings, string[] messagePaths, string[] codePaths, string[] c, string[] p, string o, string[] y, string[] k, string j) {
			settings.Cj("ErrorMessagePaths", messagePaths == null ? null : string.Join(",", messagePaths));
			settings.Cj("ErrorCodePaths", codePaths == null ? null : string.Join(",", codePaths));
		}
	}

	/// <summary>Helpers of the handlers over the connection, the statement and the table's columns.</summary>
	internal static class HandlerHelpers {
		/// <summary>The connection's properties into the settings (a setting already there stays).</summary>
		public static void b(NamedValues cache, IDataConnection connection) {
			foreach(string name in connection.ListConnectionPropertyNames()) {
				if(cache.ji(name) == null) {
					cache.Cj(name, connection.GetConnectionProperty(name));
				}
			}
		}

		/// <summary>Name=value pairs (separated by ';').</summary>
		public static NamedObjectMap g(string text) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = text ?? "";
			NamedObjectMap values = new NamedObjectMap();
			foreach(string name in builder.Keys) {
				values.X(name, Convert.ToString(builder[name]));
			}
			return values;
		}

		/// <summary>Whether the item asks only for a table's metadata (its "_op" is "metadata"): no statement is prepared.</summary>
		public static bool M(PipelineItem item) {
			return TextHelpers.uA(item.jC("_op"), "metadata");
		}

		public static string v(StatementType type) {
			return type.ToString();
		}

		public static TableColumns YY(ProviderConnection connection, string table) {
			return new TableColumns(connection.GetColumns(null, null, table));
		}

		public static TableInfo J(PipelineItem item, string table, bool required) {
			return ((ProviderConnection)item.jG("connection")).Table(table, required);
		}

		/// <summary>The JSON kind of a data type: numbers and booleans raw, the rest as given.</summary>
		public static int Yx(int dataType, int nullValue) {
			switch((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean:
				case System.Data.DbType.Double:
				case System.Data.DbType.Int32:
					return JsonValueKindCodes<JsonValueKinds>.aft;
				default:
					return nullValue;
			}
		}

		/// <summary>The values an upsert gives back as the item's output row.</summary>
		public static void p(PipelineItem item, RZW<string, UpsertOutputValue> values, object owner) {
			KeyWalker keys = values.q();
			bool any = false;
			while(keys.Gk()) {
				string name = (string)keys.GT();
				item.VL(name, values.xh(name).Value);
				any = true;
			}
			if(any) {
				item.jU();
			}
		}

		public static void YG(SqlValueExpression expression, InputValue value) {
			object parameter = expression.Evaluate().GetOriginalValue();
			value.Q = parameter == null ? null : parameter is bool ? ((bool)parameter ? "true" : "false") : Convert.ToString(parameter, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>A column compared with a value: the column (by name) and both values; false for anything else.</summary>
		public static bool y(SqlCriteria criteria, InputValue leftValue, InputValue rightValue, TableColumns table, ComparisonType type, string nameKey) {
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			SqlValueExpression value = criteria.GetRight() as SqlValueExpression;
			if(column == null || value == null || table.R(column.GetColumnName()) == null) {
				return false;
			}
			H(column, leftValue, table, nameKey);
			YG(value, rightValue);
			return true;
		}

		public static void H(SqlColumn column, InputValue value, TableColumns table, string nameKey) {
			value.d = table.R(column.GetColumnName());
			string name = value.d == null ? null : value.d.GetExtraInfo(nameKey);
			value.Q = string.IsNullOrEmpty(name) ? column.GetColumnName() : name;
		}

		/// <summary>Whether the operator is one the column lists (a column that lists none takes any).</summary>
		public static bool YU(string supportedOperators, ComparisonType comparison) {
			return string.IsNullOrEmpty(supportedOperators) || Array.Exists(TextHelpers.fW(supportedOperators, ","), name => TextHelpers.uA(name.Trim(), comparison.ToString()));
		}

		/// <summary>The first path whose {names} the parameters all have, filled; the parameters it took are taken out.</summary>
		public static string l(RMp<UrlParameter> parameters, string[] paths, bool useInternalNames, bool escape) {
			foreach(string path in paths) {
				string result = path;
				List<UrlParameter> used = new List<UrlParameter>();
				foreach(System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(path, "\\{([^}]+)\\}")) {
					UrlParameter parameter = null;
					foreach(UrlParameter item in parameters) {
						if(TextHelpers.uA(item.g, match.Groups[1].Value)) {
							parameter = item;
						}
					}
					if(parameter == null) {
						result = null;
						break;
					}
					used.Add(parameter);
					result = result.Replace(match.Value, escape ? TextHelpers.QZ(parameter.Value) : parameter.Value);
				}
				if(result != null) {
					foreach(UrlParameter item in used) {
						parameters.Remove(item);
					}
					return result;
				}
			}
			return paths.Length == 0 ? "" : paths[0];
		}

		/// <summary>The parameters as a query string ("?a=1&amp;b=2"; empty when there are none).</summary>
		public static string YO(RMp<UrlParameter> parameters, bool escape) {
			List<string> pairs = new List<string>();
			foreach(UrlParameter item in parameters) {
				pairs.Add(item.g + "=" + (escape ? TextHelpers.QZ(item.Value) : item.Value));
			}
			return pairs.Count == 0 ? "" : "?" + string.Join("&", pairs.ToArray());
		}

		/// <summary>The rows a DELETE ... SELECT removes, with the source's key columns; they are kept in rows.</summary>
		public static void s(ColumnInfo[] keys, SourceTableResolver source, ReportedRows<NamedValues> rows) {
			foreach(NamedValues row in source.Rows) {
				rows.Add(row);
			}
		}
	}
}
