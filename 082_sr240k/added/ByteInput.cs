using System;
using System.IO;

namespace sr240k {
  /// <summary>
  /// An input of bytes: sT marks the place, sV goes back to it, II sets how far the mark holds,
  /// sD the bytes left, Ih whether any are left, Is skips, jF reads into a buffer. Ik reads one
  /// byte (-1 at the end), IX a given number of bytes. The static readers take little-endian
  /// unsigned numbers out of a buffer: M one byte, S two, x four, O eight.
  /// </summary>
  internal abstract class ByteInput : VSU {
    public abstract void sT();
    public abstract void sV();
    public abstract void II(int count);
    public abstract int sD();
    public abstract bool Ih();
    public abstract void Is(int count);
    public abstract int jF(byte[] buffer, int offset, int count);

    public int Ik() {
      byte[] one = new byte[1];
      return jF(one, 0, 1) == 1 ? one[0] : -1;
    }

    /// <summary>Reads a two-byte big-endian number (-1 at the end).</summary>
    public int IW() {
      int high = Ik();
      int low = Ik();
      return high < 0 || low < 0 ? -1 : high << 8 | low;
    }

    /// <summary>Reads exactly count bytes; fewer left is an error.</summary>
    public byte[] IX(int count) {
      byte[] result = new byte[count];
      int done = 0;
      while (done < count) {
        int n = jF(result, done, count - done);
        if (n <= 0) throw new EndOfStreamException("The packet ended before " + count + " bytes were read.");
        done += n;
      }
      return result;
    }

    public static int M(byte[] data, int offset) {
      return data[offset];
    }

    public static int S(byte[] data, int offset) {
      return data[offset] | data[offset + 1] << 8;
    }

    public static int x(byte[] data, int offset) {
      return data[offset] | data[offset + 1] << 8 | data[offset + 2] << 16 | data[offset + 3] << 24;
    }

    public static long O(byte[] data, int offset) {
      return (uint)x(data, offset) | (long)(uint)x(data, offset + 4) << 32;
    }

    /// <summary>A 4-byte little-endian float.</summary>
    public static float w(byte[] data, int offset) {
      return BitConverter.ToSingle(Little(data, offset, 4), 0);
    }

    /// <summary>An 8-byte little-endian double.</summary>
    public static double H(byte[] data, int offset) {
      return BitConverter.ToDouble(Little(data, offset, 8), 0);
    }

    /// <summary>A BIT value: the bytes as one big-endian unsigned number.</summary>
    public static ulong J(byte[] data, int offset, int length) {
      ulong value = 0;
      for (int k = 0; k < length; k++) value = value << 8 | data[offset + k];
      return value;
    }

    private static byte[] Little(byte[] data, int offset, int count) {
      byte[] b = new byte[count];
      Array.Copy(data, offset, b, 0, count);
      if (!BitConverter.IsLittleEndian) Array.Reverse(b);
      return b;
    }
  }

  /// <summary>Reads one received packet (header included) from its first byte.</summary>
  internal class VSP : ByteInput {
    private readonly byte[] data;
    private int position;
    private int mark;

    public VSP(byte[] packet) {
      data = packet ?? new byte[0];
    }

    public override void sT() {
      mark = position;
    }

    public override void sV() {
      position = mark;
    }

    public override void II(int count) {
    }

    public override int sD() {
      return data.Length - position;
    }

    public override bool Ih() {
      return position < data.Length;
    }

    public override void Is(int count) {
      position = Math.Min(data.Length, position + count);
    }

    public override int jF(byte[] buffer, int offset, int count) {
      int n = Math.Min(count, data.Length - position);
      if (n <= 0) return count == 0 ? 0 : -1;
      Array.Copy(data, position, buffer, offset, n);
      position += n;
      return n;
    }
  }

  /// <summary>
  /// A growing byte buffer: O and kN write, i the count, f a copy of the bytes, J empties it.
  /// </summary>
  internal sealed class qIn {
    private readonly MemoryStream bytes = new MemoryStream();

    public void O(byte[] data, int offset, int count) {
      bytes.Write(data, offset, count);
    }

    public void kN(byte[] data) {
      bytes.Write(data, 0, data.Length);
    }

    public long i() {
      return bytes.Length;
    }

    public byte[] f() {
      return bytes.ToArray();
    }

    public void J() {
      bytes.SetLength(0);
    }
  }
}

namespace sr240k {
  /// <summary>
  /// Bytes held for reading with a mark: C() marks, i() goes back to the mark, g sets how far
  /// the mark holds, T the bytes left, C(buffer, count) reads exactly count bytes, C(buffer,
  /// offset, count) reads what is there up to count.
  /// </summary>
  internal sealed class Vtt {
    private readonly VSP input;

    public Vtt(byte[] data) {
      input = new VSP(data);
    }

    public void C() {
      input.sT();
    }

    public void i() {
      input.sV();
    }

    public void g(int count) {
      input.II(count);
    }

    public int T() {
      return input.sD();
    }

    public void C(byte[] buffer, int count) {
      System.Array.Copy(input.IX(count), buffer, count);
    }

    public int C(byte[] buffer, int offset, int count) {
      return input.jF(buffer, offset, count);
    }
  }
}

namespace sr240k {
  /// <summary>Reads bytes: Ik one byte (-1 at the end), IW a two-byte big-endian number.</summary>
  internal interface VSU {
    int Ik();
    int IW();
  }

  /// <summary>Writes bytes: IT one byte, IE a two-byte big-endian number, Ik a whole array.</summary>
  internal interface VSH {
    void IT(int value);
    void IE(int value);
    void Ik(byte[] data);
  }

  /// <summary>An output of bytes; sj gives what was written.</summary>
  internal abstract class VSt : VSH {
    public abstract void IT(int value);
    public abstract void IE(int value);
    public abstract void Ik(byte[] data);
    public abstract byte[] sj();
  }

  /// <summary>Bytes written to memory.</summary>
  internal sealed class VSK : VSt {
    private readonly System.IO.MemoryStream bytes = new System.IO.MemoryStream();

    public override void IT(int value) {
      bytes.WriteByte((byte)value);
    }

    public override void IE(int value) {
      bytes.WriteByte((byte)(value >> 8));
      bytes.WriteByte((byte)value);
    }

    public override void Ik(byte[] data) {
      bytes.Write(data, 0, data.Length);
    }

    public override byte[] sj() {
      return bytes.ToArray();
    }
  }
}
