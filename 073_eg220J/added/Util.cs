using System;
using System.Globalization;
using EvdeFen.Objects;

namespace eg220J {
	/// <summary>The provider's error: a code (the HTTP-like status the callers give) and its message.</summary>
	internal class ProviderException : Exception {
		public ProviderException(string code, string message) : base(message) {
			Code = code;
		}

		public string Code { get; private set; }
	}

	/// <summary>A row the statement names is not there (the service answered "not found").</summary>
	internal class NotFoundException : ProviderException {
		public NotFoundException(string message) : base("404", message) {
		}
	}

	/// <summary>The service refused the credentials.</summary>
	internal class CredentialsException : ProviderException {
		public CredentialsException(string code, string message) : base(code, message) {
		}
	}

	/// <summary>A message catalogue: h gives a message in a language (the message itself when it has none).</summary>
	internal interface ITranslationCatalog {
		string h(string language, string message);
	}

	/// <summary>Makes errors from a catalogue's messages in the current UI language.</summary>
	internal static class MessageErrors {
		public static readonly string E = "ja";

		public static ProviderException N(ITranslationCatalog catalog, string code, string message, params object[] args) {
			string text = catalog.h(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, message);
			return new ProviderException(code, args != null && args.Length > 0 ? string.Format(text, args) : text);
		}
	}

	/// <summary>A name and value the request builder sends (a path part or a query parameter).</summary>
	internal sealed class RequestParameter {
		public string k;
		public string e;
		/// <summary>Set when the value went into the path, so the query leaves it out.</summary>
		internal bool used;

		public RequestParameter(string name, string value) {
			k = name;
			e = value;
		}
	}

	/// <summary>One side of a criterion the request builder reads: the column (t, Su, Si) or the value (V).</summary>
	internal sealed class By {
		public EvdeFen.Sql.ColumnInfo t;
		public string V;
		internal EvdeFen.Sql.SqlColumn column;
		internal string internalName;

		public EvdeFen.Sql.SqlColumn Su() {
			return column;
		}

		public string Si() {
			return internalName;
		}
	}

	/// <summary>The columns of the statement's table.</summary>
	internal sealed class GV {
		private readonly EvdeFen.Sql.ColumnInfo[] columns;

		public GV(EvdeFen.Sql.ColumnInfo[] columns) {
			this.columns = columns;
		}

		/// <summary>The column of that name; an unknown name is an error.</summary>
		public EvdeFen.Sql.ColumnInfo v(string name) {
			foreach(EvdeFen.Sql.ColumnInfo column in columns) {
				if(IC.dt(column.GetColumnName(), name)) {
					return column;
				}
			}
			throw new ProviderException("500", "Unknown column: " + name + ".");
		}

		public EvdeFen.Sql.ColumnInfo[] P() {
			return columns;
		}

		public EvdeFen.Sql.ColumnInfo N(int index) {
			return columns[index];
		}
	}

	/// <summary>String helpers.</summary>
	internal static class IC {
		public static bool Ui(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool dt(string first, string second) {
			return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>"true"/"false" (also "1"/"0", "yes"/"no"), else the default.</summary>
		public static bool Z(string value, bool nullValue) {
			switch(value == null ? "" : value.Trim().ToLowerInvariant()) {
				case "true": case "1": case "yes": return true;
				case "false": case "0": case "no": return false;
				default: return nullValue;
			}
		}

		public static bool b(string value, bool nullValue) {
			return Z(value, nullValue);
		}

		public static string Um(string value) {
			return value == null ? null : value.ToLowerInvariant();
		}

		public static string Un(bool value) {
			return value ? "true" : "false";
		}

		public static string ST(Exception exception) {
			return exception.Message;
		}

		public static string Ce(string format, string[] args) {
			return string.Format(format, args);
		}

		public static int Ug(string value) {
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static int U(string value, int nullValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : nullValue;
		}

		public static bool U(string text, string part, bool ignoreCase) {
			return text != null && text.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>The parts between the separators; null for null.</summary>
		public static string[] dU(string value, string separator) {
			return value == null ? null : value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		public static bool H(string[] values, string value, bool ignoreCase) {
			foreach(string item in values) {
				if(ignoreCase ? dt(item, value) : item == value) {
					return true;
				}
			}
			return false;
		}

		/// <summary>URL-encodes a path or query value.</summary>
		public static string UZ(string value) {
			return Uri.EscapeDataString(value ?? "");
		}

		public static string[] Sl(string[] values) {
			string[] sorted = (string[])values.Clone();
			Array.Sort(sorted, StringComparer.Ordinal);
			return sorted;
		}

		/// <summary>Copies every value of source into target (after emptying target when clear is set).</summary>
		public static void dM(LWL source, LWL target, bool clear) {
			if(clear) {
				target.Kn("*");
			}
			foreach(string name in source.KV()) {
				for(int i = 0; i < source.KL(name); i++) {
					target.gd(name + "#", source.gy(name, i));
				}
			}
		}
	}

	/// <summary>Java-style string helpers.</summary>
	internal static class LXe {
		public static bool I(string first, string second) {
			return IC.dt(first, second);
		}

		/// <summary>The text from start up to (not including) end.</summary>
		public static string v(string value, int start, int end) {
			return value.Substring(start, end - start);
		}
	}

	/// <summary>A date-time value as the service writes it (RFC 3339).</summary>
	internal sealed class RC {
		private DateTimeOffset value;

		private RC(DateTimeOffset value) {
			this.value = value;
		}

		/// <summary>Reads a date or date-time; without an offset it is local time when local is set, else UTC.</summary>
		public static RC q(string text, bool local, bool strict) {
			DateTimeOffset parsed;
			DateTimeStyles styles = local ? DateTimeStyles.AssumeLocal : DateTimeStyles.AssumeUniversal;
			if(!DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, styles, out parsed)) {
				if(strict) {
					throw new ProviderException("500", "Invalid date value: " + text + ".");
				}
				return null;
			}
			return new RC(parsed);
		}

		/// <summary>Checks that a text is a date; throws when it is not.</summary>
		public static RC G(string text) {
			return q(text, false, true);
		}

		/// <summary>Moves the value by seconds.</summary>
		public void QG(int seconds) {
			value = value.AddSeconds(seconds);
		}

		/// <summary>The value in a format; an empty one gives RFC 3339.</summary>
		public string Mp(string format) {
			return value.ToString(IC.Ui(format) ? "yyyy-MM-dd'T'HH:mm:sszzz" : format, CultureInfo.InvariantCulture);
		}
	}
}
