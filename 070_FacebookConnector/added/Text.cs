using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace FacebookConnector {
  /// <summary>The part's string helpers.</summary>
  internal static class StringHelper {
    /// <summary>The culture numbers are read in.</summary>
    public static readonly CultureInfo aqf = CultureInfo.InvariantCulture;

    public static bool qP(string value) {
      return string.IsNullOrEmpty(value);
    }

    /// <summary>"true"/"1"/"yes" or "false"/"0"/"no"; fallback for anything else.</summary>
    public static bool hk(string value, bool fallback) {
      switch ((value ?? "").Trim().ToLowerInvariant()) {
        case "true": case "1": case "yes": return true;
        case "false": case "0": case "no": return false;
        default: return fallback;
      }
    }

    /// <summary>The value, or fallback when it is null or empty.</summary>
    public static string hm(string value, string fallback) {
      return string.IsNullOrEmpty(value) ? fallback : value;
    }

    public static bool ch(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>URL-encodes a value.</summary>
    public static string qc(string value) {
      return Uri.EscapeDataString(value ?? "");
    }

    /// <summary>URL-decodes a value.</summary>
    public static string EY(string value) {
      return value == null ? null : Uri.UnescapeDataString(value.Replace('+', ' '));
    }

    /// <summary>Decodes the HTML entities of a value.</summary>
    public static string Ei(string value) {
      return global::System.Net.WebUtility.HtmlDecode(value);
    }

    public static double C(string value, double fallback, CultureInfo culture) {
      double result;
      return double.TryParse(value, NumberStyles.Float, culture, out result) ? result : fallback;
    }

    /// <summary>A whole number (a fraction is cut), or 0.</summary>
    public static int qF(string value) {
      return (int)C(value, 0.0, aqf);
    }

    public static string ad(Exception ex) {
      return ex == null ? "" : ex.Message;
    }

    public static string qv(string value) {
      return (value ?? "").ToLowerInvariant();
    }

    public static byte[] aW(string value) {
      return Encoding.UTF8.GetBytes(value ?? "");
    }

    /// <summary>Lower-case hexadecimal of bytes.</summary>
    public static string EM(byte[] bytes) {
      StringBuilder text = new StringBuilder(bytes.Length * 2);
      foreach (byte b in bytes) {
        text.Append(b.ToString("x2"));
      }
      return text.ToString();
    }

    /// <summary>Splits at separator, keeping empty pieces.</summary>
    public static string[] cU(string text, string separator) {
      return (text ?? "").Split(new[] { separator }, StringSplitOptions.None);
    }

    /// <summary>Splits a comma-separated list, dropping empty pieces.</summary>
    public static string[] cW(string text, bool trim) {
      return yA(text, trim, ",");
    }

    public static string[] yA(string text, bool trim, string separator) {
      List<string> parts = new List<string>();
      foreach (string part in (text ?? "").Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries)) {
        string value = trim ? part.Trim() : part;
        if (value.Length > 0) {
          parts.Add(value);
        }
      }
      return parts.ToArray();
    }

    public static string yE(string text, string find, string replace) {
      return text == null ? null : text.Replace(find, replace);
    }

    /// <summary>Joins values with commas.</summary>
    public static string aE(string[] values) {
      return values == null ? "" : string.Join(",", values);
    }

    /// <summary>A name as a column name: each '_' or ' ' starts a capital letter.</summary>
    public static string Eq(string name) {
      StringBuilder text = new StringBuilder();
      bool upper = true;
      foreach (char c in name ?? "") {
        if (c == '_' || c == ' ') {
          upper = true;
        } else {
          text.Append(upper ? char.ToUpperInvariant(c) : c);
          upper = false;
        }
      }
      return text.ToString();
    }

    /// <summary>Whether text reads as a date and time.</summary>
    public static bool qx(string text) {
      DateTime value;
      return DateTime.TryParse(text, aqf, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value);
    }

    /// <summary>The text with the fractional seconds and zone mark a date may carry cut from position start on.</summary>
    public static string hU(string text, int start) {
      return text == null ? null : text.Substring(start);
    }

    public static DateRangeParser hX(string text, string format) {
      return DateRangeParser.S(text, format);
    }

    /// <summary>Copies every attribute of source into target; an attribute target has is kept unless overwrite.</summary>
    public static void ym(DataRow source, DataRow target, bool overwrite) {
      target.CopyFrom(source, overwrite);
    }

    /// <summary>
    /// Sets on a request's parameters where its error answers carry their message and code, the codes that may be
    /// retried and how they are matched (as "errormessagepath", "errorcodepath", "errorcodealiaspath",
    /// "retryablecodes", "retrymatch", "errorformat").
    /// </summary>
    public static void L(DataRow parameters, string[] messagePaths, string[] codePaths, string[] codeAliasPaths, string[] retryableCodes,
        string match, string unused1, string unused2, string format) {
      parameters.Vf("errormessagepath", aE(messagePaths));
      parameters.Vf("errorcodepath", aE(codePaths));
      parameters.Vf("errorcodealiaspath", aE(codeAliasPaths));
      parameters.Vf("retryablecodes", aE(retryableCodes));
      parameters.Vf("retrymatch", match);
      parameters.Vf("errorformat", format);
    }
  }

  internal static class TextHelper {
    public static string C(string text, int start) {
      return text.Substring(start);
    }

    public static string p(string text, int start, int end) {
      return text.Substring(start, Math.Min(end, text.Length) - start);
    }

    public static bool o(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
  }

  /// <summary>
  /// A point in time (UTC): H() is now, S/j/q/F read one from text, N reads a value relative to this one ("-30d",
  /// "now" or a date), C adds days, mq() is the Unix time in seconds, hl the text in a format ("" for ISO 8601),
  /// a() the date and T() the time of day.
  /// </summary>
  internal class DateRangeParser {
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private DateTime value;

    /// <summary>Now.</summary>
    public DateRangeParser() : this(DateTime.UtcNow) {
    }

    private DateRangeParser(DateTime value) {
      this.value = value;
    }

    public static DateRangeParser H() {
      return new DateRangeParser(DateTime.UtcNow);
    }

    public static DateRangeParser S(string text, string format) {
      DateTime parsed;
      if (!string.IsNullOrEmpty(format) && DateTime.TryParseExact(text, format, StringHelper.aqf,
          DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) {
        return new DateRangeParser(parsed);
      }
      return j(text);
    }

    public static DateRangeParser j(string text) {
      long seconds;
      if (long.TryParse(text, out seconds)) {
        return new DateRangeParser(Epoch.AddSeconds(seconds));
      }
      return new DateRangeParser(DateTime.Parse(text, StringHelper.aqf, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
    }

    public static DateRangeParser q(string text, bool utc) {
      return j(text);
    }

    public static DateRangeParser F(string text, bool unused, bool utc) {
      return H().N(text, unused, utc);
    }

    /// <summary>"now", "today", a count of days before or after this point ("-30d", "+2d", "-30"), or a date.</summary>
    public DateRangeParser N(string text, bool unused, bool utc) {
      string trimmed = (text ?? "").Trim().ToLowerInvariant();
      if (trimmed == "now") {
        return new DateRangeParser(value);
      }
      if (trimmed == "today") {
        return new DateRangeParser(value.Date);
      }
      int days;
      string count = trimmed.EndsWith("d") ? trimmed.Substring(0, trimmed.Length - 1) : trimmed;
      if ((count.StartsWith("-") || count.StartsWith("+")) && int.TryParse(count, NumberStyles.AllowLeadingSign, StringHelper.aqf, out days)) {
        return new DateRangeParser(value.AddDays(days));
      }
      return j(text);
    }

    public void C(int days) {
      value = value.AddDays(days);
    }

    public long mq() {
      return (long)(value - Epoch).TotalSeconds;
    }

    public string hl(string format) {
      return value.ToString(string.IsNullOrEmpty(format) ? "yyyy-MM-ddTHH:mm:ssZ" : format, StringHelper.aqf);
    }

    public string a() {
      return value.ToString("yyyy-MM-dd", StringHelper.aqf);
    }

    public string T() {
      return value.ToString("HH:mm:ss", StringHelper.aqf);
    }
  }

  /// <summary>The key and the data of a keyed hash (Hasher.D computes it).</summary>
  internal class Hmac {
    internal byte[] Data;
    internal byte[] Key;

    public static Hmac r(byte[] data, byte[] key) {
      return new Hmac { Data = data, Key = key };
    }
  }

  internal static class Hasher {
    /// <summary>The keyed hash of mac with the algorithm numbered algorithm (8: SHA-256).</summary>
    public static byte[] D(Hmac mac, int algorithm) {
      if (algorithm != 8) {
        throw new NotSupportedException("Hash algorithm " + algorithm + " is not supported.");
      }
      using (HMACSHA256 hmac = new HMACSHA256(mac.Key)) {
        return hmac.ComputeHash(mac.Data);
      }
    }
  }
}
