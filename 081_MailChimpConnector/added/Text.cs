using System;
using System.Globalization;
using rxo240o;

namespace MailChimpConnector {
  /// <summary>
  /// The part's string helpers, on the engine's (PY) where it holds the same operation.
  /// </summary>
  internal static class StringUtil {
    public static bool oN(string value) {
      return PY.FM(value);
    }

    /// <summary>"true"/"1"/"yes" or "false"/"0"/"no"; fallback for anything else.</summary>
    public static bool YY(string value, bool fallback) {
      return PY.Eb(value, fallback);
    }

    public static bool Yb(string a, string b) {
      return PY.Er(a, b);
    }

    /// <summary>The value, or fallback when it is null or empty.</summary>
    public static string Yj(string value, string fallback) {
      return PY.FM(value) ? fallback : value;
    }

    public static bool G(string text, string prefix, bool ignoreCase) {
      return PY.m(text, prefix, ignoreCase);
    }

    public static bool k(string text, string part, bool ignoreCase) {
      return text != null && text.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
    }

    public static string RS(Exception ex) {
      return PY.gs(ex);
    }

    public static int q(string value, int fallback) {
      return PY.EO(value, fallback);
    }

    public static string tn(string text, string find, string replace) {
      return PY.pX(text, find, replace);
    }

    public static string xN(string format, string[] args) {
      return PY.GO(format, args);
    }

    /// <summary>Splits at separator, keeping empty pieces; null or empty text gives no parts.</summary>
    public static string[] Yi(string text, string separator) {
      return PY.Jb(text, separator);
    }

    /// <summary>Splits at separator, dropping empty pieces; null gives no parts.</summary>
    public static string[] tI(string text, bool trim, char separator) {
      return PY.W(text ?? "", trim, separator, true, false);
    }

    public static string[] tO(string text, bool trim, string separator) {
      return tI(text, trim, separator[0]);
    }

    public static string[] xd(string text, bool trim) {
      return tI(text, trim, ',');
    }

    /// <summary>A name as an internal name: characters other than letters, digits and '_' become '_'.</summary>
    public static string qq(string name) {
      return PY.Fp(name);
    }

    /// <summary>Copies every attribute of source into target; an attribute target has already is kept unless overwrite.</summary>
    public static void tw(RequestParameters source, RequestParameters target, bool overwrite) {
      target.CopyFrom(source, overwrite);
    }

    /// <summary>
    /// Names where an error answer of the service carries its message (errorPaths, tried in turn). The status
    /// paths are not kept: the answer's HTTP status line gives the status.
    /// </summary>
    public static void ta(RequestParameters target, string[] errorPaths, string[] statusPaths) {
      target.og("errormessagepath", string.Join(",", errorPaths));
    }
  }

  internal static class StringHelper {
    public static string c(string text, int start) {
      return text.Substring(start);
    }

    /// <summary>The characters from start up to (not including) end.</summary>
    public static string j(string text, int start, int end) {
      return text.Substring(start, end - start);
    }

    public static bool b(string a, string b) {
      return PY.Er(a, b);
    }
  }

  internal static class ErrorFormatter {
    public static string S(Exception ex) {
      return PY.gs(ex);
    }
  }

  /// <summary>The names of the data type codes (the System.Data.DbType numbers the engine uses).</summary>
  internal static class DbTypeNames {
    public static string j(int dataType) {
      return Enum.IsDefined(typeof(System.Data.DbType), dataType) ? ((System.Data.DbType)dataType).ToString() : null;
    }
  }

  /// <summary>A point in time read from a text.</summary>
  internal class DateParser {
    private DateTimeOffset value;

    private DateParser(DateTimeOffset value) {
      this.value = value;
    }

    /// <summary>Reads text; a text without an offset is taken as local time, or as UTC when assumeUtc.</summary>
    public static DateParser c(string text, bool strict, bool assumeUtc) {
      DateTimeStyles styles = assumeUtc ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal;
      try {
        return new DateParser(DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, styles));
      } catch (FormatException) when (!strict && DateTimeOffset.TryParse(text, CultureInfo.CurrentCulture, styles, out DateTimeOffset local)) {
        return new DateParser(local);
      }
    }

    public static DateParser t() {
      return new DateParser(DateTimeOffset.Now);
    }

    /// <summary>Moves the date by months.</summary>
    public void q(int months) {
      value = value.AddMonths(months);
    }

    public long jL() {
      return value.UtcTicks;
    }

    public string CJ(string format) {
      return value.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>The date in format, or as ISO 8601 with its offset when format is empty; in UTC when utc.</summary>
    public string S(string format, bool utc) {
      DateTimeOffset date = utc ? value.ToUniversalTime() : value;
      return date.ToString(PY.FM(format) ? "yyyy-MM-dd'T'HH:mm:sszzz" : format, CultureInfo.InvariantCulture);
    }
  }
}
