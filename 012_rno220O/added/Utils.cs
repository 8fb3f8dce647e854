using System;
using System.Globalization;
using System.Text;

namespace System.Data.CData.QuickBooksOnline {
	/// <summary>
	/// The string and value helpers the part's files call (dK gives the same ones under its names).
	/// </summary>
	internal class Utils {
		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static string DefaultIfEmpty(string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		public static bool ToBoolean(string value, bool defaultValue) {
			if(string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			return EqualsIgnoreCase(value, "true") || value == "1" || EqualsIgnoreCase(value, "yes");
		}

		public static string IntToString(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string Replace(string value, string oldValue, string newValue) {
			return value == null ? null : value.Replace(oldValue, newValue);
		}

		public static string[] Split(string value, string separator) {
			return value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		/// <summary>
		/// Drops empty entries of a comma-separated list ("a,,b," gives "a,b").
		/// </summary>
		public static string Normalize(string list) {
			return string.Join(",", list.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		}

		public static string XmlEncode(string value) {
			return value == null ? null : global::System.Security.SecurityElement.Escape(value);
		}

		public static string GetMessage(Exception ex) {
			return ex == null ? "null" : ex.Message;
		}

		/// <summary>
		/// Copies every value (all values of a multi-valued name) from one set to another; with skipExisting a name
		/// the target holds already keeps its value.
		/// </summary>
		public static void CopyValues(rno220O.NamedValueSet from, rno220O.NamedValueSet to, bool skipExisting) {
			foreach(string name in from.Names()) {
				if(skipExisting && to.je(name) > 0) {
					continue;
				}
				to.jz(name);
				for(int i = 0; i < from.je(name); i++) {
					to.Add(name, from.FI(name, i));
				}
			}
		}

		/// <summary>
		/// Sets each default whose name the set does not hold yet.
		/// </summary>
		public static void ApplyDefaults(rno220O.NamedValueSet values, string[] names, string[] defaults) {
			for(int i = 0; i < names.Length; i++) {
				if(values.je(names[i]) == 0) {
					values.Fj(names[i], defaults[i]);
				}
			}
		}
	}

	internal class DateUtils {
		/// <summary>
		/// Reads a date the way a filter value is written (ISO dates and times, or the culture's form).
		/// </summary>
		public static DateTime Parse(string value, bool utc, bool strict) {
			DateTime result;
			string[] formats = { "yyyy-MM-dd", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:sszzz", "yyyy-MM-dd HH:mm:ss" };
			if(DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) || !strict && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) {
				return result;
			}
			throw Errors.Create("500", "Invalid date value: {0}.", value);
		}
	}

	internal static class DateExtensions {
		public static string Format(this DateTime value, string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The provider's error (CodedException) raised by QuickBooksOnlineCmdProxy's operations.
	/// </summary>
	internal class ProviderException : rno220O.CodedException {
		public ProviderException(string code, string message) : base(code, message) {
		}
	}

	internal class Errors {
		public static ProviderException Create(string code, string message, params object[] args) {
			return new ProviderException(code, args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args));
		}
	}
}

namespace rno220O {
	using System.Data.CData.QuickBooksOnline;

	/// <summary>
	/// The provider's error: a code (an HTTP status or a name) and a message.
	/// </summary>
	internal class CodedException : Exception {
		public readonly string Code;

		public CodedException(string code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>
	/// A general error of an operation, from a message or from another error (whose message it keeps).
	/// </summary>
	internal class OperationException : CodedException {
		public OperationException(string message) : base("", message) {
		}

		public OperationException(Exception inner) : base("", inner.Message) {
		}
	}

	internal class VVa : Errors {
		public static CodedException T(string code, string message) {
			return Create(code, message);
		}
	}

	/// <summary>
	/// Utils under the names the rno220O files call.
	/// </summary>
	internal class dK : Utils {
		public static bool jV(string value) { return IsNullOrEmpty(value); }
		public static bool To(string value, bool defaultValue) { return ToBoolean(value, defaultValue); }
		public static bool Tl(string a, string b) { return EqualsIgnoreCase(a, b); }
		public static string TB(string value, string defaultValue) { return DefaultIfEmpty(value, defaultValue); }
		public static string KZ(Exception ex) { return GetMessage(ex); }
		public static void UX(NamedValueSet from, NamedValueSet to, bool skipExisting) { CopyValues(from, to, skipExisting); }
		public static string jb(int value) { return IntToString(value); }
		public static string jp(string value) { return XmlEncode(value); }
		public static string XK(string value, string oldValue, string newValue) { return Replace(value, oldValue, newValue); }
		public static string jT(string value) { return value == null ? null : value.Trim(); }
		public static string gD(string format, string[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
		public static bool TQ(string[] values, string value) { return Array.Exists(values, v => EqualsIgnoreCase(v, value)); }
		public static string Kb(byte[] data) { return Convert.ToBase64String(data); }
		public static byte[] Kc(string base64) { return Convert.FromBase64String(base64); }
		public static string KN(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }

		/// <summary>
		/// Percent-encodes a value for a URL path or query (null gives "").
		/// </summary>
		public static string jd(string value) { return value == null ? "" : Uri.EscapeDataString(value); }
		public static string jl(string value) { return jd(value); }

		/// <summary>
		/// Decodes a percent-encoded value (a realm id read back from a redirect).
		/// </summary>
		public static string KF(string value) { return value == null ? null : Uri.UnescapeDataString(value); }

		/// <summary>
		/// Requires a value: an empty one raises the message.
		/// </summary>
		public static string xl(string value, string message) {
			if(IsNullOrEmpty(value)) {
				throw new CodedException("500", message);
			}
			return value;
		}

		/// <summary>
		/// Whether the inputs of a call are traced (no tracing is set up in this build).
		/// </summary>
		public static bool x() { return false; }
		public static void xK(OperationContext context, string prefix) { }
	}

	/// <summary>
	/// Java-style substring helpers: G(start, end), Y(start); a compares ignoring case.
	/// </summary>
	internal class SubstringHelpers {
		public static string G(string value, int start, int end) { return value.Substring(start, end - start); }
		public static string Y(string value, int start) { return value.Substring(start); }
		public static bool a(string a, string b) { return Utils.EqualsIgnoreCase(a, b); }
	}
}
