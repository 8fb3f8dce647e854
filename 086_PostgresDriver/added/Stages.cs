namespace PostgresDriver {
  /// <summary>
  /// A work item of the NOTICE kind: no command makes one, so its stage has no phase.
  /// </summary>
  internal abstract class NoticeWorkItem : ExecutionBase {
    protected NoticeWorkItem(PostgresConnection connection) : base(StatementKind.NOTICE, false, true, connection, null) {
    }
  }

  internal sealed class NoticeStage : ChainStage<NoticeWorkItem> {
    public NoticeStage(NoticeWorkItem task) : base(task) {
    }

    protected internal override ProtocolPhase<NoticeWorkItem> CreateHandler(ProtocolPhase<NoticeWorkItem> stt) {
      return null;
    }
  }

  /// <summary>
  /// A work item of the EXECUTE kind: no command makes one, so its stage has no phase.
  /// </summary>
  internal abstract class ExecuteWorkItem : ExecutionBase {
    protected ExecuteWorkItem(PostgresConnection connection) : base(StatementKind.EXECUTE, false, true, connection, null) {
    }
  }

  internal sealed class ExecuteStage : ChainStage<ExecuteWorkItem> {
    public ExecuteStage(ExecuteWorkItem task) : base(task) {
    }

    protected internal override ProtocolPhase<ExecuteWorkItem> CreateHandler(ProtocolPhase<ExecuteWorkItem> stt) {
      return null;
    }
  }
}
