using System;
using EvdeFen.Sql;

namespace App.Sorting {
  /// <summary>
  /// Builds the query once per statement so pushdown decisions can be made.
  /// </summary>
  internal class SearchQueryEvaluator : QueryEvaluationBase {
    protected internal SearchQueryBuilder queryBuilder;
    protected internal SearchTable table;

    protected internal override IQueryEvaluationResult EvaluateQuery(SqlQueryStatement root) {
      try {
        table = DataTypeMapper.L(bky, root.GetTableName());
        queryBuilder = new SearchQueryBuilder((SqlStatement)root, table);
        queryBuilder.BuildSelectClause();
      } catch (Exception) {
        throw;
      }
      return base.EvaluateQuery(root);
    }

    /// <summary>
    /// A comparison is pushed down only on a search filter column; the rest is applied to the rows.
    /// </summary>
    protected internal override bool CanPushDownExpression(SqlExpression exp) {
      return SearchQueryBuilder.IsFilter(exp, table);
    }

    protected internal override bool CanPushDownColumn(SqlColumn c) {
      return queryBuilder.HasAllColumns();
    }
  }
}
