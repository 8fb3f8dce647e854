namespace PostgresDriver {
  /// <summary>
  /// Session start: sends the startup packet (or, for a cancel exchange, the cancel request),
  /// answers the server's authentication requests and keeps the run-time settings and the cancel
  /// key it reports, up to ReadyForQuery.
  /// </summary>
  internal sealed class HandshakePhase : ProtocolPhase<SaslExchange> {
    protected internal override Packet CreateInitialMessage22222(SaslExchange a) {
      if (a is PagedSaslExchange) {
        PagedSaslExchange c = (PagedSaslExchange)a;
        return new CancelRequestMessage(c.IsBusy(), c.GetPageIndex());
      }
      return new StartupMessage();
    }

    protected internal override Packet HandleMessage22222(SaslExchange a, Packet u, IServerMessage x) {
      if (!(x is AuthenticationRequest)) {
        return Packet.Empty;
      }
      AuthenticationRequest r = (AuthenticationRequest)x;
      switch (r.Method) {
        case 0:
          return Packet.Empty;
        case 3:
          return new BinaryPayloadMessage();
        case 5:
          return new PasswordMessage(r.Payload);
        case 7:
        case 8:
          return new ByteTransformMessage(r.Payload);
        case 10:
          return new ParameterNamesMessage(r.Payload);
        case 11:
          return new ByteArrayMessage(r.Payload);
        case 12:
          a.ApplyServerData(r.Payload);
          return Packet.Empty;
        default:
          throw new ProtocolException("Unsupported authentication request " + r.Method);
      }
    }

    protected internal override bool TrySend22222(SaslExchange a, IServerMessage x) {
      if (x is ParameterStatus) {
        ParameterStatus p = (ParameterStatus)x;
        a.GetMessageHistory().Add(new string[] { p.Name, p.Value });
      } else if (x is BackendKeyData) {
        BackendKeyData k = (BackendKeyData)x;
        a.SetStepNumber(k.ProcessId);
        a.SetLengthLimit(k.SecretKey);
      } else if (x.Dh().r(PacketKind.R)) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// An error at startup (e.g. a wrong password) is the server's last message.
    /// </summary>
    protected internal override bool EndsOnError() {
      return true;
    }

    public override string ToString() {
      return "Startup";
    }
  }

  /// <summary>
  /// Asks the server for TLS (SSLRequest) and, on its 'S' answer, starts TLS on the socket.
  /// </summary>
  internal sealed class SslHandshakePhase : ProtocolPhase<SaslExchange> {
    private SaslExchange task;

    protected internal override Packet CreateInitialMessage22222(SaslExchange a) {
      task = a;
      return new SyncPacket();
    }

    /// <summary>
    /// The stream is told before sending that the answer comes without a header.
    /// </summary>
    public override void ProcessOutgoing(Packet a, PacketStream stream) {
      stream.UseShortHeader();
      base.ProcessOutgoing(a, stream);
      ReadAnswer(task, stream);
    }

    protected internal override Packet HandleMessage22222(SaslExchange a, Packet u, IServerMessage x) {
      return Packet.Empty;
    }

    /// <summary>
    /// The answer is a single byte with no header.
    /// </summary>
    protected internal override bool ExpectsReply(Packet last) {
      return false;
    }

    private void ReadAnswer(SaslExchange a, PacketStream stream) {
      IServerMessage m = ServerMessage.Read(stream, a);
      if (!(m is SslAnswer) || !((SslAnswer)m).Accepted()) {
        throw new ProtocolException("The server does not accept SSL connections.");
      }
      a.GetConnection().GetNetClient().FlushLog();
    }

    public override string ToString() {
      return "SSL request";
    }
  }

  /// <summary>
  /// Ends the session with Terminate; the server answers nothing.
  /// </summary>
  internal sealed class TerminatePhase : ProtocolPhase<SimpleExecution> {
    protected internal override Packet CreateInitialMessage22222(SimpleExecution a) {
      return new TerminateMessage();
    }

    protected internal override Packet HandleMessage22222(SimpleExecution a, Packet u, IServerMessage x) {
      return Packet.Empty;
    }

    public override string ToString() {
      return "Terminate";
    }
  }
}
