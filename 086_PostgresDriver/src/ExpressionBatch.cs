/*
 * Collects one row of values per added statement from a list of value expressions and turns the
 * gathered rows into DeleteStatement items for the target columns.
 */
using EvdeFen.Sql;

namespace PostgresDriver
{
  internal sealed class ExpressionBatch : ColumnBatch<BatchStatement>
  {
    private SqlCollection<SqlColumn> targetColumns;
    private SqlCollection<SqlValueExpression> valueExpressions;
    
    protected internal ExpressionBatch(ISessionContext a, SqlCollection<SqlColumn> b, SqlCollection<SqlValueExpression> c) : base(a, b)
    {
      targetColumns = b;
      valueExpressions = c;
    }

    protected internal override BatchStatement CreateBatchItem(ItemList<ItemList<object>> a, PostgresConnection b, ISessionContext c)
    {
      BatchStatement h = new DeleteStatement(targetColumns, a, b, c);
      return h;
    }
    
    /// <summary>
    /// Replaces the column-driven binding of ColumnBatch: parameters are looked up by name, literal
    /// expressions are evaluated, and a null evaluation becomes null, giving one row with one entry
    /// per expression.
    /// </summary>
    protected internal override void BindValues(SqlStatement a, QueryParameterCollection b)
    {
      ItemList<object> wY = new ItemList<object>();
     
      foreach (SqlValueExpression r in valueExpressions)
      {
        object obj;
        
        if (r.IsParameter())
        {
          obj = ResolveValue(r, b);
        }
        else
        {
          SqlValue q = r.Evaluate();
          obj = q == null ? null : q.GetOriginalValue();
        }

        wY.Add(obj);
      }

      AddRow(wY);
    }

    /// <summary>
    /// Only the base BindValues reads reference columns, and it is overridden here.
    /// </summary>
    protected internal override SqlCollection<SqlColumn> GetReferenceColumns(SqlStatement a)
    {
      SqlCollection<SqlColumn> wY = null;
      return wY;
    }

  }

}
