using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace PostgresDriver {
  /// <summary>
  /// A message from the server, by its kind.
  /// </summary>
  internal interface IServerMessage {
    PacketKind Dh();
  }

  /// <summary>
  /// A backend message of the v3 protocol: type byte, four-byte length, body. Read turns a
  /// received packet into the class of its kind.
  /// </summary>
  internal class ServerMessage : IServerMessage {
    private readonly PacketKind kind;
    protected readonly byte[] data;
    protected readonly int start;
    protected readonly int end;
    protected readonly Encoding encoding;
    private int position;

    protected ServerMessage(PacketKind kind, byte[] data, int start, int end, Encoding encoding) {
      this.kind = kind;
      this.data = data;
      this.start = start;
      this.end = end;
      this.encoding = encoding;
      position = start;
    }

    public PacketKind Dh() {
      return kind;
    }

    public static IServerMessage Read(PacketStream stream, ExecutionBase task) {
      PacketBuffer p = stream.ReadPacket();
      byte[] b = p.E();
      int length = p.c();
      Encoding enc = task.GetEncoding();
      IServerMessage m;
      if (p.IsHeaderless()) {
        m = new SslAnswer(b[0]);
      } else {
        PacketKind k = PacketKind.ForCode((char)b[0]);
        int s = 5;
        if (k == PacketKind.E) {
          m = new ErrorResponse(b, s, length, enc);
        } else if (k == PacketKind.R) {
          m = new CompletionResponse(k, b, s, length, enc);
        } else if (k == PacketKind.d) {
          m = new NoticeResponse(b, s, length, enc);
        } else if (k == PacketKind.G) {
          m = new NotificationResponse(b, s, length, enc);
        } else if (k == PacketKind.P) {
          // A row is decoded later (d); its buffer goes back to the pool only then.
          return new RowDataResponse(b, s, length, enc, p);
        } else if (k == PacketKind.Q) {
          m = new DescriptionResponse(b, s, length, enc, task.GetConnection());
        } else if (k == PacketKind.y) {
          m = new ParameterResponse(b, s, length, enc);
        } else if (k == PacketKind.Auth) {
          m = new AuthenticationRequest(b, s, length, enc);
        } else if (k == PacketKind.s) {
          m = new ParameterStatus(b, s, length, enc);
        } else if (k == PacketKind.Key) {
          m = new BackendKeyData(b, s, length, enc);
        } else {
          m = new ServerMessage(k, b, s, length, enc);
        }
      }
      p.P();
      return m;
    }

    protected int ReadInt32() {
      int v = PacketBuilderBase.ReadInt32(data, position);
      position += 4;
      return v;
    }

    protected short ReadInt16() {
      short v = PacketBuilderBase.ReadInt16(data, position);
      position += 2;
      return v;
    }

    protected byte ReadByte() {
      return data[position++];
    }

    protected string ReadCString() {
      int i = position;
      while (i < end && data[i] != 0) {
        i++;
      }
      string s = encoding.GetString(data, position, i - position);
      position = i + 1;
      return s;
    }

    protected byte[] ReadBytes(int n) {
      byte[] r = new byte[n];
      Array.Copy(data, position, r, 0, n);
      position += n;
      return r;
    }

    protected byte[] ReadRest() {
      return ReadBytes(end - position);
    }

    protected bool AtEnd() {
      return position >= end;
    }

    public override string ToString() {
      return kind.ToString();
    }
  }

  /// <summary>
  /// The one-byte answer to an SSL request: 'S' (go on with TLS) or 'N'.
  /// </summary>
  internal sealed class SslAnswer : IServerMessage {
    private readonly byte answer;

    public SslAnswer(byte answer) {
      this.answer = answer;
    }

    public PacketKind Dh() {
      return PacketKind.Other;
    }

    public bool Accepted() {
      return answer == (byte)'S';
    }
  }

  /// <summary>
  /// CommandComplete: the command tag, e.g. "INSERT 0 1".
  /// </summary>
  internal sealed class ErrorResponse : ServerMessage {
    private readonly string tag;

    public ErrorResponse(byte[] b, int s, int e, Encoding enc) : base(PacketKind.E, b, s, e, enc) {
      tag = ReadCString();
    }

    public string c() {
      return tag;
    }
  }

  /// <summary>
  /// ErrorResponse (and, under its own kind, NoticeResponse): the fields by their code letter.
  /// </summary>
  internal class CompletionResponse : ServerMessage {
    private readonly Dictionary<char, string> fields = new Dictionary<char, string>();

    public CompletionResponse(PacketKind k, byte[] b, int s, int e, Encoding enc) : base(k, b, s, e, enc) {
      while (!AtEnd()) {
        byte code = ReadByte();
        if (code == 0) {
          break;
        }
        fields[(char)code] = ReadCString();
      }
    }

    public string Field(char code) {
      string v;
      return fields.TryGetValue(code, out v) ? v : null;
    }

    /// <summary>
    /// The error as text: severity, SQLSTATE code and message.
    /// </summary>
    public string g() {
      string severity = Field('V') ?? Field('S');
      string r = severity + ": " + Field('M') + " (" + Field('C') + ")";
      string detail = Field('D');
      if (detail != null) {
        r += " " + detail;
      }
      return r;
    }

    /// <summary>
    /// The statement was canceled (SQLSTATE 57014, query_canceled).
    /// </summary>
    public bool K() {
      return Field('C') == "57014";
    }
  }

  /// <summary>
  /// NoticeResponse: [SQLSTATE code, message].
  /// </summary>
  internal sealed class NoticeResponse : CompletionResponse {
    public NoticeResponse(byte[] b, int s, int e, Encoding enc) : base(PacketKind.d, b, s, e, enc) {
    }

    public string[] E() {
      return new string[] { Field('C'), Field('M') };
    }
  }

  /// <summary>
  /// ReadyForQuery: the transaction status.
  /// </summary>
  internal sealed class NotificationResponse : ServerMessage {
    private readonly byte status;

    public NotificationResponse(byte[] b, int s, int e, Encoding enc) : base(PacketKind.G, b, s, e, enc) {
      status = ReadByte();
    }

    public IsolationLevel n() {
      return (IsolationLevel)status;
    }
  }

  /// <summary>
  /// DataRow: the column values; text columns decoded with the session encoding, binary ones
  /// (non-zero mask entry) kept as bytes, NULL as null.
  /// </summary>
  internal sealed class RowDataResponse : ServerMessage {
    private PacketBuffer buffer;

    public RowDataResponse(byte[] b, int s, int e, Encoding enc, PacketBuffer buffer) : base(PacketKind.P, b, s, e, enc) {
      this.buffer = buffer;
    }

    public object[] d(Encoding enc, ColumnInfo[] columns, short[] mask) {
      int n = ReadInt16();
      object[] row = new object[n];
      for (int i = 0; i < n; i++) {
        int len = ReadInt32();
        if (len < 0) {
          row[i] = null;
        } else if (mask != null && i < mask.Length && mask[i] != 0) {
          row[i] = ReadBytes(len);
        } else {
          row[i] = enc.GetString(ReadBytes(len));
        }
      }
      if (buffer != null) {
        buffer.P();
        buffer = null;
      }
      return row;
    }
  }

  /// <summary>
  /// RowDescription: the result columns, typed by their type OID, and their format codes.
  /// </summary>
  internal sealed class DescriptionResponse : ServerMessage {
    private readonly MetaInfo[] columns;
    private readonly short[] formats;

    public DescriptionResponse(byte[] b, int s, int e, Encoding enc, PostgresConnection connection) : base(PacketKind.Q, b, s, e, enc) {
      int n = ReadInt16();
      columns = new MetaInfo[n];
      formats = new short[n];
      for (int i = 0; i < n; i++) {
        string name = ReadCString();
        int tableOid = ReadInt32();
        ReadInt16();
        int typeOid = ReadInt32();
        int size = ReadInt16();
        int modifier = ReadInt32();
        formats[i] = ReadInt16();
        string typeName = connection.GetTypeName(((uint)typeOid).ToString(), false);
        int dataType = ColumnQuery.n(typeName, 16);
        int precision = 0;
        int scale = 0;
        if (dataType == 7 && modifier >= 4) {
          precision = ((modifier - 4) >> 16) & 0xffff;
          scale = (modifier - 4) & 0xffff;
        }
        int columnSize = size > 0 ? size : (modifier > 4 ? modifier - 4 : 0);
        List<string> extra = new List<string> { "native type", typeName, "table oid", tableOid.ToString() };
        columns[i] = new MetaInfo(i, "", "", "", "", name, name, dataType, 0, columnSize, precision, scale, false, false, false, true, false, false, false, "", "", extra);
      }
    }

    public MetaInfo[] o() {
      return columns;
    }

    public short[] S() {
      return formats;
    }
  }

  /// <summary>
  /// ParameterDescription: the type OIDs of the statement's parameters.
  /// </summary>
  internal sealed class ParameterResponse : ServerMessage {
    private readonly long[] oids;

    public ParameterResponse(byte[] b, int s, int e, Encoding enc) : base(PacketKind.y, b, s, e, enc) {
      int n = ReadInt16();
      oids = new long[n];
      for (int i = 0; i < n; i++) {
        oids[i] = (uint)ReadInt32();
      }
    }

    public long[] H() {
      return oids;
    }
  }

  /// <summary>
  /// Authentication request: the method code and its data (salt, SASL mechanisms or data).
  /// </summary>
  internal sealed class AuthenticationRequest : ServerMessage {
    public readonly int Method;
    public readonly byte[] Payload;

    public AuthenticationRequest(byte[] b, int s, int e, Encoding enc) : base(PacketKind.Auth, b, s, e, enc) {
      Method = ReadInt32();
      Payload = ReadRest();
    }
  }

  /// <summary>
  /// ParameterStatus: a run-time setting of the server.
  /// </summary>
  internal sealed class ParameterStatus : ServerMessage {
    public readonly string Name;
    public readonly string Value;

    public ParameterStatus(byte[] b, int s, int e, Encoding enc) : base(PacketKind.s, b, s, e, enc) {
      Name = ReadCString();
      Value = ReadCString();
    }
  }

  /// <summary>
  /// BackendKeyData: process id and secret key for cancel requests.
  /// </summary>
  internal sealed class BackendKeyData : ServerMessage {
    public readonly int ProcessId;
    public readonly int SecretKey;

    public BackendKeyData(byte[] b, int s, int e, Encoding enc) : base(PacketKind.Key, b, s, e, enc) {
      ProcessId = ReadInt32();
      SecretKey = ReadInt32();
    }
  }
}
