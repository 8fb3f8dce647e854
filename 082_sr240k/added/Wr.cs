using System;
using System.IO;
using System.Text;
using System.Threading;

namespace sr240k {
  /// <summary>
  /// The part's text, number and thread helpers.
  /// </summary>
  internal static class Wr {
    /// <summary>True for null or empty text.</summary>
    public static bool ri(string value) {
      return value == null || value.Length == 0;
    }

    /// <summary>
    /// Splits text at the separator; trim takes the blanks off each piece and drops pieces left
    /// empty. Null text gives null.
    /// </summary>
    public static string[] ri(string value, bool trim, string separator) {
      if (value == null) return null;
      string[] pieces = value.Split(new string[] { separator }, StringSplitOptions.None);
      if (!trim) return pieces;
      System.Collections.Generic.List<string> kept = new System.Collections.Generic.List<string>();
      foreach (string piece in pieces) {
        string t = piece.Trim();
        if (t.Length > 0) kept.Add(t);
      }
      return kept.ToArray();
    }

    /// <summary>Equal ignoring case; two nulls are equal.</summary>
    public static bool Ol(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The text as a whole number, or the default when it is not one.</summary>
    public static int OP(string value, int defaultValue) {
      int result;
      if (value != null && int.TryParse(value.Trim(), out result)) return result;
      return defaultValue;
    }

    public static short Oq(string value, short defaultValue) {
      short result;
      if (value != null && short.TryParse(value.Trim(), out result)) return result;
      return defaultValue;
    }

    /// <summary>
    /// The text as a switch: true/yes/on/1 and false/no/off/0 in any case; anything else gives
    /// the default.
    /// </summary>
    public static bool Og(string value, bool defaultValue) {
      if (value == null) return defaultValue;
      string v = value.Trim();
      if (Ol(v, "true") || Ol(v, "yes") || Ol(v, "on") || v == "1") return true;
      if (Ol(v, "false") || Ol(v, "no") || Ol(v, "off") || v == "0") return false;
      return defaultValue;
    }

    /// <summary>The value, or the fallback when the value is null or empty.</summary>
    public static string Ot(string value, string fallback) {
      return ri(value) ? fallback : value;
    }

    /// <summary>The message of an error.</summary>
    public static string dr(Exception e) {
      return e == null ? null : e.Message;
    }

    public static string UU(string format, params object[] args) {
      return string.Format(format, args);
    }

    public static string UE(string format, object arg) {
      return string.Format(format, arg);
    }

    /// <summary>The text's bytes in the named encoding.</summary>
    public static byte[] Uq(string value, string encodingName) {
      if (value == null) return new byte[0];
      return Encoding.GetEncoding(encodingName).GetBytes(value);
    }

    /// <summary>Waits on the lock the caller holds, for at most the given milliseconds.</summary>
    public static void UA(object sync, int milliseconds) {
      Monitor.Wait(sync, milliseconds);
    }

    /// <summary>Wakes every thread waiting on the lock the caller holds.</summary>
    public static void dd(object sync) {
      Monitor.PulseAll(sync);
    }

    /// <summary>True when the text names an existing file.</summary>
    public static bool GG(string path) {
      if (ri(path)) return false;
      try {
        return File.Exists(path);
      } catch (Exception) {
        return false;
      }
    }

    /// <summary>
    /// The contents of the named file, or the text itself when it names no file; binary reads the
    /// file as Latin-1 so every byte stays one character.
    /// </summary>
    public static string OF(string value, bool binary) {
      if (!GG(value)) return value;
      return binary ? File.ReadAllText(value, Encoding.GetEncoding("ISO-8859-1")) : File.ReadAllText(value);
    }

    public static string[] Kg(string value, string separator) {
      if (value == null) return new string[0];
      return value.Split(new string[] { separator }, StringSplitOptions.None);
    }

    /// <summary>True when the text contains the part.</summary>
    public static bool rU(string value, string part, bool ignoreCase) {
      if (value == null || part == null) return false;
      return value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
    }

    /// <summary>True when the text starts with the prefix.</summary>
    public static bool rq(string value, string prefix, bool ignoreCase) {
      if (value == null || prefix == null) return false;
      return value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }

    /// <summary>The server certificate a socket was told to trust.</summary>
    public static string GB(TcpClientSocket socket) {
      return socket == null ? null : socket.ServerCert;
    }

    /// <summary>A server certificate setting as given (file or text).</summary>
    public static string GB(string cert) {
      return cert;
    }

    /// <summary>The bytes as base64 text.</summary>
    public static string dG(byte[] data) {
      return data == null ? "" : Convert.ToBase64String(data);
    }

    /// <summary>The text with every occurrence of a part replaced.</summary>
    public static string rv(string value, string part, string replacement) {
      return value == null ? null : value.Replace(part, replacement);
    }

    /// <summary>A whole number as invariant text.</summary>
    public static string rQ(int value) {
      return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string rj(long value) {
      return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>True when the value is one of the texts, ignoring case.</summary>
    public static bool Oy(string[] values, string value) {
      foreach (string v in values) {
        if (Ol(v, value)) return true;
      }
      return false;
    }

    /// <summary>Copies the named values of one set into another; a name already set in the target stays unless overwrite.</summary>
    public static void lU(qED source, qED target, bool overwrite) {
      foreach (string name in new System.Collections.Generic.List<string>(source.Names())) {
        if (overwrite || target.Xm(name) == null) target.Ay(name, source.Xm(name));
      }
    }

    /// <summary>The names of a set of named values, sorted by their lower-case form (as AWS signs headers).</summary>
    public static string[] GQ(CaseInsensitiveValues headers) {
      System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>(headers.Names());
      names.Sort((a, b) => string.CompareOrdinal(a.ToLowerInvariant(), b.ToLowerInvariant()));
      return names.ToArray();
    }

    /// <summary>The bytes of text whose characters each stand for one byte (Latin-1).</summary>
    public static byte[] dA(string value) {
      return Encoding.GetEncoding("ISO-8859-1").GetBytes(value ?? "");
    }

    /// <summary>The UTF-8 bytes of the text.</summary>
    public static byte[] pZ(string value) {
      return Encoding.UTF8.GetBytes(value ?? "");
    }

    /// <summary>The bytes as lower-case hexadecimal text.</summary>
    public static string dG(sbyte[] data) {
      return rT(data);
    }

    /// <summary>The bytes as lower-case hexadecimal text.</summary>
    public static string rT(sbyte[] data) {
      StringBuilder hex = new StringBuilder(data.Length * 2);
      foreach (sbyte b in data) hex.Append(((byte)b).ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
      return hex.ToString();
    }

    /// <summary>Splits text at a character; trim takes the blanks off each piece and drops pieces left empty.</summary>
    public static string[] rT(string value, bool trim, char separator) {
      return ri(value, trim, separator.ToString());
    }

    /// <summary>A character percent-encoded as its UTF-8 bytes ("%2F"), in lower-case hexadecimal when lower.</summary>
    public static string rH(char value, int count, bool lower) {
      StringBuilder text = new StringBuilder();
      byte[] bytes = Encoding.UTF8.GetBytes(new string(value, Math.Max(count, 1)));
      foreach (byte b in bytes) text.Append('%').Append(b.ToString(lower ? "x2" : "X2", System.Globalization.CultureInfo.InvariantCulture));
      return text.ToString();
    }

    /// <summary>Percent-encodes all but the unreserved characters (A-Z a-z 0-9 - _ . ~); "/" too when encodeSlash.</summary>
    public static string Oz(string value, bool encodeSlash) {
      StringBuilder text = new StringBuilder();
      foreach (char c in value ?? "") {
        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~' || (c == '/' && !encodeSlash)) text.Append(c);
        else text.Append(rH(c, 1, false));
      }
      return text.ToString();
    }

    /// <summary>Undoes percent-encoding.</summary>
    public static string rh(string value) {
      return Uri.UnescapeDataString(value ?? "");
    }

    /// <summary>Sorts the list in place.</summary>
    public static void UK<T>(ItemList<T> list, System.Collections.Generic.IComparer<T> comparer) {
      T[] items = list.ToArray(typeof(T));
      Array.Sort(items, comparer);
      for (int i = 0; i < items.Length; i++) list.Set(i, items[i]);
    }

    /// <summary>The text with every occurrence of a part replaced.</summary>
    public static string rF(string value, string part, string replacement) {
      return rv(value, part, replacement);
    }

    /// <summary>When the file was last written, in milliseconds since 1970.</summary>
    public static long d(string path) {
      if (!File.Exists(path)) throw new IOException("No file " + path + ".");
      return (long)(File.GetLastWriteTimeUtc(path) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
    }

    /// <summary>A value read from a reply: "" for null, without its outer blanks when trim.</summary>
    public static string KP(string value, bool trim) {
      if (value == null) return "";
      return trim ? value.Trim() : value;
    }

    /// <summary>A text that differs from one call to the next (the time in milliseconds and a counter).</summary>
    public static string C() {
      long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
      return now.ToString(System.Globalization.CultureInfo.InvariantCulture) + Interlocked.Increment(ref uniqueCounter).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    private static long uniqueCounter;

    /// <summary>Sets the paths of a service's error replies in a request's options: where the message and the code stand.</summary>
    public static void rm(qED options, string[] messagePaths, string[] codePaths) {
      options.Ay(qJ.MessagePathsOption, string.Join("|", messagePaths));
      options.Ay(qJ.CodePathsOption, string.Join("|", codePaths));
    }

    /// <summary>The text with the given characters taken off both ends.</summary>
    public static string Kz(string value, string characters) {
      return value == null ? "" : value.Trim(characters.ToCharArray());
    }

    /// <summary>A certificate store type given as a number; -1 for anything else.</summary>
    public static int dU(string value) {
      return OP(value, -1);
    }

    /// <summary>A file name in a folder.</summary>
    public static string J(string folder, string file) {
      return Path.Combine(folder ?? "", file ?? "");
    }

    /// <summary>Base64 text to bytes.</summary>
    public static byte[] pn(string value) {
      return Convert.FromBase64String(value);
    }

    /// <summary>Bytes to base64 text.</summary>
    public static string pF(byte[] value) {
      return Convert.ToBase64String(value);
    }

    /// <summary>The bytes as hexadecimal text.</summary>
    public static string rZ(byte[] data) {
      if (data == null) return "";
      StringBuilder sb = new StringBuilder(data.Length * 2);
      foreach (byte b in data) sb.Append(b.ToString("X2"));
      return sb.ToString();
    }
  }

  /// <summary>Clock and array copy.</summary>
  internal static class qFZ {
    /// <summary>The current time in milliseconds.</summary>
    public static long a() {
      return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
    }

    public static void u(Array source, int sourceIndex, Array target, int targetIndex, int count) {
      Array.Copy(source, sourceIndex, target, targetIndex, count);
    }
  }

  /// <summary>Substrings and plain comparison.</summary>
  internal static class qIL {
    /// <summary>The text from start up to (not including) end.</summary>
    public static string P(string value, int start, int end) {
      return value.Substring(start, end - start);
    }

    public static string R(string value, int start) {
      return value.Substring(start);
    }

    public static bool v(string a, string b) {
      return string.Equals(a, b);
    }
  }

  /// <summary>The message of an error (VPK the same; VSc the full text with the stack, for the log).</summary>
  internal static class qnL {
    public static string O(Exception e) {
      return e == null ? null : e.Message;
    }
  }

  internal static class VPK {
    public static string C(Exception e) {
      return e == null ? null : e.Message;
    }
  }

  internal static class VSc {
    public static string i(Exception e) {
      return e == null ? null : e.ToString();
    }
  }

  /// <summary>Formats the part's messages and makes its errors.</summary>
  internal static class VPM {
    public static string f(string format, params object[] args) {
      return args == null || args.Length == 0 ? format : string.Format(format, args);
    }

    public static YS x(string code, string format, params object[] args) {
      return new YS(code, f(format, args));
    }
  }
}
