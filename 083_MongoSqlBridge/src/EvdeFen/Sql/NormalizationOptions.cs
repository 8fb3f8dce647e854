/*
 * Switches that select which rewrites query normalization applies, covering joins, criteria,
 * aliases, functions, grouping and ordering.
 */
namespace EvdeFen.Sql;


/// <summary>
/// Available normalization options which determines the circumstances to which the normalization process should be applied.
/// </summary>
public enum NormalizationOptions
{
  /// <summary>
  /// Members take implicit values from zero in declaration order, so inserting one shifts every
  /// later value.
  /// </summary>
  ImplicitCommaJoin,
  ImplicitNaturalJoin,
  ImplicitCrossJoin,
  ImplicitInnerJoin,
  TableExprWithQuery,
  CriteriaWithSubQuery,
  CriteriaWithNot,
  ReplaceCaseWithNotIn,
  Criteria,
  ResolveTableAlias,
  FixUniqueAlias,
  UniqueAlias,
  CriteriaInJoin,
  OperationExpression,
  AppendNestedQueryTableName,
  RightJoin,
  MinimizeCriteria,
  ConstantColumn,
  FormulaAlias,
  NestedJoin,
  Distinct,
  Count_Distinct,
  PredictTrue,
  EquiInnerJoin,
  SemiAntiJoinIN,
  SemiAntiJoinEXISTS,
  FunctionSubstitute,
  CoreFunctionSubstitute,
  RemoveDistinctIfColumnUnique,
  StrExprOrderBy,
  WrapSubExpr,
  ConcatFlatten,
  ExpandAsterisk,
  AnonymousAlias,
  ReplaceAliasInGroupBy,
  ReplaceAliasInOrderBy,
  ReplaceByAliasInGroupBy,
  ReplaceByAliasInOrderBy,
  DummyTable,
  ResolveObjectNames,
  AnnotateTableName,
  EmptyGroupBy,
  FullOuterJoin,
  ReplaceAliasInProjection,
  /// <summary>
  /// Last member; adding new options after it keeps existing numeric values stable.
  /// </summary>
  ReplaceOrLogicalOperatorWithInClause
}
