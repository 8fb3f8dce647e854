using System.Text;

namespace sr240k {
  /// <summary>
  /// An OK packet: S the rows changed, f the last insert id, t whether a server status flag is
  /// set (8: more results follow), the warning count and the info text.
  /// </summary>
  internal sealed class OkPacket {
    internal long affectedRows;
    internal long insertId;
    internal int status;
    internal int warnings;
    internal string info;

    public int S() { return (int)affectedRows; }
    public int f() { return (int)insertId; }
    public bool t(int flag) { return (status & flag) != 0; }
  }

  internal static partial class ServerPackets {
    /// <summary>Reads a length-encoded integer (-1 for the NULL marker 251).</summary>
    internal static long LengthEncoded(ByteInput packet) {
      int first = packet.Ik();
      if (first < 251) return first;
      if (first == 251) return -1;
      int size = first == 252 ? 2 : first == 253 ? 3 : 8;
      byte[] b = packet.IX(size);
      long value = 0;
      for (int k = size - 1; k >= 0; k--) value = value << 8 | b[k];
      return value;
    }

    /// <summary>Frames a payload as one packet with the given sequence number.</summary>
    public static byte[] Q(byte[] payload, int sequence) {
      byte[] packet = new byte[payload.Length + 4];
      packet[0] = (byte)payload.Length;
      packet[1] = (byte)(payload.Length >> 8);
      packet[2] = (byte)(payload.Length >> 16);
      packet[3] = (byte)sequence;
      System.Array.Copy(payload, 0, packet, 4, payload.Length);
      return packet;
    }

    /// <summary>Reads an OK packet (header included).</summary>
    public static OkPacket f(VSP packet, int serverCapabilities, Encoding encoding) {
      OkPacket ok = new OkPacket();
      packet.Is(5);
      ok.affectedRows = LengthEncoded(packet);
      ok.insertId = LengthEncoded(packet);
      if (packet.sD() >= 4) {
        byte[] b = packet.IX(4);
        ok.status = ByteInput.S(b, 0);
        ok.warnings = ByteInput.S(b, 2);
      }
      if (packet.sD() > 0) ok.info = encoding.GetString(packet.IX(packet.sD()));
      return ok;
    }
  }
}
