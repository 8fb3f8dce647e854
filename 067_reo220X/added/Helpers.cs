namespace reo220X {
	using System;
	using System.Collections.Generic;
	using System.Text;

	using EvdeFen.Sql;

	/// <summary>
	/// The provider's string helpers, as its files call them.
	/// </summary>
	internal static class pH {
		public static bool kd(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool Jn(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// true/yes/on/1 and false/no/off/0 (any case); anything else gives the default.
		/// </summary>
		public static bool kk(string value, bool defaultValue) {
			if (value == null) {
				return defaultValue;
			}
			switch (value.Trim().ToLowerInvariant()) {
				case "true": case "yes": case "on": case "1": return true;
				case "false": case "no": case "off": case "0": return false;
			}
			return defaultValue;
		}

		public static string kM(string value, string defaultValue) {
			return Jn(value) ? defaultValue : value;
		}

		public static string Jv(int value) {
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string[] kE(string value, string separator) {
			return Jn(value) ? new string[0] : value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		}

		public static string Hs(string value, string oldValue, string newValue) {
			return value == null ? null : value.Replace(oldValue, newValue);
		}

		public static bool z(string value, string part, bool ignoreCase) {
			return value != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		public static bool E(string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>
		/// The key a connection property is stored under: its name in lower case.
		/// </summary>
		public static string Ji(string name) {
			return name.ToLowerInvariant();
		}

		/// <summary>
		/// Copies every attribute of one item onto another (clear: empties the target first).
		/// </summary>
		public static void Hd(AttributeItem source, AttributeItem target, bool clear) {
			if (clear) {
				target.cT(null);
			}
			foreach (KeyValuePair<string, List<string>> attr in source.Attributes) {
				target.Attributes[attr.Key] = new List<string>(attr.Value);
			}
			target.ck(source.qh());
		}

		public static byte[] Rx(string value, string encoding) {
			return Encoding.GetEncoding(encoding).GetBytes(value);
		}

		public static string Hc(byte[] data) {
			StringBuilder text = new StringBuilder(data.Length * 2);
			foreach (byte b in data) {
				text.Append(b.ToString("x2"));
			}
			return text.ToString();
		}

		public static byte[] Hv(string hex) {
			byte[] data = new byte[hex.Length / 2];
			for (int i = 0; i < data.Length; i++) {
				data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			}
			return data;
		}
	}

	internal static class SubstringHelpers {
		public static string U(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string V(string value, int start) {
			return value.Substring(start);
		}
	}

	/// <summary>
	/// A text being put together.
	/// </summary>
	internal class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public void cW(string value) {
			text.Append(value);
		}

		public int w() {
			return text.Length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	internal static class tVO {
		public static bool J(string value) {
			return pH.kk(value, false);
		}
	}

	/// <summary>
	/// The provider's map (the engine's KeyValueMap under the name the files give it).
	/// </summary>
	internal class HzI<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void s(TKey key, TValue value) {
			Put(key, value);
		}
	}

	/// <summary>
	/// The provider's list (the engine's ItemList under the name the files give it).
	/// </summary>
	internal class HjB<T> : ItemList<T> {
	}

	internal static class EngineExtensions {
		/// <summary>
		/// The property map's setter (EmailConnectionBase.awa).
		/// </summary>
		public static void x<TKey, TValue>(this KeyValueMap<TKey, TValue> map, TKey key, TValue value) {
			map.Put(key, value);
		}

		/// <summary>
		/// An option with a list of values (EmailADOFactory.OptionBuilder); the engine's Config takes one value.
		/// </summary>
		public static DbOptionBuilder Config(this DbOptionBuilder builder, DbOptions option, params string[] values) {
			return builder.Config(option, (object)values);
		}
	}
}
