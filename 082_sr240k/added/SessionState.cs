using System;
using System.Collections.Generic;
using System.Text;

namespace sr240k {
  /// <summary>
  /// The state of one session with the server: the client's (P) and server's (R) capability
  /// flags, the server version (e), the transport (x sets, J gets), the database in use, the
  /// character sets, the server's variables read at login (x(name, value), qq(name)), its time
  /// zone (qA sets, t gets) and the statement switches (G user variables, b batched rewrite).
  /// </summary>
  internal sealed class SessionState {
    private int clientFlags;
    private int serverFlags;
    private string serverVersion;
    private MariaDBTransport transport;
    private string database;
    private string systemCharset;
    private string charsetName;
    private Encoding encoding = ServerCharacterSets.dir;
    private TimeZoneInfo serverZone = TimeZoneInfo.Local;
    private bool allowUserVariables;
    private bool rewriteBatched;
    private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public int P() {
      return clientFlags;
    }

    public void P(int flags) {
      clientFlags = flags;
    }

    public int R() {
      return serverFlags;
    }

    public void R(int flags) {
      serverFlags = flags;
    }

    public string e() {
      return serverVersion;
    }

    public void e(string version) {
      serverVersion = version;
    }

    public MariaDBTransport J() {
      return transport;
    }

    public void x(MariaDBTransport value) {
      transport = value;
    }

    /// <summary>The database the session now uses (after USE).</summary>
    public void J(string name) {
      database = name;
    }

    public void G(bool value) {
      allowUserVariables = value;
    }

    public void b(bool value) {
      rewriteBatched = value;
    }

    /// <summary>Whether batched INSERTs are rewritten into multi-row statements.</summary>
    public bool v() {
      return rewriteBatched;
    }

    /// <summary>Whether user variables (@name) are allowed in statements.</summary>
    public bool d() {
      return allowUserVariables;
    }

    /// <summary>Keeps a server variable read at login.</summary>
    public void x(string name, string value) {
      variables[name] = value;
    }

    /// <summary>A server variable read at login, or null.</summary>
    public string qq(string name) {
      string value;
      return name != null && variables.TryGetValue(name, out value) ? value : null;
    }

    /// <summary>Forgets what the session knew, when it ends.</summary>
    public void qq() {
      variables.Clear();
      transport = null;
      database = null;
    }

    /// <summary>The server's character set for its own names (character_set_system).</summary>
    public void t(string charset) {
      systemCharset = charset;
    }

    public void qA(TimeZoneInfo zone) {
      serverZone = zone;
    }

    public TimeZoneInfo t() {
      return serverZone;
    }

    /// <summary>The name of the character set of a collation number (latin1 when unknown).</summary>
    public string d(int collation) {
      return ServerCharacterSets.NameOf(collation) ?? "latin1";
    }

    /// <summary>Sets the session's character set by its server name.</summary>
    public void ql(string name) {
      ServerCharacterSet charset = ServerCharacterSets.Find(name);
      charsetName = name;
      encoding = charset == null ? ServerCharacterSets.dir : charset.C();
    }

    /// <summary>The session's character set (utf8mb4 until one is set).</summary>
    public ServerCharacterSet G() {
      return ServerCharacterSets.Find(charsetName) ?? ServerCharacterSets.Find("utf8mb4");
    }

    /// <summary>The encoding of the session's texts.</summary>
    public Encoding ql() {
      return encoding;
    }

    /// <summary>The encoding the values of a prepared statement are sent in (the session's).</summary>
    public Encoding b() {
      return encoding;
    }

    /// <summary>The character set of a collation number, as the handshake sends it.</summary>
    public ServerCharacterSet v(int collation) {
      return ServerCharacterSets.Find(d(collation));
    }

    /// <summary>
    /// The character set of a column: its collation number, binary (63) staying binary; an
    /// unknown number reads in the session's character set.
    /// </summary>
    public ServerCharacterSet J(int collation, int type) {
      ServerCharacterSet charset = ServerCharacterSets.Find(ServerCharacterSets.NameOf(collation));
      return charset ?? ServerCharacterSets.Find(charsetName) ?? ServerCharacterSets.Find("utf8mb4");
    }

    /// <summary>The server zone a name gives: an id this machine knows, or the local zone.</summary>
    public static TimeZoneInfo e(string zone, MariaDBProtocolConnection connection) {
      if (!Wr.ri(zone)) {
        try {
          return TimeZoneInfo.FindSystemTimeZoneById(zone);
        } catch (TimeZoneNotFoundException) {
        } catch (InvalidTimeZoneException) {
        }
        TimeSpan offset;
        string z = zone.Trim();
        if ((z.StartsWith("+") || z.StartsWith("-")) && TimeSpan.TryParse(z.TrimStart('+'), out offset)) {
          return TimeZoneInfo.CreateCustomTimeZone(z, offset, z, z);
        }
      }
      return TimeZoneInfo.Local;
    }
  }
}
