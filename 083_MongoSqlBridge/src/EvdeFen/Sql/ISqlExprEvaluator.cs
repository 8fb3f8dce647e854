namespace EvdeFen.Sql;

/// <summary>
/// SqlExpression evaluation engine
/// </summary>
public interface ISqlExprEvaluator
{
  /// <summary>
  /// Returns a SqlValue rather than a CLR object; convert it where a plain value is needed.
  /// </summary>
  SqlValue Evaluate(SqlExpression expr);
}
