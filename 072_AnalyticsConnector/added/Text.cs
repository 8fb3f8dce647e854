using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace AnalyticsConnector {
  /// <summary>
  /// The part's text helpers: empty tests, comparisons, splitting, number, boolean and date reading, URL and XML
  /// escaping, and the connection-property key form.
  /// </summary>
  internal static class ConnectionStringParser2 {
    /// <summary>Whether the text is null or empty.</summary>
    public static bool fS(string value) {
      return string.IsNullOrEmpty(value);
    }

    public static bool IsNullOrWhitespace(string value) {
      return string.IsNullOrWhiteSpace(value);
    }

    /// <summary>Whether the two texts are equal in any case (two nulls are).</summary>
    public static bool yi(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static bool EqualsIgnoreCase(string a, string b) {
      return yi(a, b);
    }

    public static bool NameEquals(string a, string b) {
      return yi(a, b);
    }

    /// <summary>Compares a from offsetA with b from offsetB, in any case.</summary>
    public static bool G(string a, int offsetA, string b, int offsetB) {
      if (a == null || b == null || a.Length < offsetA || b.Length < offsetB) {
        return false;
      }
      return yi(a.Substring(offsetA), b.Substring(offsetB));
    }

    /// <summary>Whether value contains part (a null value contains nothing).</summary>
    public static bool RH(string value, string part, bool ignoreCase) {
      return value != null && part != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
    }

    /// <summary>Whether value starts with prefix.</summary>
    public static bool W(string value, string prefix, bool ignoreCase) {
      return value != null && prefix != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }

    public static bool StartsWith(string value, string prefix, bool ignoreCase) {
      return W(value, prefix, ignoreCase);
    }

    /// <summary>Every occurrence of oldValue replaced (a null value stays null).</summary>
    public static string Ri(string value, string oldValue, string newValue) {
      return value == null ? null : value.Replace(oldValue, newValue ?? "");
    }

    /// <summary>The first text unless it is empty, else the second.</summary>
    public static string yy(string value, string fallback) {
      return fS(value) ? fallback : value;
    }

    /// <summary>The text split at separator, empty parts kept (null for null).</summary>
    public static string[] yc(string value, string separator) {
      return value == null ? null : value.Split(new[] { separator }, StringSplitOptions.None);
    }

    /// <summary>The non-empty parts of the text split at separator, trimmed when trim is set (null for null).</summary>
    public static string[] Rf(string value, bool trim, string separator) {
      if (value == null) {
        return null;
      }
      List<string> parts = new List<string>();
      foreach (string part in value.Split(new[] { separator }, StringSplitOptions.None)) {
        string item = trim ? part.Trim() : part;
        if (item.Length > 0) {
          parts.Add(item);
        }
      }
      return parts.ToArray();
    }

    /// <summary>The index of value in values, in any case (-1 when missing).</summary>
    public static int yT(string[] values, string value) {
      for (int i = 0; i < values.Length; i++) {
        if (yi(values[i], value)) {
          return i;
        }
      }
      return -1;
    }

    /// <summary>The key form of a name: lower case.</summary>
    public static string fa(string name) {
      return name == null ? null : name.ToLowerInvariant();
    }

    /// <summary>The key form of a connection property name: lower case, without spaces.</summary>
    public static string NormalizeKey(string name) {
      return name == null ? null : Regex.Replace(name, "\\s+", "").ToLowerInvariant();
    }

    /// <summary>A boolean text (true/false, yes/no, 1/0), or defaultValue when empty; any other text is an error.</summary>
    public static bool Z(string value, bool defaultValue) {
      if (fS(value)) {
        return defaultValue;
      }
      switch (value.Trim().ToLowerInvariant()) {
        case "true": case "yes": case "1": return true;
        case "false": case "no": case "0": return false;
      }
      throw new ApiException("500", "The value '" + value + "' is not a valid boolean.");
    }

    public static bool Z(string value) {
      return Z(value, false);
    }

    /// <summary>An integer text, or defaultValue when empty; any other text is an error.</summary>
    public static int M(string value, int defaultValue) {
      if (fS(value)) {
        return defaultValue;
      }
      int result;
      if (!int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
        throw new ApiException("500", "The value '" + value + "' is not a valid integer.");
      }
      return result;
    }

    /// <summary>An integer text (0 when empty).</summary>
    public static int fT(string value) {
      return M(value, 0);
    }

    public static string fP(int value) {
      return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>Whether the text is a number.</summary>
    public static bool fg(string value) {
      double number;
      return !fS(value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }

    /// <summary>The text escaped for a URL.</summary>
    public static string fQ(string value) {
      return value == null ? "" : Uri.EscapeDataString(value);
    }

    /// <summary>A date text written in format; a text that is no date is an error.</summary>
    public static string xc(string value, string format) {
      return DateTimeValue.F(value).LU(format);
    }

    /// <summary>format with its {0} filled.</summary>
    public static string xg(string format, string value) {
      return string.Format(format, value);
    }

    /// <summary>A file name in a folder.</summary>
    public static string r(string folder, string name) {
      return Path.Combine(folder, name);
    }

    /// <summary>
    /// The text escaped for an XML attribute; entities already written stay as they are, so escaping twice changes
    /// nothing.
    /// </summary>
    public static string Nb(string value) {
      if (value == null) {
        return null;
      }
      string text = Regex.Replace(value, "&(?!(#[0-9]+|#x[0-9a-fA-F]+|[a-zA-Z]+);)", "&amp;");
      return text.Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
    }

    /// <summary>An error's message.</summary>
    public static string dg(Exception ex) {
      return ex == null ? null : ex.Message;
    }

    /// <summary>The names of a map, in the order they were put.</summary>
    public static string[] fN(JsonFieldMap map) {
      return map.Names();
    }

    /// <summary>Copies the attributes of source into target (overwrite: also the ones target has).</summary>
    public static void RQ(JsonRecord source, JsonRecord target, bool overwrite) {
      target.CopyFrom(source, overwrite);
    }
  }

  /// <summary>Parts of texts: d (start to end index), a (from an index), e (of a text builder), K (split), c (prefix).</summary>
  internal static class StringSlicer {
    public static string d(string value, int start, int end) {
      return value.Substring(start, end - start);
    }

    public static string a(string value, int start) {
      return value.Substring(start);
    }

    public static string e(CriteriaTrace value, int start, int end) {
      return d(value.ToString(), start, end);
    }

    public static string[] K(string value, string separator) {
      return value.Split(new[] { separator }, StringSplitOptions.None);
    }

    public static bool c(string value, string prefix) {
      return value != null && value.StartsWith(prefix, StringComparison.Ordinal);
    }
  }

  /// <summary>A text builder: sY appends, B is the length, EP inserts, y removes.</summary>
  internal sealed class CriteriaTrace {
    private readonly StringBuilder text = new StringBuilder();

    public CriteriaTrace sY(object value) {
      text.Append(value);
      return this;
    }

    public int B() {
      return text.Length;
    }

    public void EP(int index, string value) {
      text.Insert(index, value);
    }

    public void y(int start, int length) {
      text.Remove(start, length);
    }

    public override string ToString() {
      return text.ToString();
    }
  }

  /// <summary>
  /// A date and time: T is now, F reads a text, a adds days, l adds months, LU writes it in a format; a parameter's
  /// value carries its mode (ss: 0 date and time, 1 date, 2 time).
  /// </summary>
  internal class DateTimeValue {
    private DateTime value;
    private int mode;

    public DateTimeValue(DateTime value) {
      this.value = value;
    }

    public static DateTimeValue T() {
      return new DateTimeValue(DateTime.Now);
    }

    public static DateTimeValue F(string text) {
      DateTime parsed;
      if (text == null || !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)) {
        throw new ApiException("500", "The date value [" + text + "] could not be parsed.");
      }
      return new DateTimeValue(parsed);
    }

    public void a(int days) {
      value = value.AddDays(days);
    }

    public void l(int months) {
      value = value.AddMonths(months);
    }

    public string LU(string format) {
      return value.ToString(format, CultureInfo.InvariantCulture);
    }

    public void ss(int mode) {
      this.mode = mode;
    }

    public override string ToString() {
      switch (mode) {
        case 1: return LU("yyyy-MM-dd");
        case 2: return LU("HH:mm:ss");
        default: return value.TimeOfDay == TimeSpan.Zero ? LU("yyyy-MM-dd") : LU("yyyy-MM-dd'T'HH:mm:ss");
      }
    }
  }

  /// <summary>The base of a time value sent as a date and time: a TimeSpan's ticks are added to it.</summary>
  internal static class DateTimeTicks {
    public static readonly long A = new DateTime(1970, 1, 1).Ticks;
  }

  /// <summary>Fills a message's {0}, {1}… slots.</summary>
  internal static class MessageFormatter {
    public static string v(string format, object[] args) {
      return args == null || args.Length == 0 ? format : string.Format(format, args);
    }

    public static string Format(string format, params object[] args) {
      return v(format, args);
    }
  }

  /// <summary>Matches a text against a pattern where * is any text (in any case).</summary>
  internal static class WildcardMatcher {
    public static bool M(string value, string pattern) {
      return value != null && Regex.IsMatch(value, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }
  }
}
