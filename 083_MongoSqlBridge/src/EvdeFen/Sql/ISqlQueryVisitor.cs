namespace EvdeFen.Sql;

/// <summary>
/// <para>Visitor for visiting different elements in a SQL query</para>
/// </summary>
public interface ISqlQueryVisitor
{
  /// <param name="table">The table being visited</param>
  void Visit(SqlTable table);
  /// <param name="stmt">The SELECT statement being visited</param>
  void Visit(SqlStatement stmt);
  /// <param name="column">The column being visited</param>
  void Visit(SqlColumn column);
  /// <param name="criteria">The criteria being visited</param>
  void Visit(SqlConditionNode criteria);
  /// <param name="commonTableExpr">A Common Table Expression acting as a subquery</param>
  void Visit(SqlCommonTableExpression commonTableExpr);
}
