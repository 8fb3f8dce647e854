using System;
using System.Text;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// A binary (or BIT) column value: asked as itself (1, 13, -99) it is a copy of the bytes, as
  /// a boolean (3) true when any byte is not zero, as text (16) the bytes in the column's
  /// encoding; any other type converts the bytes read as one big-endian number.
  /// </summary>
  internal sealed class BinaryColumnValue : IColumnValue {
    private readonly Encoding encoding;
    private readonly ColumnInfo column;
    private readonly ValueConverter converter;
    private byte[] value;

    public BinaryColumnValue(Encoding encoding, ColumnInfo columninfo, ValueConverter converter) {
      this.encoding = encoding;
      this.column = columninfo;
      this.converter = converter;
    }

    public object IZ(int type) {
      if (value == null) return null;
      switch (type) {
        case 1:
        case 13:
        case unchecked((int)0xFFFFFF9D):
          return (byte[])value.Clone();
        case 3:
          foreach (byte b in value) {
            if (b != 0) return true;
          }
          return false;
        case 16:
          return encoding.GetString(value);
      }
      return converter.ConvertToObject(ByteInput.J(value, 0, Math.Min(value.Length, 8)).ToString(), type, column.GetScale());
    }

    public void sq() {
      value = null;
    }

    public void jN(byte[] buffer, int offset, int length) {
      if (length < 0) {
        value = null;
        return;
      }
      value = new byte[length];
      Array.Copy(buffer, offset, value, 0, length);
    }
  }

  /// <summary>
  /// A TIME column value, from text ([-]H:MM:SS[.ffffff], hours may pass 24) or from the binary
  /// form (sign, days, hours, minutes, seconds, microseconds); as itself (17, 13, -99) a
  /// TimeSpan, else its text converted.
  /// </summary>
  internal sealed class TimeColumnValue : IColumnValue {
    private readonly Encoding encoding;
    private readonly ColumnInfo column;
    private readonly ValueConverter converter;
    private bool binary;
    private bool isNull;
    private TimeSpan value;

    public TimeColumnValue(Encoding encoding, ColumnInfo columninfo, ValueConverter converter) {
      this.encoding = encoding;
      this.column = columninfo;
      this.converter = converter;
    }

    public void x(bool binaryRows) {
      binary = binaryRows;
    }

    public object IZ(int type) {
      if (isNull) return null;
      if (type == 17 || type == 13 || type == unchecked((int)0xFFFFFF9D)) return value;
      string text = (value < TimeSpan.Zero ? "-" : "") + ((int)Math.Abs(value.TotalHours)).ToString("00") + value.ToString(@"\:mm\:ss");
      return converter.ConvertToObject(text, type, column.GetScale());
    }

    public void sq() {
      isNull = false;
      value = TimeSpan.Zero;
    }

    public void jN(byte[] buffer, int offset, int length) {
      if (length < 0) {
        isNull = true;
        return;
      }
      if (binary) {
        if (length < 8) {
          value = TimeSpan.Zero;
          return;
        }
        bool negative = buffer[offset] == 1;
        int days = ByteInput.x(buffer, offset + 1);
        long micro = length >= 12 ? (uint)ByteInput.x(buffer, offset + 8) : 0;
        TimeSpan t = new TimeSpan(days, buffer[offset + 5], buffer[offset + 6], buffer[offset + 7]) + TimeSpan.FromTicks(micro * 10);
        value = negative ? -t : t;
        return;
      }
      string text = encoding.GetString(buffer, offset, length).Trim();
      bool minus = text.StartsWith("-");
      if (minus) text = text.Substring(1);
      string[] parts = text.Split(':');
      int hours = int.Parse(parts[0]);
      int minutes = parts.Length > 1 ? int.Parse(parts[1]) : 0;
      double seconds = parts.Length > 2 ? double.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) : 0;
      TimeSpan span = TimeSpan.FromHours(hours) + TimeSpan.FromMinutes(minutes) + TimeSpan.FromTicks((long)Math.Round(seconds * TimeSpan.TicksPerSecond));
      value = minus ? -span : span;
    }
  }
}
