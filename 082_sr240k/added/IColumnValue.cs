using System.Text;

namespace sr240k {
  /// <summary>
  /// Reads one column value out of a row: sq clears it, jN takes the value's bytes (a negative
  /// length is SQL NULL), IZ gives it as the engine data type asked for.
  /// </summary>
  internal interface IColumnValue {
    object IZ(int type);
    void sq();
    void jN(byte[] buffer, int offset, int length);
  }

  /// <summary>Takes the characters of a number written as text (VT).</summary>
  internal interface VY {
    void VT(char[] chars, int offset, int length);
  }

  /// <summary>
  /// Decodes a value's bytes in the column's character set and hands the characters to its
  /// sink (M).
  /// </summary>
  internal sealed class WK {
    private readonly Encoding encoding;
    private readonly VY sink;

    public WK(string charset, VY sink) {
      this.encoding = VtD.Get(charset ?? "utf-8");
      this.sink = sink;
    }

    public void M(byte[] buffer, int offset, int length) {
      char[] chars = encoding.GetChars(buffer, offset, length);
      sink.VT(chars, 0, chars.Length);
    }
  }
}
