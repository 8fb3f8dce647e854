using System;
using System.Globalization;
using System.Text;

namespace PostgresDriver {
  /// <summary>
  /// A date-time value of the driver. je() gives its kind: 0 a timestamp, 1 a date, 2 a time of
  /// day. The zero value (ticks 0) stands for dates the platform cannot hold (BC, year 0).
  /// </summary>
  internal sealed class DateFormatter {
    private readonly DateTime value;
    private int kind;

    public DateFormatter(long ticks) {
      value = new DateTime(ticks);
      kind = 0;
    }

    public DateFormatter(DateTime value) : this(value, 0) {
    }

    public DateFormatter(DateTime value, int kind) {
      this.value = value;
      this.kind = kind;
    }

    public int je() {
      return kind;
    }

    /// <summary>Sets the kind the value is written as.</summary>
    public void Format(int a) {
      kind = a;
    }

    public void ad(int a) {
      kind = a;
    }

    public DateTime GetValue() {
      return value;
    }

    public override string ToString() {
      return kind == 1 ? value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : kind == 2 ? value.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture) : value.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
    }

    public override bool Equals(object obj) {
      DateFormatter o = obj as DateFormatter;
      return o != null && o.value == value && o.kind == kind;
    }

    public override int GetHashCode() {
      return value.GetHashCode();
    }
  }

  /// <summary>
  /// Converts between the server's text form of values and .NET values. As the primary converter
  /// (literals on, y(true)) it writes SQL literals; as the secondary one it writes plain text and
  /// reads the server's text by the engine type codes (16 text, 3 boolean, 10 and 2 int2, 11 int4,
  /// 12 int8, 7 and 21 numeric, 8 float8, 15 float4, 5 date, 6 timestamp, 17 time, 1 bytea).
  /// </summary>
  internal sealed class ConverterSet {
    private bool strict;
    private string format = "";
    private bool literals;
    private bool toGmt;

    /// <summary>A copy with the same settings.</summary>
    public ConverterSet j() {
      ConverterSet c = new ConverterSet();
      c.strict = strict;
      c.format = format;
      c.literals = literals;
      c.toGmt = toGmt;
      return c;
    }

    /// <summary>Strict parsing (errors instead of text).</summary>
    public void T(bool a) {
      strict = a;
    }

    /// <summary>The culture of the text forms (invariant).</summary>
    public IFormatProvider T() {
      return CultureInfo.InvariantCulture;
    }

    /// <summary>The default date-time format ("" for the server's ISO form).</summary>
    public void Z(string a) {
      format = a ?? "";
    }

    /// <summary>Writes SQL literals.</summary>
    public void y(bool a) {
      literals = a;
    }

    /// <summary>Date-times are converted to GMT.</summary>
    public void c(bool a) {
      toGmt = a;
    }

    /// <summary>The text form of a (an SQL literal when literals are on); null for null.</summary>
    public string Le(object a) {
      return w(a, null);
    }

    /// <summary>The text form of a with the given date-time format.</summary>
    public string w(object a, string fmt) {
      if (a == null || a is DBNull) {
        return null;
      }
      string text;
      bool quote = true;
      if (a is string || a is char || a is Guid) {
        text = a.ToString();
      } else if (a is bool) {
        text = (bool)a ? "true" : "false";
        quote = false;
      } else if (a is byte[]) {
        StringBuilder sb = new StringBuilder("\\x");
        foreach (byte b in (byte[])a) {
          sb.Append(b.ToString("x2"));
        }
        text = sb.ToString();
        if (literals) {
          return "'" + text + "'::bytea";
        }
      } else if (a is DateFormatter) {
        DateFormatter d = (DateFormatter)a;
        text = d.je() == 2 ? d.GetValue().ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture) : FormatDate(d.GetValue(), d.je() == 1, fmt);
      } else if (a is DateTime) {
        text = FormatDate((DateTime)a, false, fmt);
      } else if (a is TimeSpan) {
        text = ((TimeSpan)a).ToString("c", CultureInfo.InvariantCulture);
      } else if (a is IFormattable) {
        text = ((IFormattable)a).ToString(null, CultureInfo.InvariantCulture);
        quote = false;
      } else {
        text = a.ToString();
      }
      if (!literals) {
        return text;
      }
      return quote ? "'" + text.Replace("'", "''") + "'" : text;
    }

    private string FormatDate(DateTime v, bool dateOnly, string fmt) {
      if (toGmt && !dateOnly) {
        v = v.ToUniversalTime();
      }
      string f = !StringChecks.JY(fmt) ? fmt : (!StringChecks.JY(format) ? format : (dateOnly ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.ffffff"));
      return v.ToString(f, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The server's text a read as engine type dataType; text that does not read as the type is
    /// returned as text unless parsing is strict.
    /// </summary>
    public object g(string a, int dataType, int scale) {
      if (a == null) {
        return null;
      }
      try {
        switch (dataType) {
          case 3:
            return a == "t" || StringChecks.iR(a, "true") || a == "1";
          case 2:
          case 10:
            return short.Parse(a, CultureInfo.InvariantCulture);
          case 11:
            return int.Parse(a, CultureInfo.InvariantCulture);
          case 12:
            return long.Parse(a, CultureInfo.InvariantCulture);
          case 7:
          case 21:
            return decimal.Parse(a, NumberStyles.Float, CultureInfo.InvariantCulture);
          case 8:
            return double.Parse(a, NumberStyles.Float, CultureInfo.InvariantCulture);
          case 15:
            return float.Parse(a, NumberStyles.Float, CultureInfo.InvariantCulture);
          case 5:
            return new DateFormatter(DateTime.Parse(a, CultureInfo.InvariantCulture, DateTimeStyles.None).Date, 1);
          case 6: {
            DateTime v = DateTime.Parse(a, CultureInfo.InvariantCulture, toGmt ? DateTimeStyles.AdjustToUniversal : DateTimeStyles.None);
            return new DateFormatter(v, 0);
          }
          case 17:
            return TimeSpan.Parse(a.Length > 8 && a.IndexOf('+') > 0 ? a.Substring(0, a.IndexOf('+')) : a, CultureInfo.InvariantCulture);
          case 1:
            return ParseBytes(a);
          default:
            return a;
        }
      } catch (FormatException) {
        if (strict) {
          throw;
        }
        return a;
      } catch (OverflowException) {
        if (strict) {
          throw;
        }
        return a;
      }
    }

    private static byte[] ParseBytes(string a) {
      string h = a.StartsWith("\\x") ? a.Substring(2) : a;
      byte[] r = new byte[h.Length / 2];
      for (int i = 0; i < r.Length; i++) {
        r[i] = Convert.ToByte(h.Substring(i * 2, 2), 16);
      }
      return r;
    }
  }
}
