namespace fbo220A {
	using System;
	using System.Net;
	using System.Security.Cryptography;
	using EvdeFen.Sql;

	/// <summary>The text helpers the commands call.</summary>
	internal static class Utils {
		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The value as a flag ("true"/"false", "yes"/"no", "1"/"0"); fallback when empty.</summary>
		public static bool ToBool(string value, bool fallback) {
			if (string.IsNullOrEmpty(value)) {
				return fallback;
			}
			string v = value.Trim().ToLowerInvariant();
			if (v == "true" || v == "yes" || v == "1" || v == "on") {
				return true;
			}
			if (v == "false" || v == "no" || v == "0" || v == "off") {
				return false;
			}
			throw new FormatException("[" + value + "] is not a boolean value.");
		}

		public static bool ContainsText(string text, string part, bool ignoreCase) {
			return text != null && part != null && text.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		public static bool StartsWith(string text, string prefix, bool ignoreCase) {
			return text != null && prefix != null && text.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>The first value that is not empty.</summary>
		public static string Coalesce(string a, string b) {
			return string.IsNullOrEmpty(a) ? b : a;
		}

		public static string Replace(string text, string oldValue, string newValue) {
			return text == null ? null : text.Replace(oldValue, newValue);
		}

		/// <summary>Form encoding: a space becomes "+".</summary>
		public static string UrlEncode(string text) {
			return WebUtility.UrlEncode(text);
		}

		public static string GetMessage(Exception e) {
			return e.Message;
		}

		/// <summary>The scheme, host and port of an address ("https://host"), without a closing "/".</summary>
		public static string GetBaseUrl(string url, bool noSlash) {
			Uri uri = new Uri(url);
			string result = uri.GetLeftPart(UriPartial.Authority);
			return noSlash ? result.TrimEnd('/') : result + "/";
		}
	}

	/// <summary>The same helpers under the names the obfuscated classes call.</summary>
	internal static class OS {
		public static bool EY(string value) { return Utils.IsNullOrEmpty(value); }
		public static bool bJ(string a, string b) { return Utils.EqualsIgnoreCase(a, b); }
		public static bool bc(string text, string part, bool ignoreCase) { return Utils.ContainsText(text, part, ignoreCase); }
		public static string bL(string text, string oldValue, string newValue) { return Utils.Replace(text, oldValue, newValue); }
		public static string EE(string text) { return Utils.UrlEncode(text); }
		public static bool bv(string value, bool fallback) { return Utils.ToBool(value, fallback); }
		public static string uy(string format, string arg) { return string.Format(format, arg); }
		public static string uW(string format, string[] args) { return string.Format(format, (object[])args); }
		public static string bg(string url, bool noSlash) { return Utils.GetBaseUrl(url, noSlash); }
		public static bool bT(string[] values, string value) { return Array.IndexOf(values, value) >= 0; }
		public static string LX(Exception e) { return Utils.GetMessage(e); }
		public static string bf(string a, string b) { return Utils.Coalesce(a, b); }
		public static string Yg(string text) { return text.ToLowerInvariant(); }
	}

	/// <summary>More text helpers: M cuts the first characters, P splits, g compares (case ignored).</summary>
	internal static class lcO {
		public static string M(string text, int start) { return text.Substring(start); }
		public static string[] P(string text, string separator) { return text.Split(new[] { separator }, StringSplitOptions.None); }
		public static bool g(string a, string b) { return Utils.EqualsIgnoreCase(a, b); }
	}

	/// <summary>The Dynamics editions whose web API takes the user_impersonation scope (BMx, lower case).</summary>
	internal static class BBx {
		public static readonly string[] Q = { "sales", "customerservice", "fieldservice", "marketing", "projectoperations" };
	}

	/// <summary>Checks of the connection's properties (F: a property that must be given) and statements.</summary>
	internal static class PropertyChecks {
		public static void F(IDataConnection connection, string name) {
			if (string.IsNullOrEmpty(connection.GetConnectionProperty(name))) {
				throw new MR("", "The " + name + " connection property is required.");
			}
		}

		/// <summary>Whether the criteria layer (CriteriaDataAccess) may rewrite the statement: not a pass-through query.</summary>
		public static bool YV(BusinessCentralDataConnection connection, IDataStatement statement) {
			return !statement.GetQueryPassThrough();
		}
	}

	/// <summary>
	/// The OAuth part of a request's settings: the access token given in OAuthAccessToken. Signing in to get one
	/// (InitiateOAuth) would reach the Microsoft identity platform, which is not reached from here.
	/// </summary>
	internal static class OAuthRequestSettings {
		public static void l(IDataConnection connection, lhR settings, string clientId, string clientSecret) {
			string token = connection.GetConnectionProperty("OAuthAccessToken");
			if (string.IsNullOrEmpty(token)) {
				throw new MR("", "OAuth sign-in to the Microsoft identity platform is not available here: give OAuthAccessToken.");
			}
			settings.Lu("oauthaccesstoken", token);
		}
	}

	/// <summary>Writes and reads a number in count bytes: WriteBigEndian/ReadBigEndian high byte first, WriteLittleEndian/ReadLittleEndian low byte first.</summary>
	internal static class ByteOrder {
		public static void WriteBigEndian(long value, byte[] buffer, int offset, int count) {
			for (int i = count - 1; i >= 0; i--) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long ReadBigEndian(byte[] buffer, int offset, int count) {
			long value = 0;
			for (int i = 0; i < count; i++) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}

		public static void WriteLittleEndian(long value, byte[] buffer, int offset, int count) {
			for (int i = 0; i < count; i++) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long ReadLittleEndian(byte[] buffer, int offset, int count) {
			long value = 0;
			for (int i = count - 1; i >= 0; i--) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}
	}

	/// <summary>A number read from bytes with the codec its subclass gives (GetCodec).</summary>
	internal abstract class EncodedNumber {
		public long Value;

		protected internal abstract ByteOrderCodec GetCodec();

		public void Read(byte[] buffer, int offset, int count) {
			Value = GetCodec().Read(buffer, offset, count);
		}
	}

	/// <summary>Random bytes from the system's cryptographic generator.</summary>
	internal static class SecureRandomBytes {
		public static byte[] Generate(int count) {
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}
}
