using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace ehp220I
{
	/// <summary>The provider's string, number and setting helpers.</summary>
	internal static class FS
	{
		public static bool iS(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Equal without regard to case.</summary>
		public static bool SG(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The value, or the fallback when the value is empty.</summary>
		public static string Sa(string value, string fallback) {
			return iS(value) ? fallback : value;
		}

		public static bool Su(string value, bool defaultValue) {
			if (iS(value)) {
				return defaultValue;
			}
			string v = value.Trim();
			if (SG(v, "true") || SG(v, "yes") || v == "1") {
				return true;
			}
			if (SG(v, "false") || SG(v, "no") || v == "0") {
				return false;
			}
			return defaultValue;
		}

		public static bool So(string value, bool defaultValue) {
			return Su(value, defaultValue);
		}

		public static int SS(string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static int rd(string value) {
			return SS(value, 0);
		}

		public static long SV(string value, long defaultValue) {
			long result;
			return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static double f(string value, double defaultValue) {
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static float z(string value, float defaultValue) {
			float result;
			return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>Whether value starts with prefix.</summary>
		public static bool z(string value, string prefix, bool ignoreCase) {
			return value != null && prefix != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Whether value ends with suffix.</summary>
		public static bool yl(string value, string suffix, bool ignoreCase) {
			return value != null && suffix != null && value.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Whether value holds part.</summary>
		public static bool yy(string value, string part, bool ignoreCase) {
			return value != null && part != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>Whether the text is a whole number (digits only).</summary>
		public static bool rb(string value) {
			if (iS(value)) {
				return false;
			}
			foreach (char c in value) {
				if (!char.IsDigit(c)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>Whether the text is a number.</summary>
		public static bool ij(string value) {
			double d;
			return !iS(value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}

		public static string iM(bool value) {
			return value ? "true" : "false";
		}

		public static string iL(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string rP(Exception ex) {
			return ex == null ? null : ex.Message;
		}

		public static string M() {
			return Guid.NewGuid().ToString();
		}

		public static bool SJ(string[] values, string value) {
			return Sy(values, value) >= 0;
		}

		/// <summary>The index of value among values (without regard to case), or -1.</summary>
		public static int Sy(string[] values, string value) {
			return Array.FindIndex(values, v => SG(v, value));
		}

		public static int VS(string a, string b) {
			return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static string Vf(string format, string[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, (object[])args);
		}

		public static string yK(string value, string oldValue, string newValue) {
			return iS(value) || iS(oldValue) ? value : value.Replace(oldValue, newValue);
		}

		public static string[] VV(string value, string separator) {
			return value == null ? new string[0] : value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		public static string[] Vo(string value, char separator) {
			return value.Split(separator);
		}

		public static AQU<string> ri(string[] values) {
			AQU<string> list = new AQU<string>();
			foreach (string value in values) {
				list.Add(value);
			}
			return list;
		}

		/// <summary>A JSON string's text without its quotes (when strip is set and it is one); otherwise the value.</summary>
		public static string Vr(string value, bool strip) {
			if (!strip || value == null || value.Length < 2 || value[0] != '"' || value[value.Length - 1] != '"') {
				return value;
			}
			return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(value);
		}

		/// <summary>The value as a JSON string literal.</summary>
		public static string fj(string value) {
			return Newtonsoft.Json.JsonConvert.ToString(value);
		}

		/// <summary>An alias as a name the service takes unquoted: characters other than letters, digits and _ become _.</summary>
		public static string ff(string value) {
			StringBuilder name = new StringBuilder();
			foreach (char c in value) {
				name.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			}
			return name.ToString();
		}

		/// <summary>Escapes a text for a URL's query.</summary>
		public static string iW(string value) {
			return Uri.EscapeDataString(value ?? "");
		}

		/// <summary>Escapes one segment of a URL path.</summary>
		public static string iu(string value) {
			return Uri.EscapeDataString(value ?? "");
		}

		public static byte[] rj(string value) {
			return Encoding.UTF8.GetBytes(value ?? "");
		}

		public static string fd(byte[] value) {
			return Convert.ToBase64String(value);
		}

		/// <summary>Base64 with the URL-safe alphabet and no padding.</summary>
		public static string fM(byte[] value) {
			return Convert.ToBase64String(value).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>The bytes that hexadecimal text (given as bytes) spells.</summary>
		public static byte[] fg(byte[] hexText) {
			string hex = Encoding.ASCII.GetString(hexText);
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return bytes;
		}

		/// <summary>A sign-in assertion as the verifier the token request sends (base64 of its text).</summary>
		public static string fL(string assertion) {
			return fd(rj(assertion));
		}

		/// <summary>Copies every setting of source into target (replacing those it has only when overwrite is set).</summary>
		public static void yt(NamedValues source, NamedValues target, bool overwrite) {
			if (source != null) {
				source.CopyTo(target, overwrite);
			}
		}

		/// <summary>Sets the JSON paths whose text is the message and the code of a failed sign-in request.</summary>
		public static void yG(NamedValues settings, string[] descriptionPaths, string[] codePaths) {
			settings.Uw("errorxpath", string.Join(",", descriptionPaths));
			settings.Uw("errorcodexpath", string.Join(",", codePaths));
		}

		/// <summary>
		/// Sets how the request builder reports a failed request: messagePaths are the JSON paths whose text is the
		/// message, codePaths those of the code. The codes after which the service asks for a request to be sent again
		/// (retryCodes at retryCodePaths) are not kept: this build sends a request once.
		/// </summary>
		public static void V(NamedValues settings, string[] messagePaths, string[] codePaths, string[] retryCodePaths, string[] retryCodes, string match, string a, string b, string format) {
			settings.Uw("errorxpath", string.Join(",", messagePaths));
			settings.Uw("errorcodexpath", string.Join(",", codePaths));
		}

		/// <summary>Waits on the lock for that many milliseconds.</summary>
		public static void V(object lockObject, int milliseconds) {
			lock (lockObject) {
				Monitor.Wait(lockObject, milliseconds);
			}
		}

		/// <summary>The keys of a map as text, in number order when sorted is set.</summary>
		public static string[] H(AQc map, bool sorted) {
			List<string> keys = map.Keys().ConvertAll(k => Convert.ToString(k, CultureInfo.InvariantCulture));
			if (sorted) {
				keys.Sort((a, b) => SV(a, 0).CompareTo(SV(b, 0)));
			}
			return keys.ToArray();
		}
	}

	/// <summary>A point in time: o and L are now, e and V read one from text; A writes it as a request date, R in a format.</summary>
	internal sealed class NS
	{
		private readonly DateTime? value;

		private NS(DateTime? value) {
			this.value = value;
		}

		public static NS o() {
			return new NS(DateTime.UtcNow);
		}

		public static NS L() {
			return new NS(DateTime.UtcNow);
		}

		/// <summary>Reads text in the format (universal time when utc is set).</summary>
		public static NS e(string text, string format, bool utc) {
			DateTimeStyles styles = utc ? DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal : DateTimeStyles.None;
			return new NS(DateTime.ParseExact(text, format, CultureInfo.InvariantCulture, styles));
		}

		/// <summary>Reads a date and time from text (none from null).</summary>
		public static NS V(string text) {
			if (text == null) {
				return new NS(null);
			}
			DateTime parsed;
			if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) {
				throw BBB.i("500", "The value '{0}' is not a date.", text);
			}
			return new NS(parsed);
		}

		/// <summary>The request date form (RFC 1123), as x-ms-date takes it.</summary>
		public string A() {
			return value.Value.ToString("r", CultureInfo.InvariantCulture);
		}

		/// <summary>Milliseconds since 1970.</summary>
		public long gA() {
			return (long)(value.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		/// <summary>Seconds since 1970.</summary>
		public long gq() {
			return gA() / 1000;
		}

		/// <summary>The value in the format (as universal time when utc is set); null when there is none.</summary>
		public string R(string format, bool utc) {
			if (value == null) {
				return null;
			}
			DateTime time = utc ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value.Value;
			return time.ToString(format, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Base64 decoding of bytes that spell base64 text.</summary>
	internal static class AGm
	{
		public static byte[] G(byte[] base64Text) {
			return Convert.FromBase64String(Encoding.ASCII.GetString(base64Text));
		}
	}

	/// <summary>
	/// A keyed hash, HMAC-SHA256 (f(13), the only algorithm the provider asks for): N(key) sets the key, P adds data,
	/// f() ends it and N() gives the hash. H sets a switch the provider leaves off.
	/// </summary>
	internal sealed class Nix
	{
		private byte[] key;
		private readonly List<byte> data = new List<byte>();
		private byte[] hash;

		public void H(bool value) {
		}

		public void f(int algorithm) {
		}

		public void N(byte[] value) {
			key = value;
		}

		public void P(byte[] value) {
			data.AddRange(value);
		}

		public void f() {
			using (HMACSHA256 hmac = new HMACSHA256(key)) {
				hash = hmac.ComputeHash(data.ToArray());
			}
		}

		public byte[] N() {
			return hash;
		}
	}
}
