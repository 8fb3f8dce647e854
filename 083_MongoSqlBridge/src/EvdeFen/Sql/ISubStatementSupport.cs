/*
 * Exposes the original statement behind a sub-statement.
 */
namespace EvdeFen.Sql;

public interface ISubStatementSupport
{
  IDataStatement GetOriginalStatement();
}
