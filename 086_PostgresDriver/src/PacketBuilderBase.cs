/*
 * Encodes outgoing protocol packets. SetPayload first fixes the text encoding name from the
 * execution context and then has the subclass build the bytes; in Packet, WriteBody fills a list
 * of byte chunks, a big-endian length that counts itself is put in front, and a one-byte type code
 * goes ahead of that unless Descriptor().E(0) holds. Static helpers convert integers and GUIDs to
 * and from big-endian bytes, and EmptyPacket and SyncPacket are fixed packets built on this path.
 */
using System;
using System.Text;

namespace PostgresDriver
{
  internal abstract class PacketBuilderBase
  {
    /// <summary>
    /// One zero byte, appended after strings that need a terminator.
    /// </summary>
    protected internal static byte[] NullMarker = new byte[1];
    private byte[] payload;
    private string encodingName;

    public abstract PacketFlags Descriptor();
    
    protected internal abstract string ExtractText(ExecutionBase a);
    
    protected internal abstract byte[] EncodePayload(byte[] a, ExecutionBase b);
    
    private string ResolveEncodingName(ExecutionBase a)
    {
      string r = this.ExtractText(a);
      return r;
    }

    public byte[] GetPayload()
    {
      byte[] o = payload;
      return o;
    }

    public string GetText()
    {
      string t = this.encodingName;
      return t;
    }

    public void SetPayload(byte[] a, ExecutionBase b)
    {
      // The encoding name must be set before EncodePayload runs, because body writers call
      // EncodeText, which looks it up.
      this.encodingName = this.ResolveEncodingName(b);
      payload = EncodePayload(a, b);
    }

    internal static int ReadInt32(byte[] a, int b)
    {
      // Big-endian read of four bytes from offset b; bytes 00 00 01 02 give 258.
      int wY = ((a[b] & 0xff) << 24) | ((a[b + 1] & 0xff) << 16) |
        ((a[b + 2] & 0xff) << 8) | (a[b + 3] & 0xff);

      int tux = wY;
      return tux;
    }

    internal static long ReadInt32AsInt64(byte[] a, int b)
    {
      // Same big-endian read as ReadInt32 but widened per byte before shifting, so a first byte of
      // 0x80 or more gives a positive value up to 4294967295 instead of a negative int.
      long wY = (((long)(a[b] & 0xff)) << 24) | (((long)(a[b + 1] & 0xff)) << 16) |
        (((long)(a[b + 2] & 0xff)) << 8) | (((long)(a[b + 3] & 0xff)));
      
      long tux = wY;
      return tux;
    }

    protected internal static int AddBytes(ItemList<byte[]> a, byte[] b)
    {
      a.Add(b);
      int ij2 = b.Length;
      return ij2;
    }

    protected internal static int PrependBytes(ItemList<byte[]> a, byte[] b)
    {
      // Inserts at the front; BuildPacket uses this to put the length before chunks already
      // written.
      a.X(0, b);
      int ij2 = b.Length;
      return ij2;
    }


    protected internal static byte[] GuidToBytes(System.Guid a)
    {
      byte[] b = a.ToByteArray();
      byte[] rs;
      
      
      // Guid.ToByteArray stores the first three fields little-endian; reversing them gives
      // big-endian field order, while the last eight bytes stay as they are.
      rs = new byte[] {
        b[3], b[2], b[1], b[0],
        b[5], b[4], b[7], b[6],
        b[8], b[9], b[10], b[11],
        b[12], b[13], b[14], b[15] };
      
      return rs;
    }

    protected internal static byte[] Int64ToBytes(long a)
    {
      byte[] ho;
      

      // Most significant byte first; Int32ToBytes and Int16ToBytes follow the same order.
      ho = new byte[] {
        (byte)(a >> 56),
        (byte)(a >> 48),
        (byte)(a >> 40),
        (byte)(a >> 32),
        (byte)(a >> 24),
        (byte)(a >> 16),
        (byte)(a >> 8),
        (byte)a };
      
      return ho;
    }

    protected internal static byte[] Int32ToBytes(int a)
    {
      byte[] ho;
      
      ho = new byte[] {
        (byte)(a >> 24),
        (byte)(a >> 16),
        (byte)(a >> 8),
        (byte)a };
      
      return ho;
    }

    protected internal static byte[] Int16ToBytes(short a)
    {
      byte[] ho;

      ho = new byte[] {
        (byte)(a >> 8),
        (byte)a };
      
      return ho;
    }

    protected internal static short ReadInt16(byte[] a, int b)
    {
      // The cast back to short keeps the sign, so bytes FF FE read as -2.
      int k = ((a[b] & 0xff) << 8) | (a[b + 1] & 0xff);
      short j = (short)k;
      return j;
    }

    internal static long ReadInt64(byte[] a, int b)
    {
      long ij2 = (((long)(a[b] & 0xff)) << 56) | (((long)(a[b + 1] & 0xff)) << 48) |
        (((long)(a[b + 2] & 0xff)) << 40) | (((long)(a[b + 3] & 0xff)) << 32) |
        (((long)(a[b + 4] & 0xff)) << 24) | (((long)(a[b + 5] & 0xff)) << 16) |
        (((long)(a[b + 6] & 0xff)) << 8) | (((long)(a[b + 7] & 0xff)));
      
      long tux = ij2;
      return tux;
    }

