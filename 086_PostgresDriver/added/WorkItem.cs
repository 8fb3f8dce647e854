namespace PostgresDriver {
  /// <summary>
  /// A unit of protocol work as TraceLog sees it: its kind picks the stage that runs it.
  /// </summary>
  internal interface IWorkItem {
    StatementKind ht();

    void ResetState();

    WorkItem GetParentCommand();

    string GetScopeName();
  }

  /// <summary>
  /// Base of the work items (ExecutionBase); the same thing as IWorkItem under its other name.
  /// </summary>
  internal abstract class WorkItem : IWorkItem {
    public StatementKind ht() {
      return ((ExecutionBase)this).GetMode();
    }

    void IWorkItem.ResetState() {
      ((ExecutionBase)this).ResetState();
    }

    WorkItem IWorkItem.GetParentCommand() {
      return ((ExecutionBase)this).GetParentCommand();
    }

    string IWorkItem.GetScopeName() {
      return ((ExecutionBase)this).GetScopeName();
    }
  }

  /// <summary>
  /// A stage that runs a work item through its protocol phases (ChainStage).
  /// </summary>
  internal interface Statement {
    void RunAuto(bool rethrowErrors);

    void RunPlain();

    void CancelParent();

    bool HasPending();

    string GetMessages();

    WorkItem AsCommand();
  }

  /// <summary>
  /// The short names the connection and the result sets call on a stage.
  /// </summary>
  internal static class StatementNames {
    /// <summary>True while the stage holds a phase to resume (it keeps the channel).</summary>
    public static bool hp(this Statement a) {
      return a.HasPending();
    }

    /// <summary>The work item the stage runs.</summary>
    public static ExecutionBase hf(this Statement a) {
      return (ExecutionBase)a.AsCommand();
    }

    /// <summary>Runs (or resumes) the stage, claiming the work item first.</summary>
    public static void DN(this Statement a, bool rethrowErrors) {
      a.RunAuto(rethrowErrors);
    }

    /// <summary>Cancels the statement the stage runs for.</summary>
    public static void Dz(this Statement a) {
      a.CancelParent();
    }

    /// <summary>The work item was built for a forward-only read.</summary>
    public static bool hW(this ExecutionBase a) {
      return a.IsExplicit();
    }
  }

  /// <summary>
  /// A work item wrapped in its stage, ready to run (TraceLog).
  /// </summary>
  internal abstract class ActiveStatement {
    /// <summary>
    /// Runs the stage and throws the errors it reports.
    /// </summary>
    public void DN() {
      ((TraceLog)this).ThrowIfError();
    }

    public void ThrowIfError() {
      ((TraceLog)this).ThrowIfError();
    }

    /// <summary>
    /// The stage.
    /// </summary>
    public Statement DJ() {
      return ((TraceLog)this).GetHandler();
    }
  }
}
