using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace cg190q {
	/// <summary>
	/// The part's text helpers: tk is "null or empty", ED compares ignoring case, Et gives a default for an empty
	/// value, Ey/Es read a bool/int with a default, P/jj/js split, tl URL-encodes a value, ga is an error's message,
	/// ks copies a row's values into another, ss/kD/tf read LIKE patterns.
	/// </summary>
	internal static class TextHelpers {
		public static bool tk(string a) { return string.IsNullOrEmpty(a); }
		public static bool ED(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
		public static string Et(string a, string b) { return tk(a) ? b : a; }

		public static bool Ey(string a, bool b) {
			bool r;
			return bool.TryParse(a == null ? null : a.Trim(), out r) ? r : b;
		}

		public static int Es(string a, int b) {
			int r;
			return int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : b;
		}

		public static string kg(string a, string b, string c) { return a == null ? null : a.Replace(b, c); }
		public static string Jz(string a) { return a == null ? null : a.Trim(); }

		/// <summary>A value without the double quotes around it.</summary>
		public static string Jl(string a) {
			return a != null && a.Length > 1 && a[0] == '"' && a[a.Length - 1] == '"' ? a.Substring(1, a.Length - 2) : a;
		}

		/// <summary>A name of letters, digits and underscores only (the others are dropped).</summary>
		public static string JJ(string a) {
			if(a == null) {
				return null;
			}
			StringBuilder b = new StringBuilder();
			foreach(char c in a) {
				if(char.IsLetterOrDigit(c) || c == '_') {
					b.Append(c);
				}
			}
			return b.ToString();
		}

		/// <summary>A property name as the connection lists it (trimmed, lower case).</summary>
		public static string th(string a) { return a == null ? null : a.Trim().ToLowerInvariant(); }
		public static string tl(string a) { return a == null ? "" : Uri.EscapeDataString(a); }

		public static string[] jj(string a, string b) { return a == null ? new string[0] : a.Split(new string[] { b }, StringSplitOptions.None); }
		public static string[] js(string a, char b) { return a == null ? new string[0] : a.Split(b); }

		/// <summary>Splits a on separator; trim trims each item, removeEmpty leaves out the empty ones; null for null.</summary>
		public static string[] P(string a, bool trim, string separator, bool removeEmpty) {
			if(a == null) {
				return null;
			}
			List<string> items = new List<string>();
			foreach(string item in a.Split(new string[] { separator }, StringSplitOptions.None)) {
				string value = trim ? item.Trim() : item;
				if(!removeEmpty || value.Length > 0) {
					items.Add(value);
				}
			}
			return items.ToArray();
		}

		/// <summary>The names in order (ignoring case).</summary>
		public static string[] gw(string[] a) {
			string[] r = (string[])a.Clone();
			Array.Sort(r, StringComparer.OrdinalIgnoreCase);
			return r;
		}

		/// <summary>The message of the error that stopped a call (the inner one of a reflection call).</summary>
		public static string ga(Exception e) {
			while(e is TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			return e == null ? null : e.Message;
		}

		/// <summary>Copies the values of from into to; an existing value stays unless overwrite.</summary>
		public static void ks(NamedValueRow from, NamedValueRow to, bool overwrite) {
			foreach(string name in from.Op()) {
				if(overwrite || to.OT(name) == null) {
					to.mK(name, from.Oi(name));
				}
			}
		}

		/// <summary>
		/// The LIKE pattern with the characters that are special only to other LIKE dialects ([, ], ^) escaped, so that
		/// they are read as they are; % and _ stay wildcards.
		/// </summary>
		public static string kD(string pattern, char[] specials, char escape) {
			if(pattern == null) {
				return null;
			}
			StringBuilder b = new StringBuilder();
			for(int i = 0; i < pattern.Length; i++) {
				char c = pattern[i];
				if(c == escape && i + 1 < pattern.Length) {
					b.Append(c).Append(pattern[++i]);
				} else if(c != '%' && c != '_' && c != escape && Array.IndexOf(specials, c) >= 0) {
					b.Append(escape).Append(c);
				} else {
					b.Append(c);
				}
			}
			return b.ToString();
		}

		/// <summary>
		/// Whether a LIKE pattern names no one name: it is null or has a wildcard (an unescaped % or _). When it names
		/// one, its text without the escapes goes into literal (when given).
		/// </summary>
		public static bool ss(string pattern, ADp literal) {
			if(pattern == null) {
				return true;
			}
			StringBuilder b = new StringBuilder();
			for(int i = 0; i < pattern.Length; i++) {
				char c = pattern[i];
				if(c == '\\' && i + 1 < pattern.Length) {
					b.Append(pattern[++i]);
				} else if(c == '%' || c == '_') {
					return true;
				} else {
					b.Append(c);
				}
			}
			if(literal != null) {
				literal.G(0);
				literal.pr(b.ToString());
			}
			return false;
		}

		/// <summary>A LIKE pattern as a regular expression (% any text, _ one character, \ escapes).</summary>
		public static string tf(string pattern) {
			StringBuilder b = new StringBuilder("^");
			for(int i = 0; i < pattern.Length; i++) {
				char c = pattern[i];
				if(c == '\\' && i + 1 < pattern.Length) {
					b.Append(Regex.Escape(pattern[++i].ToString()));
				} else if(c == '%') {
					b.Append(".*");
				} else if(c == '_') {
					b.Append('.');
				} else {
					b.Append(Regex.Escape(c.ToString()));
				}
			}
			return b.Append('$').ToString();
		}
	}

	/// <summary>Matches a value against a regular expression made by TextHelpers.tf (ignoring case).</summary>
	internal static class RegexMatcher {
		public static bool n(string value, string regex) {
			return value != null && Regex.IsMatch(value, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}
	}

	/// <summary>Equality ignoring case (i) and substrings with a start and an end index (R).</summary>
	internal static class ADw {
		public static bool i(string a, string b) { return TextHelpers.ED(a, b); }
		public static string R(string a, int start, int end) { return a.Substring(start, end - start); }
	}

	/// <summary>Messages: o formats one, d makes the provider's error of it.</summary>
	internal static class nT {
		public static string o(string format, object[] args) {
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static RQ d(string code, string format, object[] args) {
			return new RQ(code, o(format, args));
		}
	}

	/// <summary>An error with an HTTP-like status code (u).</summary>
	internal static class Sm {
		public static RQ u(int status, string message) {
			return new RQ(status.ToString(CultureInfo.InvariantCulture), message);
		}
	}

	/// <summary>The text of an error, as a warning is logged (v).</summary>
	internal static class WarningText {
		public static string v(Exception e) { return TextHelpers.ga(e); }
	}

	/// <summary>The provider's error: a code (j()) and a message (the engine's exception base).</summary>
	internal class RQ : rxo240o.hU {
		public RQ(string code, string message) : base(code, message) { }
		public RQ(string code, string message, Exception inner) : base(code, message, inner) { }
	}

	/// <summary>A message table: T gives the text for a message of a kind (the message itself when it has no text).</summary>
	internal interface Ax {
		string T(string code, string message);
	}

	/// <summary>Makes the provider's errors through a message table; j is the kind of a plain message.</summary>
	internal static class mR {
		public static readonly string j = "message";

		public static RQ a(Ax table, string code, string message, object[] args) {
			return new RQ(code, nT.o(table.T(j, message), args));
		}
	}

	/// <summary>Whether an expression is a statement parameter (@name).</summary>
	internal static class DT {
		public static bool s(EvdeFen.Sql.SqlExpression expression) {
			return expression is EvdeFen.Sql.SqlValueExpression && ((EvdeFen.Sql.SqlValueExpression)expression).IsParameter();
		}
	}

	/// <summary>
	/// A date and time (UTC): o from ticks, l parsed from text (null for empty text when allowed); a moves it by
	/// seconds; CI writes it with a pattern in which 'text' is literal and Z is the zone offset (+0000).
	/// </summary>
	internal sealed class Re {
		private DateTime value;

		private Re(DateTime value) {
			this.value = value;
		}

		public static Re o(long ticks, bool utc) {
			return new Re(new DateTime(ticks, utc ? DateTimeKind.Utc : DateTimeKind.Local));
		}

		public static Re l(string text, bool local, bool allowEmpty) {
			if(TextHelpers.tk(text) && allowEmpty) {
				return null;
			}
			DateTimeStyles styles = local ? DateTimeStyles.AssumeLocal : DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
			return new Re(DateTime.Parse(text, CultureInfo.InvariantCulture, styles));
		}

		public void a(int seconds) {
			value = value.AddSeconds(seconds);
		}

		public string CI(string pattern) {
			StringBuilder format = new StringBuilder();
			bool quoted = false;
			foreach(char c in pattern) {
				if(c == '\'') {
					quoted = !quoted;
					format.Append(c);
				} else if(c == 'Z' && !quoted) {
					format.Append("'").Append(value.Kind == DateTimeKind.Utc ? "+0000" : value.ToString("zzz", CultureInfo.InvariantCulture).Replace(":", "")).Append("'");
				} else {
					format.Append(c);
				}
			}
			return value.ToString(format.ToString(), CultureInfo.InvariantCulture);
		}

		public override string ToString() {
			return value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK", CultureInfo.InvariantCulture);
		}
	}
}
