using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// The string and collection helpers of part 068 that the EvdeFen.Sql classes call.
	/// </summary>
	public static class PY {
		/// <summary>
		/// True when the text is null or empty.
		/// </summary>
		public static bool FM(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Formats the arguments into format; with invariant, numbers and dates take the invariant culture.
		/// </summary>
		public static string pm(string format, bool invariant, params object[] args) {
			return string.Format(invariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture, format, args);
		}

		/// <summary>
		/// The message of an exception (its type name when it has none).
		/// </summary>
		public static string gs(Exception ex) {
			if(ex == null) {
				return null;
			}
			return FM(ex.Message) ? ex.GetType().Name : ex.Message;
		}

		/// <summary>
		/// The key form of a name: lower case (invariant culture); null stays null.
		/// </summary>
		public static string Fa(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		/// <summary>
		/// The key form a value is stored under; the same as Fa, so a key stored through FR is found through Fa.
		/// </summary>
		public static string FR(string name) {
			return Fa(name);
		}

		/// <summary>
		/// The value, or fallback when the value is null.
		/// </summary>
		public static string EN(string value, string fallback) {
			return value ?? fallback;
		}

		/// <summary>
		/// The exception as one of type (an hU subclass with a (code, message, cause) constructor): returned as it is
		/// when it is one already, else a new one with its code (an hU's j(), or else its type name), its message and
		/// the exception as the cause.
		/// </summary>
		public static Exception GZ(Exception exception, Type type) {
			if(type.IsInstanceOfType(exception)) {
				return exception;
			}
			string code = exception is hU ? ((hU)exception).j() : exception.GetType().Name;
			return (Exception)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
				null, new object[] { code, gs(exception), exception }, null);
		}

		/// <summary>
		/// Encodes a text on one line (base64 of its UTF-8 bytes); throws fl when it can't.
		/// </summary>
		public static string LM(string value) {
			try {
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
			} catch(Exception ex) {
				throw new fl(ex.Message, ex);
			}
		}

		/// <summary>
		/// Joins items with separator; with skipNulls, null items are left out.
		/// </summary>
		public static string pn(string separator, string[] items, bool skipNulls) {
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach(string item in items) {
				if(item == null && skipNulls) {
					continue;
				}
				if(!first) {
					sb.Append(separator);
				}
				sb.Append(item);
				first = false;
			}
			return sb.ToString();
		}

		/// <summary>
		/// An iterator over a copy of the map's keys, so the map may change while it runs.
		/// </summary>
		public static JZh gp<TKey, TValue>(Jfg<TKey, TValue> map) {
			return new JZh(new List<TKey>(map.Keys));
		}
	}
}
