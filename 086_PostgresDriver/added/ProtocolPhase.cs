namespace PostgresDriver {
  /// <summary>
  /// One step of a protocol exchange for a work item: it sends its first message and the ones that
  /// follow it (ResolveNext), then reads the server's messages, handing each to HandleMessage
  /// (a reply to send, Packet.Empty when the message was expected, null otherwise) and TrySend
  /// (which takes in its content), until ReadyForQuery ends the exchange. A phase that has output
  /// pending (CheckApplicable) pauses; the stage resumes it later through Start.
  /// </summary>
  internal abstract class ProtocolPhase<TTask> where TTask : ExecutionBase {
    private Packet output;
    private TTask task;
    private Packet lastSent;

    protected internal virtual void OnSetup22222(TTask a) {
    }

    protected internal abstract Packet CreateInitialMessage22222(TTask a);

    protected internal abstract Packet HandleMessage22222(TTask a, Packet u, IServerMessage x);

    /// <summary>
    /// Takes in the content of a server message; true while the exchange goes on normally.
    /// </summary>
    protected internal virtual bool TrySend22222(TTask a, IServerMessage x) {
      return true;
    }

    protected internal virtual bool CheckApplicable22222(TTask a) {
      return false;
    }

    protected internal virtual Packet BuildOutput22222(TTask a, bool w) {
      return null;
    }

    /// <summary>
    /// The message sent right after b, or null when the phase now waits for the server. A
    /// message of the extended protocol is followed by nothing here; the phases add their own.
    /// </summary>
    protected internal virtual Packet ResolveNext(TTask a, Packet b) {
      return null;
    }

    /// <summary>
    /// Makes the phase's pending output from BuildOutput; null output leaves none pending.
    /// </summary>
    protected internal void PrepareOutput(bool w) {
      output = BuildOutput22222(task, w);
    }

    protected internal bool HasOutput() {
      return output != null;
    }

    protected internal Packet TakeOutput() {
      Packet r = output;
      output = null;
      return r;
    }

    public bool IsApplicable() {
      return CheckApplicable22222(task);
    }

    /// <summary>
    /// The first message of the phase (or of its resumption).
    /// </summary>
    public Packet Start(TTask a, PacketStream stream) {
      task = a;
      OnSetup22222(a);
      return CreateInitialMessage22222(a);
    }

    /// <summary>
    /// Sends a and the messages that follow it, then reads the replies until the exchange ends
    /// or output is pending.
    /// </summary>
    public virtual void ProcessOutgoing(Packet a, PacketStream stream) {
      // A resumed phase (nothing new to send) goes on reading after what it sent before.
      Packet last = SendChain(a, stream, lastSent);
      lastSent = last;
      if (!ExpectsReply(last)) {
        return;
      }
      while (!CheckApplicable22222(task)) {
        IServerMessage m = ServerMessage.Read(stream, task);
        Packet reply = HandleMessage22222(task, last, m);
        bool goesOn = TrySend22222(task, m);
        if (m.Dh().r(PacketKind.R) && goesOn == false) {
          // The server's error ends the statement: it is reported as the work item's error.
          task.AddError(((CompletionResponse)m).g());
          if (EndsOnError()) {
            return;
          }
        }
        if (reply != null && reply != Packet.Empty) {
          last = SendChain(reply, stream, last);
          lastSent = last;
          continue;
        }
        if (m.Dh().r(PacketKind.G)) {
          return;
        }
      }
    }

    /// <summary>
    /// The server sends nothing after an error of this phase (it closes the session).
    /// </summary>
    protected internal virtual bool EndsOnError() {
      return false;
    }

    /// <summary>
    /// A phase that sent nothing, or only a message the server does not answer, reads nothing.
    /// </summary>
    protected internal virtual bool ExpectsReply(Packet last) {
      return last != null && !last.Descriptor().r(MessageOption.l) && !last.Descriptor().r(MessageOption.o);
    }

    private Packet SendChain(Packet a, PacketStream stream, Packet last) {
      Packet p = a;
      while (p != null && p != Packet.Empty) {
        p.SetPayload(null, task);
        byte[] bytes = p.GetPayload();
        TraceLog.WriteLine(5, task.GetConnection(), "Send " + p.ToString());
        stream.Send(bytes, bytes.Length);
        last = p;
        p = ResolveNext(task, p);
      }
      return last;
    }

    public override string ToString() {
      return GetType().Name;
    }
  }
}
