using System;
using System.Text;

namespace sr240k {
  /// <summary>
  /// A column definition as the server sends it: u the database, w and D the table (as named
  /// in the query and originally), p and C the column (likewise), l the collation number, diz
  /// the length, i the MySQL type, dja the decimals, and the flags (e NOT NULL, R primary key,
  /// t BLOB, P UNSIGNED, v BINARY, d AUTO_INCREMENT); x the character set the session gave it.
  /// </summary>
  internal sealed class ColumnDefinition {
    internal string u;
    internal string w;
    internal string D;
    internal string p;
    internal string C;
    internal int l;
    internal int diz;
    internal int i;
    internal int flags;
    internal int dja;
    private ServerCharacterSet charset;

    public bool e() { return (flags & 1) != 0; }
    public bool R() { return (flags & 2) != 0; }
    public bool t() { return (flags & 16) != 0; }
    public bool P() { return (flags & 32) != 0; }
    public bool v() { return (flags & 128) != 0; }
    public bool d() { return (flags & 512) != 0; }
    /// <summary>The MySQL type number (MySQLProviderType).</summary>
    public int J() { return i; }
    public ServerCharacterSet x() { return charset; }
    public void x(ServerCharacterSet value) { charset = value; }
  }

  /// <summary>Where one value of a row lies: k its offset, n its length (-1 NULL), m the MySQL type, s the encoding.</summary>
  internal sealed class RowValuePosition {
    internal int k;
    internal int n;
    internal int m;
    internal Encoding s;
  }

  /// <summary>
  /// The current row: l the packet, g where each value lies. w marks the headers stale (new
  /// columns); O tells whether they must be set up; C makes them for a column count.
  /// </summary>
  internal sealed class VPZ {
    internal byte[] l;
    internal RowValuePosition[] g;
    private bool stale = true;

    public void w() {
      stale = true;
    }

    public bool O() {
      return stale || g == null;
    }

    public void C(int count) {
      g = new RowValuePosition[count];
      for (int k = 0; k < count; k++) g[k] = new RowValuePosition();
      stale = false;
    }
  }

  /// <summary>An EOF packet: n the server status, S whether a status flag is set (8: more results).</summary>
  internal sealed class VPt {
    internal int warnings;
    internal int status;

    public int n() { return status; }
    public bool S(int flag) { return (status & flag) != 0; }
  }

  /// <summary>A row packet that does not hold what its columns say.</summary>
  internal sealed class VPI : Exception {
    public VPI(string message) : base(message) {
    }
  }

  internal static partial class ClientPackets {
    /// <summary>
    /// The kind of a packet by its first byte (0 OK, 254 EOF, 255 error, -1 none); a 254 whose
    /// payload (payloadLength, 0 when not checked) is 9 bytes or more starts a row, given as 1.
    /// </summary>
    public static int J(byte[] packet, int payloadLength) {
      if (packet == null || packet.Length < 5) return -1;
      int kind = packet[4];
      if (kind == 254 && payloadLength >= 9) return 1;
      return kind;
    }

    /// <summary>As J, with the packet's whole length (-1: the array's length).</summary>
    public static int G(byte[] packet, int length) {
      if (packet == null) return -1;
      if (length < 0) length = packet.Length;
      return J(packet, length - 4);
    }

    /// <summary>Reads an EOF packet's warning count and status.</summary>
    public static void x(byte[] packet, int length, VPt eof) {
      if (packet == null || packet.Length < 9) return;
      eof.warnings = ByteInput.S(packet, 5);
      eof.status = ByteInput.S(packet, 7);
    }
  }

  internal static partial class ServerPackets {
    /// <summary>The payload length a packet's header gives.</summary>
    public static int R(byte[] packet) {
      return packet[0] | packet[1] << 8 | packet[2] << 16;
    }

    private static string Text(ByteInput packet, Encoding encoding) {
      long n = LengthEncoded(packet);
      if (n < 0) return null;
      return encoding.GetString(packet.IX((int)n));
    }

    /// <summary>Reads a column definition packet (header included).</summary>
    public static ColumnDefinition e(ByteInput packet, Encoding encoding, bool fieldList) {
      ColumnDefinition column = new ColumnDefinition();
      packet.Is(4);
      Text(packet, encoding);
      column.u = Text(packet, encoding);
      column.w = Text(packet, encoding);
      column.D = Text(packet, encoding);
      column.p = Text(packet, encoding);
      column.C = Text(packet, encoding);
      LengthEncoded(packet);
      byte[] fixedPart = packet.IX(10);
      column.l = ByteInput.S(fixedPart, 0);
      column.diz = ByteInput.x(fixedPart, 2);
      column.i = fixedPart[6];
      column.flags = ByteInput.S(fixedPart, 7);
      column.dja = fixedPart[9];
      return column;
    }

    /// <summary>Finds each value of a text row: a length-encoded length, 251 for NULL.</summary>
    public static void Y(VPZ row, byte[] packet, int count) {
      int p = 4;
      for (int c = 0; c < count; c++) {
        if (p >= packet.Length) throw new VPI("The row has fewer values than columns.");
        RowValuePosition header = row.g[c];
        int first = packet[p++];
        if (first == 251) {
          header.k = p;
          header.n = -1;
          continue;
        }
        long n = first;
        if (first >= 252) {
          int size = first == 252 ? 2 : first == 253 ? 3 : 8;
          n = 0;
          for (int k = size - 1; k >= 0; k--) n = n << 8 | packet[p + k];
          p += size;
        }
        header.k = p;
        header.n = (int)n;
        p += (int)n;
        if (p > packet.Length) throw new VPI("A value runs past the end of the row.");
      }
    }

    /// <summary>
    /// Finds each value of a binary row: the NULL bitmap first, then each value by its MySQL
    /// type (fixed sizes for numbers, a length byte for dates and times, a length-encoded
    /// length for the rest).
    /// </summary>
    public static void w(VPZ row, byte[] packet, int count, EvdeFen.Sql.ColumnInfo[] metadata) {
      int bitmap = 5;
      int p = bitmap + (count + 7 + 2) / 8;
      for (int c = 0; c < count; c++) {
        RowValuePosition header = row.g[c];
        int bit = c + 2;
        if ((packet[bitmap + bit / 8] & (1 << (bit % 8))) != 0) {
          header.k = p;
          header.n = -1;
          continue;
        }
        int size;
        switch (header.m) {
          case 1: size = 1; break;
          case 2: case 13: size = 2; break;
          case 3: case 9: case 4: size = 4; break;
          case 5: case 8: size = 8; break;
          case 7: case 10: case 11: case 12:
            size = packet[p++];
            break;
          default: {
            int first = packet[p++];
            if (first < 251) size = first;
            else {
              int width = first == 252 ? 2 : first == 253 ? 3 : 8;
              long n = 0;
              for (int k = width - 1; k >= 0; k--) n = n << 8 | packet[p + k];
              p += width;
              size = (int)n;
            }
            break;
          }
        }
        header.k = p;
        header.n = size;
        p += size;
        if (p > packet.Length) throw new VPI("A value runs past the end of the row.");
      }
    }
  }
}
