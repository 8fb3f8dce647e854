namespace PostgresDriver {
  /// <summary>
  /// The type of a frontend (client to server) message of the PostgreSQL v3 protocol: its type
  /// byte, or none for the startup-style packets (startup, SSL request, cancel request).
  /// </summary>
  internal sealed class PacketFlags {
    private readonly char code;
    private readonly string name;

    internal PacketFlags(char code, string name) {
      this.code = code;
      this.name = name;
    }

    /// <summary>
    /// True when the type byte equals a (E(0): the message has no type byte).
    /// </summary>
    public bool E(int a) {
      return code == a;
    }

    /// <summary>
    /// The type byte.
    /// </summary>
    public char F() {
      return code;
    }

    /// <summary>
    /// Same message type.
    /// </summary>
    public bool r(PacketFlags a) {
      return ReferenceEquals(this, a);
    }

    public override string ToString() {
      return name;
    }
  }

  /// <summary>
  /// The frontend message types, under the names the message classes use.
  /// </summary>
  internal static class MessageOption {
    /// <summary>No message (the acknowledgement packet).</summary>
    public static readonly PacketFlags R = new PacketFlags('\0', "None");
    /// <summary>SSLRequest (no type byte).</summary>
    public static readonly PacketFlags C = new PacketFlags('\0', "SSLRequest");
    /// <summary>StartupMessage (no type byte).</summary>
    public static readonly PacketFlags n = new PacketFlags('\0', "StartupMessage");
    /// <summary>CancelRequest (no type byte).</summary>
    public static readonly PacketFlags o = new PacketFlags('\0', "CancelRequest");
    /// <summary>Query.</summary>
    public static readonly PacketFlags j = new PacketFlags('Q', "Query");
    /// <summary>Parse.</summary>
    public static readonly PacketFlags D = new PacketFlags('P', "Parse");
    /// <summary>Bind.</summary>
    public static readonly PacketFlags P = new PacketFlags('B', "Bind");
    /// <summary>Describe (portal or statement).</summary>
    public static readonly PacketFlags h = new PacketFlags('D', "Describe");
    /// <summary>Close (portal or statement).</summary>
    public static readonly PacketFlags w = new PacketFlags('C', "Close");
    /// <summary>Execute.</summary>
    public static readonly PacketFlags I = new PacketFlags('E', "Execute");
    /// <summary>Sync.</summary>
    public static readonly PacketFlags Q = new PacketFlags('S', "Sync");
    /// <summary>Flush.</summary>
    public static readonly PacketFlags F = new PacketFlags('H', "Flush");
    /// <summary>CopyData.</summary>
    public static readonly PacketFlags a = new PacketFlags('d', "CopyData");
    /// <summary>CopyDone.</summary>
    public static readonly PacketFlags E = new PacketFlags('c', "CopyDone");
    /// <summary>PasswordMessage / SASLInitialResponse / SASLResponse / GSSResponse.</summary>
    public static readonly PacketFlags K = new PacketFlags('p', "PasswordMessage");
    /// <summary>Access token sent as a password message.</summary>
    public static readonly PacketFlags T = new PacketFlags('p', "TokenMessage");
    /// <summary>Terminate.</summary>
    public static readonly PacketFlags l = new PacketFlags('X', "Terminate");
  }

  /// <summary>
  /// The type of a backend (server to client) message, by its type byte.
  /// </summary>
  internal sealed class PacketKind {
    private readonly char code;
    private readonly string name;

    private PacketKind(char code, string name) {
      this.code = code;
      this.name = name;
    }

    public char Code() {
      return code;
    }

    /// <summary>
    /// Same message type.
    /// </summary>
    public bool r(PacketKind a) {
      return ReferenceEquals(this, a);
    }

    public override string ToString() {
      return name;
    }

    /// <summary>CommandComplete.</summary>
    public static readonly PacketKind E = new PacketKind('C', "CommandComplete");
    /// <summary>ErrorResponse.</summary>
    public static readonly PacketKind R = new PacketKind('E', "ErrorResponse");
    /// <summary>ReadyForQuery.</summary>
    public static readonly PacketKind G = new PacketKind('Z', "ReadyForQuery");
    /// <summary>DataRow.</summary>
    public static readonly PacketKind P = new PacketKind('D', "DataRow");
    /// <summary>RowDescription.</summary>
    public static readonly PacketKind Q = new PacketKind('T', "RowDescription");
    /// <summary>ParameterDescription.</summary>
    public static readonly PacketKind y = new PacketKind('t', "ParameterDescription");
    /// <summary>NoticeResponse.</summary>
    public static readonly PacketKind d = new PacketKind('N', "NoticeResponse");
    /// <summary>NoData.</summary>
    public static readonly PacketKind T = new PacketKind('n', "NoData");
    /// <summary>EmptyQueryResponse.</summary>
    public static readonly PacketKind W = new PacketKind('I', "EmptyQueryResponse");
    /// <summary>ParameterStatus.</summary>
    public static readonly PacketKind s = new PacketKind('S', "ParameterStatus");
    /// <summary>PortalSuspended.</summary>
    public static readonly PacketKind A = new PacketKind('s', "PortalSuspended");
    /// <summary>ParseComplete.</summary>
    public static readonly PacketKind L = new PacketKind('1', "ParseComplete");
    /// <summary>BindComplete.</summary>
    public static readonly PacketKind F = new PacketKind('2', "BindComplete");
    /// <summary>CloseComplete.</summary>
    public static readonly PacketKind N = new PacketKind('3', "CloseComplete");
    /// <summary>CopyInResponse.</summary>
    public static readonly PacketKind B = new PacketKind('G', "CopyInResponse");
    /// <summary>Authentication request.</summary>
    public static readonly PacketKind Auth = new PacketKind('R', "Authentication");
    /// <summary>BackendKeyData.</summary>
    public static readonly PacketKind Key = new PacketKind('K', "BackendKeyData");
    /// <summary>NotificationResponse (LISTEN/NOTIFY).</summary>
    public static readonly PacketKind Notify = new PacketKind('A', "NotificationResponse");
    /// <summary>Any other type byte.</summary>
    public static readonly PacketKind Other = new PacketKind('?', "Other");

    private static readonly PacketKind[] All = { E, R, G, P, Q, y, d, T, W, s, A, L, F, N, B, Auth, Key, Notify };

    public static PacketKind ForCode(char c) {
      foreach (PacketKind k in All) {
        if (k.code == c) {
          return k;
        }
      }
      return Other;
    }
  }
}
