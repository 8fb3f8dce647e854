using System;
using System.Globalization;

namespace sr240k {
  /// <summary>
  /// A date and time: S now (UTC), f parses text, K parses text in a format ("yyyy" takes a
  /// bare year number), DB formats (an empty format gives the compact UTC form yyyyMMddTHHmmssZ).
  /// </summary>
  internal sealed class YH {
    private readonly DateTime value;

    public YH(int year, int month, int day) {
      value = new DateTime(year, month, day);
    }

    private YH(DateTime value) {
      this.value = value;
    }

    public static YH S() {
      return new YH(DateTime.UtcNow);
    }

    public static YH f(string text) {
      return new YH(DateTime.Parse(text, CultureInfo.InvariantCulture));
    }

    public static YH K(string text, string format) {
      if (format == "yyyy") return new YH(int.Parse(text.Trim(), CultureInfo.InvariantCulture), 1, 1);
      return new YH(DateTime.ParseExact(text, format, CultureInfo.InvariantCulture));
    }

    public string DB(string format) {
      if (string.IsNullOrEmpty(format)) return value.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
      return value.ToString(format, CultureInfo.InvariantCulture);
    }

    public override string ToString() {
      return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
  }

  /// <summary>Writes bytes to a file: O a slice, kN a whole array, XN closes it.</summary>
  internal sealed class ByteFileWriter {
    private readonly System.IO.FileStream file;

    public ByteFileWriter(string path) {
      file = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
    }

    public void O(byte[] data, int offset, int count) {
      file.Write(data, offset, count);
    }

    public void kN(byte[] data) {
      file.Write(data, 0, data.Length);
    }

    public void XN() {
      file.Dispose();
    }
  }

  /// <summary>Reads a packet field by field: S the 3-byte length, K one byte, v the rest.</summary>
  internal sealed class PacketFieldReader {
    private readonly VSP input;

    public PacketFieldReader(byte[] packet) {
      input = new VSP(packet);
    }

    public int S() {
      byte[] b = input.IX(3);
      return b[0] | b[1] << 8 | b[2] << 16;
    }

    public int K() {
      return input.Ik();
    }

    public byte[] v() {
      return input.IX(input.sD());
    }
  }
}
