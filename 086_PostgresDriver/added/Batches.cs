using System;
using EvdeFen.Sql;

namespace PostgresDriver {
  /// <summary>
  /// A batch of UPDATE (or DELETE) statements of one SQL text: each queued parameter set runs
  /// the statement once, through its prepared command when there is one; a failing run is
  /// recorded as that row's error (code 1) and the others still run.
  /// </summary>
  internal class UpdateBatchItem : StatementBatchBase {
    private readonly ProcedureCommand command;
    private readonly string sql;

    public UpdateBatchItem(ISessionContext context, ProcedureCommand command) : base(context) {
      this.command = command;
      SqlParser p = context.GetParser();
      sql = command != null ? command.i() : (p == null ? null : p.ToString());
    }

    protected internal override bool MatchesStatement(SqlParser a) {
      return a != null && sql != null && string.Equals(sql, command != null ? sql : a.ToString(), StringComparison.Ordinal) && ReferenceEquals(a, GetContext().GetParser());
    }

    /// <summary>
    /// The values are the parameter sets AddBatch keeps.
    /// </summary>
    protected internal override void BindValues(SqlStatement a, QueryParameterCollection b) {
    }

    protected internal override void Execute(PostgresConnection a) {
      for (int k = 0; k < BatchCount(); k++) {
        try {
          IResultSet r = a.CreateStatement(a, GetContext().Clone(), sql, GetParameters(k), 0, false);
          r.Close();
        } catch (Exception ex) {
          AddError(1, ex);
        }
      }
    }
  }

  /// <summary>
  /// Makes the batch of DELETE statements (the same runs as UPDATE).
  /// </summary>
  internal static class DeleteBatchItem {
    public static StatementBatchBase B(ISessionContext context, ProcedureCommand command) {
      return new UpdateBatchItem(context, command);
    }
  }

  /// <summary>
  /// A plan the host keeps for described statements; none is registered here.
  /// </summary>
  internal abstract class CachedPlan {
    public abstract IResultSet J(PostgresConnection connection, ISessionContext context, QueryParameterCollection parameters, int behaviour);
  }

  internal static class CommandNames {
    /// <summary>The command's SQL text.</summary>
    public static string i(this ProcedureCommand a) {
      return a.GetCommandText();
    }
  }
}
