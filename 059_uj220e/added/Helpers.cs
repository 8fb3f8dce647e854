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
	internal sealed class Cb : Exception {
		public Cb(Exception inner) : base(inner.Message, inner) {
		}

		public Cb(string message) : base(message) {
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
	internal static class LZn {
		public static Exception b(string code, string message, object[] args) {
			return new ProviderException(code, string.Format(message, args));
		}
	}

	internal static class KRi {
		public static Exception A(string code, string message, object[] args) {
			return new ProviderException(code, string.Format(message, args));
		}
	}

	/// <summary>Text of substrings (LjX.W from, to) and of errors (LjZ.J, Lvh.N).</summary>
	internal static class LjX {
		public static string W(string value, int start, int end) {
			return value.Substring(start, end - start);
		}
	}

	internal static class LjZ {
		public static string J(Exception error) {
			return error.Message;
		}
	}

	internal static class Lvh {
		public static string N(Exception error) {
			return error.Message;
		}
	}

	/// <summary>The affected rows of an item (b) and the rows it reports (u).</summary>
	internal static class LZZ {
		public static void b(LWT item, int count) {
			item.AffectedRows = count;
		}

		public static void u(LWT item, RMp<LsM> rows) {
			foreach(LsM row in rows) {
				item.Rows.Add(row);
			}
		}
	}

	/// <summary>The data-access chain over the bottom layer (R) and a setting saved on the connection (W).</summary>
	internal static class DataAccessChain {
		public static IDataAccess R(IDataConnection connection, DataAccessOptions options, IDataAccess bottom) {
			return new KRA(connection, bottom);
		}

		public static void W(LWT item, string name, object value) {
			((jW)item.jG("connection")).SetConnectionProperty(name, Convert.ToString(value));
		}
	}

	/// <summary>The OAuth settings of a connection put into the request settings (u for OAuth 2, c for OAuth 1).</summary>
	internal static class LZC {
		/// <summary>The callback address used when the connection gives none (none is known to the part).</summary>
		public static readonly string S = null;

		public static void u(IDataConnection connection, LsM cache, string clientId, string clientSecret, string callbackUrl) {
			cache.Cj("OAuthAccessToken", connection.GetConnectionProperty("OAuthAccessToken"));
			cache.Cj("OAuthClientId", clientId ?? connection.GetConnectionProperty("OAuthClientId"));
			cache.Cj("OAuthClientSecret", clientSecret ?? connection.GetConnectionProperty("OAuthClientSecret"));
			cache.Cj("CallbackURL", connection.GetConnectionProperty("CallbackURL") ?? callbackUrl);
		}

		public static void c(IDataConnection connection, LsM cache, string clientId, string clientSecret, string callbackUrl) {
			u(connection, cache, clientId, clientSecret, callbackUrl);
			cache.Cj("OAuthVersion", "1.0");
		}
	}

	/// <summary>Text helpers of the handlers.</summary>
	internal static class uQ {
		public static void QJ(LsM from, LsM to, bool overwrite) {
			Lee keys = from.jr().q();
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

		public static byte[] y(LWX stream) {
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
		public static void Q(LsM settings, string[] messagePaths, string[] codePaths, string[] c, string[] p, string o, string[] y, string[] k, string j) {
			settings.Cj("ErrorMessagePaths", messagePaths == null ? null : string.Join(",", messagePaths));
			settings.Cj("ErrorCodePaths", codePaths == null ? null : string.Join(",", codePaths));
		}
	}

	/// <summary>Helpers of the handlers over the connection, the statement and the table's columns.</summary>
	internal static class av {
		/// <summary>The connection's properties into the settings (a setting already there stays).</summary>
		public static void b(LsM cache, IDataConnection connection) {
			foreach(string name in connection.ListConnectionPropertyNames()) {
				if(cache.ji(name) == null) {
					cache.Cj(name, connection.GetConnectionProperty(name));
				}
			}
		}

		/// <summary>Name=value pairs (separated by ';').</summary>
		public static LeG g(string text) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = text ?? "";
			LeG values = new LeG();
			foreach(string name in builder.Keys) {
				values.X(name, Convert.ToString(builder[name]));
			}
			return values;
		}

		/// <summary>Whether the item asks only for a table's metadata (its "_op" is "metadata"): no statement is prepared.</summary>
		public static bool M(LWT item) {
			return uQ.uA(item.jC("_op"), "metadata");
		}

		public static string v(StatementType type) {
			return type.ToString();
		}

		public static pD YY(jW connection, string table) {
			return new pD(connection.GetColumns(null, null, table));
		}

		public static TableInfo J(LWT item, string table, bool required) {
			return ((jW)item.jG("connection")).Table(table, required);
		}

		/// <summary>The JSON kind of a data type: numbers and booleans raw, the rest as given.</summary>
		public static int Yx(int dataType, int nullValue) {
			switch((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean:
				case System.Data.DbType.Double:
				case System.Data.DbType.Int32:
					return Lp<Li>.aft;
				default:
					return nullValue;
			}
		}

		/// <summary>The values an upsert gives back as the item's output row.</summary>
		public static void p(LWT item, RZW<string, Lsv> values, object owner) {
			Lee keys = values.q();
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

		public static void YG(SqlValueExpression expression, iK value) {
			object parameter = expression.Evaluate().GetOriginalValue();
			value.Q = parameter == null ? null : parameter is bool ? ((bool)parameter ? "true" : "false") : Convert.ToString(parameter, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>A column compared with a value: the column (by name) and both values; false for anything else.</summary>
		public static bool y(SqlCriteria criteria, iK leftValue, iK rightValue, pD table, ComparisonType type, string nameKey) {
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			SqlValueExpression value = criteria.GetRight() as SqlValueExpression;
			if(column == null || value == null || table.R(column.GetColumnName()) == null) {
				return false;
			}
			H(column, leftValue, table, nameKey);
			YG(value, rightValue);
			return true;
		}

		public static void H(SqlColumn column, iK value, pD table, string nameKey) {
			value.d = table.R(column.GetColumnName());
			string name = value.d == null ? null : value.d.GetExtraInfo(nameKey);
			value.Q = string.IsNullOrEmpty(name) ? column.GetColumnName() : name;
		}

		/// <summary>Whether the operator is one the column lists (a column that lists none takes any).</summary>
		public static bool YU(string supportedOperators, ComparisonType comparison) {
			return string.IsNullOrEmpty(supportedOperators) || Array.Exists(uQ.fW(supportedOperators, ","), name => uQ.uA(name.Trim(), comparison.ToString()));
		}

		/// <summary>The first path whose {names} the parameters all have, filled; the parameters it took are taken out.</summary>
		public static string l(RMp<uj> parameters, string[] paths, bool useInternalNames, bool escape) {
			foreach(string path in paths) {
				string result = path;
				List<uj> used = new List<uj>();
				foreach(System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(path, "\\{([^}]+)\\}")) {
					uj parameter = null;
					foreach(uj item in parameters) {
						if(uQ.uA(item.g, match.Groups[1].Value)) {
							parameter = item;
						}
					}
					if(parameter == null) {
						result = null;
						break;
					}
					used.Add(parameter);
					result = result.Replace(match.Value, escape ? uQ.QZ(parameter.Value) : parameter.Value);
				}
				if(result != null) {
					foreach(uj item in used) {
						parameters.Remove(item);
					}
					return result;
				}
			}
			return paths.Length == 0 ? "" : paths[0];
		}

		/// <summary>The parameters as a query string ("?a=1&amp;b=2"; empty when there are none).</summary>
		public static string YO(RMp<uj> parameters, bool escape) {
			List<string> pairs = new List<string>();
			foreach(uj item in parameters) {
				pairs.Add(item.g + "=" + (escape ? uQ.QZ(item.Value) : item.Value));
			}
			return pairs.Count == 0 ? "" : "?" + string.Join("&", pairs.ToArray());
		}

		/// <summary>The rows a DELETE ... SELECT removes, with the source's key columns; they are kept in rows.</summary>
		public static void s(ColumnInfo[] keys, ab source, LeO<LsM> rows) {
			foreach(LsM row in source.Rows) {
				rows.Add(row);
			}
		}
	}
}