    protected internal byte[] EncodeText(string a)
    {
      try
      {
        return Encoding.GetEncoding(this.encodingName).GetBytes(a);
      }
      catch (Exception wmjm)
      {
        throw wmjm;
      }
    }

    protected internal byte[] EncodeString(string a)
    {
      try
      {
        return Encoding.GetEncoding(this.encodingName).GetBytes(a);
      }
      catch (Exception wmjm)
      {
        throw wmjm;
      }
    }

    protected internal string DecodeText(byte[] a, int b, int f)
    {
      string s = Encoding.GetEncoding(this.encodingName).GetString(a, b, f);
      string rs = s;
      return rs;
    }

    /// <summary>
    /// Reverses the f bytes starting at b in place; f of 0 or 1 changes nothing.
    /// </summary>
    protected internal static void ReverseBytes(byte[] a, int b, int f)
    {
      int g = b;
      int h = b + f - 1;
      
      while (h > g)
      {
        byte ca = a[h];
        a[h] = a[g];
        a[g] = ca;
        h--;
        g++;
      }
    }

    public override string ToString()
    {
      string s = Descriptor().ToString();
      return s;
    }

  }

  internal abstract class Packet : PacketBuilderBase
  {
    public static Packet Empty = new EmptyPacket();
    
    protected internal abstract int WriteBody(ItemList<byte[]> a, ExecutionBase b);

    protected internal override byte[] EncodePayload(byte[] a, ExecutionBase b)
    {
      byte[] z = BuildPacket(b);
      return z;
    }

    private bool HasTypeByte()
    {
      bool b = !Descriptor().E(0);
      return b;
    }

    private byte[] BuildPacket(ExecutionBase a)
    {
      ItemList<byte[]> x = new ItemList<byte[]>();
      int d = WriteBody(x, a);
      
      // The length field counts its own four bytes but not the type byte: a 10-byte body gives a
      // length of 14 and a 15-byte packet.
      d += 4;

      PacketBuilderBase.PrependBytes(x, PacketBuilderBase.Int32ToBytes(d));


      int bw = 0;
      byte[] s, dat;

      if (HasTypeByte())
      {
        s = new byte[d + 1];
        s[0] = (byte)Descriptor().F();
        bw = 1;
      }
      else
      {
        s = new byte[d];
      }

      // Chunks are copied in list order, so the prepended length lands right after the optional
      // type byte.
      foreach (byte[] k in x)
      {
        Array.Copy(k, 0, s, bw, k.Length);
        bw += k.Length;

      }
      
      dat = s;
      return dat;
    }

    protected internal int AddText(ItemList<byte[]> a, string b)
    {
      int gi = AddStringField(a, b, true);
      return gi;
    }

    /// <summary>
    /// Adds the encoded text when StringChecks.JY is false and, when f is set, a trailing zero
    /// byte; returns the number of bytes added, so a value skipped by JY with f set adds 1.
    /// </summary>
    protected internal int AddStringField(ItemList<byte[]> a, string b, bool f)
    {
      int E = 0;
      byte[] d;
      int u;

      if (!StringChecks.JY(b))
      {
        d = b == null ? PacketBuilderBase.NullMarker : EncodeText(b);
        E += PacketBuilderBase.AddBytes(a, d);
      }

      if (f)
      {
        E += PacketBuilderBase.AddBytes(a, PacketBuilderBase.NullMarker);
      }

      u = E;
      return u;
    }

    protected internal override string ExtractText(ExecutionBase a)
    {
      string q = a.GetEncodingName();
      return q;
    }
  }

  internal sealed class EmptyPacket : Packet
  {
    
    protected internal EmptyPacket() { }
    
    public override PacketFlags Descriptor()
    {
      PacketFlags r = MessageOption.R;
      return r;
    }

    /// <summary>
    /// Yields no bytes, so WriteBody and the length framing are never used for this packet.
    /// </summary>
    protected internal override byte[] EncodePayload(byte[] a, ExecutionBase b)
    {
      byte[] bh = null;
      return bh;
    }

    protected internal override int WriteBody(ItemList<byte[]> a, ExecutionBase b)
    {
      int tx = 0;
      return tx;
    }
  }
  
  internal sealed class SyncPacket : Packet
  {
    public SyncPacket() { }
    
    public override PacketFlags Descriptor()
    {
      PacketFlags r = MessageOption.C;
      return r;
    }
    
    /// <summary>
    /// The body is one four-byte integer, so WriteBody returns 4.
    /// </summary>
    protected internal override int WriteBody(ItemList<byte[]> a, ExecutionBase b)
    {
      int wC = PacketBuilderBase.PrependBytes(a, PacketBuilderBase.Int32ToBytes(80877103));
      return wC;
    }
  }
}
