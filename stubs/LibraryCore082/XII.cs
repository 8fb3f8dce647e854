// Stand-in for the text and byte helpers of the runtime core that part 082's embedded libraries share.
using System;
using System.Globalization;
using System.Text;

namespace sr240k {
  /// <summary>
  /// Text and byte helpers. Ranges given as (start, end) end before end, as in dE and VH; ranges
  /// given as (offset, count) are named so. Text and bytes convert as UTF-8.
  /// </summary>
  public static class XII {
    /// <summary>True for null or empty text.</summary>
    public static bool sM(string value) {
      return string.IsNullOrEmpty(value);
    }

    /// <summary>The text from start to its end.</summary>
    public static string VH(string value, int start) {
      return value.Substring(start);
    }

    /// <summary>The text from start up to (not including) end.</summary>
    public static string dE(string value, int start, int end) {
      return value.Substring(start, end - start);
    }

    /// <summary>A whole number written in the given radix (2, 8, 10 or 16).</summary>
    public static long VC(string value, int radix) {
      return Convert.ToInt64(value.Trim(), radix);
    }

    /// <summary>A whole number in decimal.</summary>
    public static int FQ(string value) {
      return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>Two texts are the same, letter for letter (two nulls too).</summary>
    public static bool VR(string a, string b) {
      return string.Equals(a, b, StringComparison.Ordinal);
    }

    /// <summary>The bytes of the text.</summary>
    public static byte[] Nb(string value) {
      return value == null ? new byte[0] : Encoding.UTF8.GetBytes(value);
    }

    /// <summary>The text of the bytes.</summary>
    public static string cQ(byte[] value) {
      return value == null ? "" : Encoding.UTF8.GetString(value);
    }

    /// <summary>The text of the bytes.</summary>
    public static string cu(byte[] value) {
      return cQ(value);
    }

    /// <summary>The text of count bytes from offset.</summary>
    public static string dV(byte[] value, int offset, int count) {
      return Encoding.UTF8.GetString(value, offset, count);
    }

    /// <summary>The bytes written as hexadecimal text ("0A1b..."); blanks are passed over.</summary>
    public static byte[] cY(string hex) {
      StringBuilder digits = new StringBuilder(hex.Length);
      foreach (char c in hex) {
        if (!char.IsWhiteSpace(c)) digits.Append(c);
      }
      if (digits.Length % 2 != 0) digits.Insert(0, '0');
      byte[] result = new byte[digits.Length / 2];
      for (int i = 0; i < result.Length; i++) {
        result[i] = byte.Parse(digits.ToString(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
      }
      return result;
    }

    /// <summary>A copy of count bytes from offset.</summary>
    public static byte[] d(byte[] value, int offset, int count) {
      byte[] result = new byte[count];
      Buffer.BlockCopy(value, offset, result, 0, count);
      return result;
    }

    /// <summary>A copy of the bytes (null stays null).</summary>
    public static byte[] M(byte[] value) {
      return value == null ? null : (byte[])value.Clone();
    }

    /// <summary>Turns the bytes round in place.</summary>
    public static void sJ(byte[] value) {
      if (value != null) Array.Reverse(value);
    }
  }
}
