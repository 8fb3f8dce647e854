namespace EvdeFen.Sql;

/// <summary>
/// ISqlQueryVisitor has Visit overloads for tables, statements, columns, criteria and common table
/// expressions.
/// </summary>
public interface ISqlElement
{
  /// <summary>
  /// <para>Use visitor to visit SQL elements, subclasses need to implement this</para>
  /// </summary>
  /// <param name="visitor">visitor used to visit elements</param>
  void Accept(ISqlQueryVisitor visitor);
}
