// Stand-in for the text and byte buffers of the runtime core that part 082's embedded libraries share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace sr240k {
  /// <summary>
  /// The bytes the buffers below hold, growing as they are added to; text goes in and comes out
  /// as UTF-8.
  /// </summary>
  public abstract class ByteStore {
    private byte[] data = new byte[16];
    private int length;

    protected int Length {
      get { return length; }
    }

    protected byte At(int index) {
      if (index < 0 || index >= length) throw new IndexOutOfRangeException();
      return data[index];
    }

    protected void Clear() {
      length = 0;
    }

    protected void Append(byte value) {
      Reserve(1);
      data[length++] = value;
    }

    protected void Append(byte[] bytes, int offset, int count) {
      Reserve(count);
      Buffer.BlockCopy(bytes, offset, data, length, count);
      length += count;
    }

    protected void Append(string text) {
      byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
      Append(bytes, 0, bytes.Length);
    }

    protected void Replace(byte[] bytes, int offset, int count) {
      Clear();
      Append(bytes, offset, count);
    }

    /// <summary>Takes count bytes away from start on.</summary>
    protected void RemoveRange(int start, int count) {
      Buffer.BlockCopy(data, start + count, data, start, length - start - count);
      length -= count;
    }

    protected void Truncate(int newLength) {
      if (newLength < 0 || newLength > length) throw new ArgumentOutOfRangeException("newLength");
      length = newLength;
    }

    protected byte[] Range(int start, int end) {
      byte[] result = new byte[end - start];
      Buffer.BlockCopy(data, start, result, 0, end - start);
      return result;
    }

    protected byte[] Bytes() {
      return Range(0, length);
    }

    protected string Text() {
      return Encoding.UTF8.GetString(data, 0, length);
    }

    protected int IndexOf(byte value) {
      for (int i = 0; i < length; i++) {
        if (data[i] == value) return i;
      }
      return -1;
    }

    protected bool SameBytes(byte[] other, int count) {
      if (other == null || count != length) return false;
      for (int i = 0; i < count; i++) {
        if (data[i] != other[i]) return false;
      }
      return true;
    }

    private void Reserve(int more) {
      if (length + more <= data.Length) return;
      byte[] grown = new byte[Math.Max(data.Length * 2, length + more)];
      Buffer.BlockCopy(data, 0, grown, 0, length);
      data = grown;
    }
  }

  /// <summary>
  /// A text and byte buffer: d sets the text, O and P add text and numbers, f and M set bytes,
  /// K/z/G add bytes, H reads the text, K() the bytes, f() the length; C and M read it as a number.
  /// </summary>
  public sealed class ALA : ByteStore {
    /// <summary>Empties it.</summary>
    public void S() { Clear(); }

    /// <summary>Sets the text.</summary>
    public void d(string text) { Clear(); Append(text); }

    /// <summary>Adds text.</summary>
    public void O(string text) { Append(text); }

    /// <summary>Adds a whole number as decimal text.</summary>
    public void P(int value) { Append(value.ToString(CultureInfo.InvariantCulture)); }

    /// <summary>Adds bytes.</summary>
    public void K(byte[] bytes) { if (bytes != null) Append(bytes, 0, bytes.Length); }

    /// <summary>Adds one byte.</summary>
    public void z(byte value) { Append(value); }

    /// <summary>Sets the first count bytes.</summary>
    public void f(byte[] bytes, int count) { Replace(bytes, 0, count); }

    /// <summary>Adds the first count bytes.</summary>
    public void G(byte[] bytes, int count) { Append(bytes, 0, count); }

    /// <summary>Sets the bytes.</summary>
    public void M(byte[] bytes) { Replace(bytes, 0, bytes.Length); }

    /// <summary>The text.</summary>
    public string H() { return Text(); }

    /// <summary>The bytes.</summary>
    public byte[] K() { return Bytes(); }

    /// <summary>The length in bytes.</summary>
    public int f() { return Length; }

    /// <summary>The byte at an index.</summary>
    public byte OM(int index) { return At(index); }

    /// <summary>The bytes from start to the end.</summary>
    public byte[] Od(int start) { return Range(start, Length); }

    /// <summary>Keeps the first count bytes.</summary>
    public void Oh(int count) { Truncate(count); }

    /// <summary>Takes over another buffer's bytes.</summary>
    public void Ot(ALA other) { byte[] b = other.K(); Replace(b, 0, b.Length); }

    /// <summary>The text is this one, letter for letter.</summary>
    public bool OO(string text) { return string.Equals(Text(), text, StringComparison.Ordinal); }

    /// <summary>The text is this one, ignoring case (a file's "Key" names the key entry).</summary>
    public bool OK(string text) { return string.Equals(Text(), text, StringComparison.OrdinalIgnoreCase); }

    /// <summary>The text holds this one.</summary>
    public bool Or(string text) { return Text().IndexOf(text, StringComparison.Ordinal) >= 0; }

    /// <summary>The text as a whole number.</summary>
    public int C() { return int.Parse(Text().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture); }

    /// <summary>The text as a long number.</summary>
    public long M() { return long.Parse(Text().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture); }
  }

  /// <summary>
  /// A byte buffer: R/S/H set the bytes, Y/v/d/x/e/O add bytes, a byte, a character, text and a
  /// number; d() gives the bytes, x() the length, f() the text, b() the text as a number.
  /// </summary>
  public sealed class XnV : ByteStore {
    public void R(byte[] bytes) { Replace(bytes, 0, bytes.Length); }

    /// <summary>Sets the first count bytes.</summary>
    public void S(byte[] bytes, int count) { Replace(bytes, 0, count); }

    /// <summary>Sets count bytes from offset.</summary>
    public void H(byte[] bytes, int offset, int count) { Replace(bytes, offset, count); }

    /// <summary>Empties it.</summary>
    public void Y() { Clear(); }

    /// <summary>Adds the first count bytes.</summary>
    public void Y(byte[] bytes, int count) { Append(bytes, 0, count); }

    public void v(byte value) { Append(value); }

    /// <summary>Adds a character (as its UTF-8 bytes).</summary>
    public void d(char value) { Append(value.ToString()); }

    public void x(string text) { Append(text); }

    /// <summary>Adds the first count bytes of the text.</summary>
    public void O(string text, int count) { byte[] b = Encoding.UTF8.GetBytes(text ?? ""); Append(b, 0, Math.Min(count, b.Length)); }

    /// <summary>Adds a whole number as decimal text.</summary>
    public void e(int value) { Append(value.ToString(CultureInfo.InvariantCulture)); }

    public byte[] d() { return Bytes(); }

    public int x() { return Length; }

    public string f() { return Text(); }

    public byte qP(int index) { return At(index); }

    /// <summary>The text as a whole number.</summary>
    public int b() { return int.Parse(Text().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture); }

    /// <summary>The bytes are the first count of these.</summary>
    public bool b(byte[] bytes, int count) { return SameBytes(bytes, count); }

    /// <summary>The text is this one, letter for letter.</summary>
    public bool G(string text) { return string.Equals(Text(), text, StringComparison.Ordinal); }

    /// <summary>Puts the text in lower case.</summary>
    public void i() { string lower = Text().ToLowerInvariant(); Clear(); Append(lower); }
  }

  /// <summary>
  /// A queue of received or outgoing bytes: Y/K/e add, nC reads a byte, nh finds one, t copies a
  /// range (start to end), e(start, count) takes bytes away, K() the length, C() all the bytes.
  /// </summary>
  public sealed class Xnq : ByteStore {
    public void Y(byte[] bytes) { Append(bytes, 0, bytes.Length); }

    public void Y(byte value) { Append(value); }

    public void K(byte value) { Append(value); }

    public void e(string text) { Append(text); }

    public int K() { return Length; }

    public byte nC(int index) { return At(index); }

    /// <summary>Where the byte first stands; -1 when it does not.</summary>
    public int nh(byte value) { return IndexOf(value); }

    /// <summary>The bytes from start up to (not including) end.</summary>
    public byte[] t(int start, int end) { return Range(start, end); }

    /// <summary>Takes count bytes away from start on.</summary>
    public void e(int start, int count) { RemoveRange(start, count); }

    public byte[] C() { return Bytes(); }
  }

  /// <summary>A list of texts: f adds one, H reads one, K its length, S the count, Y empties it.</summary>
  public sealed class XnX {
    private readonly List<string> items = new List<string>();

    public void f(string value) { items.Add(value); }

    public string H(int index) { return items[index]; }

    /// <summary>The length of an item in bytes (as it is written).</summary>
    public int K(int index) { return Encoding.UTF8.GetByteCount(items[index]); }

    public int S() { return items.Count; }

    public void Y() { items.Clear(); }
  }

  /// <summary>Array copying.</summary>
  public static class XnU {
    public static void O(byte[] source, int sourceOffset, byte[] target, int targetOffset, int count) {
      Buffer.BlockCopy(source, sourceOffset, target, targetOffset, count);
    }
  }
}
