/*
 * Static text and encoding helpers: case-insensitive ordinal comparison, mapping of charset
 * aliases onto encoding names, and conversion between bytes and strings through either the system
 * default encoding or a named one. EncodeText normalizes the requested name before asking
 * Encoding.GetEncoding and wraps any failure in ConfigException. The certificate marker byte
 * arrays are built through EncodeAscii when the type is initialized.
 */
using System;
using System.Text;
using System.Globalization;
namespace App.BingAdo {
  class EncodingUtil : TextConstants {
    public static char CharAt(TextBuilder buf, int idx) {
      return buf.J(idx);
    }
    /// <summary>
    /// Takes an end index and passes start and end - start on to buf.y.
    /// </summary>
    public static String ReadRange(TextBuilder buf, int start, int end) {
      return buf.y(start, end - start);
    }
    public static String ReadFromPosition(TextBuilder str, int start) {
      return ReadRange(str, start, str.s());
    }
    public static String SubstringFrom(String str, int start) {
      return str.Substring(start);
    }
    public static String SliceText(String str, int start, int end) {
      return str.Substring(start, end - start);
    }
    public static bool EqualsIgnoreCase(String str, String str2) {
      return CompareIgnoreCase(str, str2) == 0;
    }
    /// <summary>
    /// Ordinal comparison, so culture rules do not affect the result.
    /// </summary>
    public static int CompareIgnoreCase(String str, String str2) {
      return String.Compare(str, str2, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Names are compared lower-cased, e.g. "EUCJP" becomes "euc-jp" and "CP932" becomes
    /// "shift_jis"; an unknown name comes back unchanged in its original case, as do null and
    /// empty.
    /// </summary>
    protected static String NormalizeCharset(String defaultChar) {
      if (IsNullOrEmpty(defaultChar)) {
        return defaultChar;
      }
      String encoding = defaultChar.ToLower();
      if (encoding.Equals("utf8")) {
        return "UTF-8";
      } else if (encoding.Equals("euc") ||
		         encoding.Equals("eucjp") ||
		         encoding.Equals("eucjpms") ||
		         encoding.Equals("eucjp-win") ||
		         encoding.Equals("eucjis") ||
		         encoding.Equals("euc_jp") ||
		         encoding.Equals("eucjp-ms") ||
		         encoding.Equals("euc-jp-ms") ||
		         encoding.Equals("euc-jis-2004") ||
		         encoding.Equals("euc-jp-open") ||
		         encoding.Equals("ujis")) {
        return "euc-jp";
      } else if (encoding.Equals("cp932") ||
		         encoding.Equals("ms932") ||
		         encoding.Equals("windows-31j") ||
		         encoding.Equals("cswindows31j") ||
		         encoding.Equals("sjis-win") ||
		         encoding.Equals("shift_jis-2004") ||
		         encoding.Equals("jis_c6220-1969-jp")) {
        return "shift_jis";
      } else if (encoding.Equals("iso-2022-jp-1") ||
		         encoding.Equals("iso-2022-jp-2") ||
		         encoding.Equals("iso-2022-jp-ms") ||
		         encoding.Equals("jis") ||
		         encoding.Equals("jis-ms")) {
        return "iso-2022-jp";
      } else if (encoding.Equals("ansi_x3.110-1983") ||
		         encoding.Equals("iso-ir-99") ||
		         encoding.Equals("csa_t500-1983") ||
		         encoding.Equals("naplps") ||
                 encoding.Equals("csiso99naplps")) {
        return "us-ascii";
      } else if (encoding.Equals("8bit")) {
        return "ISO-8859-1";
      } else if (encoding.Equals("cp1252")) {
        return "windows-1252";
      } else if (encoding.Equals("t.101-g2") ||
		         encoding.Equals("iso-ir-128")) {
        return "UTF-8";
      } else {
        return defaultChar;
      }
    }
    internal static String DecodeBytes(byte[] buf) {
      return DecodeBytesRange(buf, 0, buf.Length);
    }
    internal static Encoding DefaultEncoding() {
      // Encoding.Default depends on the runtime: the system ANSI code page on .NET Framework,
      // UTF-8 on .NET Core and later; CharsetState tests its code page.
      return Encoding.Default;
    }
    internal static String DecodeBytesRange(byte[] buf, int offset, int length) {
      return DefaultEncoding().GetString(buf, offset, length);
    }
    internal static byte[] EncodeText(String str, String charset) {
      try {
        // A null or empty charset means the default encoding; an unknown name makes GetEncoding
        // throw, which surfaces as a ConfigException with code 700 and a "System error: " message.
        if (charset == null || charset.Length == 0) {
          return EncodeDefault(str);
        } else {
          return Encoding.GetEncoding(NormalizeCharset(charset)).GetBytes(str);
        }
      } catch(Exception e) {
        throw new ConfigException(e);
      }
    }
    internal static byte[] EncodeDefault(String str) {
      return DefaultEncoding().GetBytes(str);
    }
    internal static byte[] EncodeAscii(String str) {
      // Only Windows CE uses US-ASCII; elsewhere ISO-8859-1 maps each char below 256 to one byte.
      if (Environment.OSVersion.Platform == PlatformID.WinCE) {
        return EncodeText(str, "US-ASCII");
      } else {
        return EncodeText(str, "ISO-8859-1");
      }
    }
    internal static long ParseHex(String str) {
      // HexNumber accepts no 0x prefix, and parsing to int means "ff" gives 255 while "FFFFFFFF"
      // gives -1 before widening to long.
      return int.Parse(str, NumberStyles.HexNumber);
    }
    public static bool IsNullOrEmpty(String str) {
      return (str == null || !(str.Length > 0));
    }
    internal static byte[] CertBeginBytes = EncodeAscii("-----BEGIN CERTIFICATE-----");
    internal static byte[] CertEndBytes = EncodeAscii("-----END CERTIFICATE-----");
    internal static String[] CharsetNames = new String[] {"ISO-2022-JP", "UTF-8", "SHIFT_JIS", "EUC-JP"};
  }
}
