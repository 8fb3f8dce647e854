using System;
using System.Globalization;
using System.Text;

namespace sr240k {
  /// <summary>
  /// Turns a value read as text into the engine data type asked for: 1 bytes, 2 tinyint, 3
  /// boolean, 5 date, 6 date-time, 7 decimal, 8 double, 10 smallint, 11 int, 12 bigint, 14
  /// unsigned tinyint, 15 float, 16 text, 17 time, 18/19/20 unsigned smallint/int/bigint; any
  /// other type (13 and -99, "as it is") keeps the text. Numbers are read in the invariant
  /// culture; a whole number too large for its signed type (an UNSIGNED column's) comes back in
  /// the next wider one; scale rounds decimals. F is the converter connections start from (x gives a new
  /// one).
  /// </summary>
  internal partial class ValueConverter {
    public static readonly ValueConverter F = new ValueConverter();

    public ValueConverter x() {
      return new ValueConverter();
    }

    public object ConvertToObject(string text, int type, int scale) {
      if (text == null) return null;
      CultureInfo c = CultureInfo.InvariantCulture;
      switch (type) {
        case 1: return bytesEncoding.GetBytes(text);
        case 2: {
          sbyte small;
          if (sbyte.TryParse(text, NumberStyles.Integer, c, out small)) return small;
          return short.Parse(text, c);
        }
        case 3: return ToBoolean(text);
        case 5: return DateTime.Parse(text, c, DateTimeStyles.None).Date;
        case 6: return DateTime.Parse(text, c, DateTimeStyles.None);
        case 7: {
          decimal d = decimal.Parse(text, NumberStyles.Float, c);
          return scale > 0 ? Math.Round(d, Math.Min(scale, 28)) : d;
        }
        case 8: return double.Parse(text, NumberStyles.Float, c);
        case 10: {
          short s16;
          if (short.TryParse(text, NumberStyles.Integer, c, out s16)) return s16;
          return int.Parse(text, c);
        }
        case 11: {
          int s32;
          if (int.TryParse(text, NumberStyles.Integer, c, out s32)) return s32;
          return long.Parse(text, c);
        }
        case 12: {
          long s64;
          if (long.TryParse(text, NumberStyles.Integer, c, out s64)) return s64;
          return ulong.Parse(text, c);
        }
        case 14: return byte.Parse(text, c);
        case 15: return float.Parse(text, NumberStyles.Float, c);
        case 17: return TimeSpan.Parse(text, c);
        case 18: return ushort.Parse(text, c);
        case 19: return uint.Parse(text, c);
        case 20: return ulong.Parse(text, c);
        default: return text;
      }
    }

    private static bool ToBoolean(string text) {
      string t = text.Trim();
      if (t == "1" || Wr.Ol(t, "true") || Wr.Ol(t, "yes") || Wr.Ol(t, "on")) return true;
      if (t == "0" || Wr.Ol(t, "false") || Wr.Ol(t, "no") || Wr.Ol(t, "off") || t.Length == 0) return false;
      decimal number;
      if (decimal.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number != 0;
      throw new FormatException("'" + text + "' is not a boolean value.");
    }
  }
}
