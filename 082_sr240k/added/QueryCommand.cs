namespace sr240k {
  /// <summary>
  /// Runs a statement's text on the session: O (and f) send it (COM_QUERY) and let the reader
  /// read what comes back; gN runs it for its effect, reading every reply and failing on an
  /// error; i prepares it on the server (COM_STMT_PREPARE) into the reader; n closes a prepared
  /// statement. Dk adds a named parameter (dhd), w() forgets them.
  /// </summary>
  internal partial class QueryCommand {
    protected SessionState session;
    protected string sql;
    protected ConnectionLog log;
    internal OtW<RoutineParameter> dhd = new OtW<RoutineParameter>();
    internal OtW<string> userVariables = new OtW<string>();

    public void S(SessionState session, string sql, ConnectionLog logger) {
      this.session = session;
      this.sql = sql;
      this.log = logger;
    }

    private MariaDBPacketReader Send(byte command, bool expectReply) {
      PacketWriter packet = new PacketWriter();
      packet.b(command);
      packet.C(session.ql().GetBytes((command == 3 ? Bound() : sql) ?? ""));
      if (log != null) log.H(3, "Statement", sql);
      return session.J().Y(packet.H(0), expectReply);
    }

    public virtual void O(MariaDBResultSet reader) {
      MariaDBPacketReader replies = Send(3, true);
      reader.gg(session, replies);
      reader.sX();
    }

    public void f(MariaDBResultSet reader, bool flag) {
      O(reader);
    }

    public void gN(MariaDBResultSet reader, bool flag) {
      if (reader != null) {
        O(reader);
        return;
      }
      MariaDBPacketReader replies = Send(3, true);
      while (true) {
        byte[] packet = replies.Y(true);
        int kind = ClientPackets.G(packet, -1);
        if (kind == 255) {
          VPc error = ServerPackets.O(new VSP(packet), session.R(), session.ql());
          if (error.t() == 1053) throw new ServerShutdownException("Statement", error.d());
          throw new YS("Statement", error.n());
        }
        if (kind == 0) {
          OkPacket ok = ServerPackets.f(new VSP(packet), session.R(), session.ql());
          if (!ok.t(8)) return;
          continue;
        }
        // A result set the caller does not want: its column definitions and rows are read up to
        // the closing EOF, whose status tells whether another result follows.
        int ends = 0;
        VPt eof = new VPt();
        while (ends < 2) {
          byte[] next = replies.Y(true);
          if (ClientPackets.G(next, -1) == 254) {
            ClientPackets.x(next, next.Length, eof);
            ends++;
          } else {
            replies.w(next);
          }
        }
        if (!eof.S(8)) return;
      }
    }

    public void i(MariaDBResultSet reader) {
      MariaDBPacketReader replies = Send(22, true);
      byte[] packet = replies.Y(true);
      if (ClientPackets.G(packet, -1) == 255) {
        VPc error = ServerPackets.O(new VSP(packet), session.R(), session.ql());
        throw new YS("Statement", error.n());
      }
      int statementId = ByteInput.x(packet, 5);
      int columns = ByteInput.S(packet, 9);
      int parameters = ByteInput.S(packet, 11);
      reader.gg(session, replies);
      reader.v(statementId);
      reader.e(parameters, columns);
    }

    public void n(int statementId) {
      PacketWriter packet = new PacketWriter();
      packet.b(25);
      packet.u(statementId);
      session.J().Y(packet.H(0), false);
    }

    /// <summary>
    /// The text with the parameters added (Dk) written in as literals: @name (or :name) by name,
    /// a bare ? by position; an output parameter stays a user variable (@name). Quoted text,
    /// quoted names and comments are left as they are.
    /// </summary>
    private string Bound() {
      if (sql == null || dhd.AI() == 0) return sql;
      System.Text.StringBuilder b = new System.Text.StringBuilder(sql.Length + 16);
      int position = 0;
      for (int i = 0; i < sql.Length; i++) {
        char ch = sql[i];
        if (ch == '\'' || ch == '"' || ch == '`') {
          int end = i + 1;
          while (end < sql.Length && sql[end] != ch) end += sql[end] == '\\' && ch != '`' ? 2 : 1;
          end = System.Math.Min(end, sql.Length - 1);
          b.Append(sql, i, end - i + 1);
          i = end;
        } else if (ch == '-' && i + 1 < sql.Length && sql[i + 1] == '-' || ch == '#') {
          int end = sql.IndexOf('\n', i);
          if (end < 0) end = sql.Length - 1;
          b.Append(sql, i, end - i + 1);
          i = end;
        } else if (ch == '?') {
          b.Append(position < dhd.AI() ? Text(dhd.EF(position)) : "?");
          position++;
        } else if ((ch == '@' || ch == ':') && i + 1 < sql.Length && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_') && (i == 0 || sql[i - 1] != '@')) {
          int end = i + 1;
          while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_' || sql[end] == '$')) end++;
          string name = sql.Substring(i + 1, end - i - 1);
          RoutineParameter parameter = null;
          for (int k = 0; k < dhd.AI() && parameter == null; k++) {
            string own = dhd.EF(k).J();
            if (own != null && Wr.Ol(own.TrimStart('@', ':', '?'), name)) parameter = dhd.EF(k);
          }
          b.Append(parameter == null ? sql.Substring(i, end - i) : Text(parameter));
          i = end - 1;
        } else {
          b.Append(ch);
        }
      }
      return b.ToString();
    }

    private static string Text(RoutineParameter parameter) {
      if (parameter.e() == System.Data.ParameterDirection.Output) return "@" + parameter.J().TrimStart('@', ':', '?');
      return StoredProcedureCommand.Literal(parameter.G(), parameter.Type);
    }

    public void Dk(int kind, int type, string name, string value) {
      dhd.Add(new RoutineParameter(kind, type, name, value));
    }

    /// <summary>Names a session user variable (@name) the statement passes by name.</summary>
    public void w(string name) {
      userVariables.Add(name);
    }

    public void w() {
      dhd.Clear();
      userVariables.Clear();
    }
  }
}
