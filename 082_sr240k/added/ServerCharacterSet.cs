using System.Collections.Generic;
using System.Text;

namespace sr240k {
  /// <summary>
  /// A server character set: i the name of its .NET encoding, C the encoding, R the most bytes
  /// one character takes.
  /// </summary>
  internal sealed class ServerCharacterSet {
    private readonly string name;
    private readonly string encodingName;
    private readonly int maxBytes;

    public ServerCharacterSet(string name, string encodingName, int maxBytes) {
      this.name = name;
      this.encodingName = encodingName;
      this.maxBytes = maxBytes;
    }

    /// <summary>The server's name for the character set (latin1, utf8mb4...).</summary>
    public string Name {
      get { return name; }
    }

    public string i() {
      return encodingName;
    }

    public Encoding C() {
      return VtD.Get(encodingName);
    }

    public int R() {
      return maxBytes;
    }
  }

  /// <summary>
  /// The server's character sets by name and by collation number; dir is the encoding read
  /// before the session has agreed on one (the server's texts are UTF-8 then).
  /// </summary>
  internal static class ServerCharacterSets {
    private static readonly Dictionary<string, ServerCharacterSet> byName = new Dictionary<string, ServerCharacterSet>(System.StringComparer.OrdinalIgnoreCase);

    public static readonly Encoding dir = new UTF8Encoding(false);

    static ServerCharacterSets() {
      Add("utf8mb4", "utf-8", 4);
      Add("utf8mb3", "utf-8", 3);
      Add("utf8", "utf-8", 3);
      Add("latin1", "windows-1252", 1);
      Add("ascii", "us-ascii", 1);
      Add("binary", "iso-8859-1", 1);
      Add("ucs2", "utf-16BE", 2);
      Add("utf16", "utf-16BE", 4);
      Add("utf16le", "utf-16", 4);
      Add("utf32", "utf-32BE", 4);
      Add("cp1250", "windows-1250", 1);
      Add("cp1251", "windows-1251", 1);
      Add("cp1256", "windows-1256", 1);
      Add("cp1257", "windows-1257", 1);
      Add("latin2", "iso-8859-2", 1);
      Add("latin5", "iso-8859-9", 1);
      Add("latin7", "iso-8859-13", 1);
      Add("greek", "iso-8859-7", 1);
      Add("hebrew", "iso-8859-8", 1);
      Add("koi8r", "koi8-r", 1);
      Add("koi8u", "koi8-u", 1);
      Add("cp850", "ibm850", 1);
      Add("cp852", "ibm852", 1);
      Add("cp866", "cp866", 1);
      Add("sjis", "shift_jis", 2);
      Add("cp932", "shift_jis", 2);
      Add("ujis", "euc-jp", 3);
      Add("eucjpms", "euc-jp", 3);
      Add("euckr", "euc-kr", 2);
      Add("gbk", "gbk", 2);
      Add("gb2312", "gb2312", 2);
      Add("big5", "big5", 2);
      Add("tis620", "windows-874", 1);
    }

    private static ServerCharacterSet Add(string name, string encodingName, int maxBytes) {
      ServerCharacterSet charset = new ServerCharacterSet(name, encodingName, maxBytes);
      byName[name] = charset;
      return charset;
    }

    /// <summary>The character set of a name, or null.</summary>
    public static ServerCharacterSet Find(string name) {
      ServerCharacterSet charset;
      return name != null && byName.TryGetValue(name, out charset) ? charset : null;
    }

    /// <summary>
    /// The character set of a collation number: the ones the server gives by default (8
    /// latin1, 33 utf8, 45/46 and 224-247 and 255 utf8mb4, 63 binary, 11 ascii...), else null.
    /// </summary>
    public static string NameOf(int collation) {
      switch (collation) {
        case 1: case 84: return "big5";
        case 3: return "dec8";
        case 4: case 80: return "cp850";
        case 5: case 8: case 15: case 31: case 47: case 48: case 49: case 94: return "latin1";
        case 7: case 74: return "koi8r";
        case 9: case 21: case 27: case 77: return "latin2";
        case 11: case 65: return "ascii";
        case 12: case 91: return "ujis";
        case 13: case 88: return "sjis";
        case 16: case 71: return "hebrew";
        case 18: case 89: return "tis620";
        case 19: case 85: return "euckr";
        case 22: case 75: return "koi8u";
        case 24: case 86: return "gb2312";
        case 25: case 70: return "greek";
        case 26: case 34: case 44: case 66: case 99: return "cp1250";
        case 28: case 87: return "gbk";
        case 30: case 78: return "latin5";
        case 33: case 83: return "utf8";
        case 35: case 90: return "ucs2";
        case 36: case 68: return "cp866";
        case 40: case 81: return "cp852";
        case 41: case 42: case 20: case 79: return "latin7";
        case 45: case 46: case 255: return "utf8mb4";
        case 51: case 14: case 23: case 50: case 52: return "cp1251";
        case 54: case 55: return "utf16";
        case 56: case 62: return "utf16le";
        case 57: case 67: return "cp1256";
        case 59: case 29: case 58: return "cp1257";
        case 60: case 61: return "utf32";
        case 63: return "binary";
        case 95: case 96: return "cp932";
        case 97: case 98: return "eucjpms";
      }
      if (collation >= 192 && collation <= 215) return "utf8";
      if (collation >= 224 && collation <= 247) return "utf8mb4";
      if (collation >= 128 && collation <= 151) return "ucs2";
      return null;
    }
  }

  /// <summary>Text to bytes in a named encoding (a, null for null text).</summary>
  internal static class VtD {
    public static byte[] a(string text, string encodingName) {
      if (text == null) return null;
      return Get(encodingName).GetBytes(text);
    }

    internal static Encoding Get(string encodingName) {
      if (string.Equals(encodingName, "utf-8", System.StringComparison.OrdinalIgnoreCase)) return new UTF8Encoding(false);
      return Encoding.GetEncoding(encodingName);
    }
  }
}
