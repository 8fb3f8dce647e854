namespace PostgresDriver {
  /// <summary>
  /// A work item of the NOTICE kind: no command makes one, so its stage has no phase.
  /// </summary>
  internal abstract class cIF : ExecutionBase {
    protected cIF(PostgresConnection connection) : base(StatementKind.NOTICE, false, true, connection, null) {
    }
  }

  internal sealed class cIW : ChainStage<cIF> {
    public cIW(cIF task) : base(task) {
    }

    protected internal override ProtocolPhase<cIF> CreateHandler(ProtocolPhase<cIF> stt) {
      return null;
    }
  }

  /// <summary>
  /// A work item of the EXECUTE kind: no command makes one, so its stage has no phase.
  /// </summary>
  internal abstract class clm : ExecutionBase {
    protected clm(PostgresConnection connection) : base(StatementKind.EXECUTE, false, true, connection, null) {
    }
  }

  internal sealed class cIO : ChainStage<clm> {
    public cIO(clm task) : base(task) {
    }

    protected internal override ProtocolPhase<clm> CreateHandler(ProtocolPhase<clm> stt) {
      return null;
    }
  }
}
