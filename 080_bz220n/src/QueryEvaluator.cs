using System;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class QueryEvaluator : QueryEvaluationBase {
  private RequestBuilder criteriaEvaluator;

  private EvdeFen.Sql.SqlQueryStatement statement;

  private static aZm<string, string> listedTables = new aZm<string, string>();

  protected internal override EvdeFen.Sql.IQueryEvaluationResult tw (EvdeFen.Sql.SqlQueryStatement query) {
  try {
  this.statement = query;

  string schema = query.GetTable().GetSchema();

  string table = query.GetTableName();

  // Any mo raised while resolving table metadata is swallowed, leaving criteriaEvaluator null so
  // tz and sv report nothing as pushable and evaluation stays client-side.
  TableColumns tableInfo = eN.G(this.bkj, ((System.String) null), schema, table);
  this.criteriaEvaluator = new RequestBuilder(query, tableInfo);
  this.criteriaEvaluator.h(eN.F(this.bkj, ((System.String) null), schema, table, true, false));
  }
  catch (mo) {
  }

  EvdeFen.Sql.IQueryEvaluationResult result = base.tw(query);
  return result;
  }

  /// <summary>
  /// Listed tables push down no filters, except productcategories, which passes only an expression
  /// whose criteria contain a categoryid_p comparison.
  /// </summary>
  protected internal override bool tz (EvdeFen.Sql.SqlExpression expression) {
  if (this.criteriaEvaluator == null) {
  return false;
  }
  // The registry is static and refilled on every call; q is expected to tolerate keys already
  // present.
  this.RegisterListedTables();
  try {
  // Table names are lower-cased before lookup, so registry keys must stay lower-case.
  if (listedTables.ContainsKey(this.statement.GetTableName().ToLower())) {
  if (pq.Np(this.statement.GetTableName(), "productcategories")) {
  return this.HasCategoryFilter(expression, this.statement.GetCriteria());
  }
  return false;
  }
  return this.criteriaEvaluator.B(expression);
  }
  catch (mo) {
  return false;
  }
  }

  protected internal override bool sv (EvdeFen.Sql.SqlOrderSpec order) {
  if (this.criteriaEvaluator == null) {
  return false;
  }
  return this.criteriaEvaluator.W(order);
  }

  private void RegisterListedTables () {
  listedTables.q("stores", "");

  listedTables.q("storewebsite", "");

  listedTables.q("storegroup", "");

  listedTables.q("productcategories", "");

  listedTables.q("eavattributeset", "");

  listedTables.q("catalogproducttypelist", "");

  listedTables.q("catalogproductattributetypeslist", "");

  listedTables.q("directorycountryinformationacquirer", "");

  listedTables.q("catalogproductlinktypelist", "");

  listedTables.q("catalogattributeset", "");
  }

  /// <summary>
  /// Walks AND/OR trees looking for a categoryid_p comparison; EXISTS and IN-select subqueries
  /// never count.
  /// </summary>
  private bool HasCategoryFilter (EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.SqlExpression criteria) {
  if (criteria is EvdeFen.Sql.SqlCondition) {
  EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition) criteria;
  if (((object)condition.GetLogicOp()).Equals(EvdeFen.Sql.SqlLogicalOperator.And) || ((object)condition.GetLogicOp()).Equals(EvdeFen.Sql.SqlLogicalOperator.Or)) {
  if (this.HasCategoryFilter(expression, condition.GetLeft())) {
  return true;
  }
  if (this.HasCategoryFilter(expression, condition.GetRight())) {
  return true;
  }
  }
  }
  else if (criteria is EvdeFen.Sql.SqlConditionNot) {
  // The result of the NOT branch is discarded, so a categoryid_p under NOT falls through to false.
  this.HasCategoryFilter(expression, ((EvdeFen.Sql.SqlConditionNot) criteria).GetCondition());
  }
  else if (criteria is EvdeFen.Sql.SqlConditionExists || criteria is EvdeFen.Sql.SqlConditionInSelect) {
  return false;
  }
  else if (criteria is EvdeFen.Sql.SqlCriteria) {
  EvdeFen.Sql.SqlCriteria comparison = (EvdeFen.Sql.SqlCriteria) criteria;
  if (comparison.GetLeft() is EvdeFen.Sql.SqlGeneralColumn) {
  string columnName = ((EvdeFen.Sql.SqlGeneralColumn) comparison.GetLeft()).GetColumnName();
  if (XqV.x(columnName, "categoryid_p")) {
  return this.criteriaEvaluator.B(expression);
  }
  }
  }
  return false;
  }

  public QueryEvaluator () {
  }


}
}
