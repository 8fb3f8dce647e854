/*
 * Decides which parts of a query the provider can pass to the service. For the Company table with
 * a Company connection property set, it rejects every expression and any count formula column. For
 * IN criteria it attaches a full or partial parameter result, depending on whether the column is a
 * listed filter column of its table. EvaluateQuery stores the table name and company before
 * calling the base evaluation, and the support checks read those fields.
 */
using EvdeFen.Sql;

namespace fbo220A {
    class QueryEvaluation: QueryEvaluationBase{
        /// <summary>
        /// The lookup maps a lowercase table name to its filter columns as a comma-wrapped list, so
        /// that IsFilterColumn can search for ",name," and "id" cannot match inside "parentid"; for
        /// example, "salesorderlines" lists id and documentid.
        /// </summary>
        private static LookupTable filterColumns=new LookupTable();static QueryEvaluation(){filterColumns.Put("attachments",",parentid,");filterColumns.Put("defaultdimensions",",parentid,");filterColumns.Put("dimensionlines",",parentid,");filterColumns.Put("generalledgerentryattachments",",generalledgerentrynumber,");filterColumns.Put
("picture",",resourceid,");filterColumns.Put("purchaseinvoicelines",",id,documentid,");filterColumns.Put("salescreditmemolines",",id,documentid,");filterColumns.Put("salesinvoicelines",",id,documentid,");filterColumns.Put("salesorderlines",",id,documentid,");filterColumns.Put
("salesquotelines",",id,documentid,");filterColumns.Put("timeregistrationentries",",id,employeeid,");filterColumns.Put("nativeinvoicingemailpreview",",documentid,");filterColumns.Put("nativeinvoicingpdfs",",documentid,");}protected internal override IQueryEvaluationResult EvaluateQuery(SqlQueryStatement
 sqlQueryStatement){tableName=sqlQueryStatement.GetTableName();company=connection.GetConnectionProperty("Company");IQueryEvaluationResult queryEvaluationResult=base.EvaluateQuery(sqlQueryStatement);return queryEvaluationResult;}protected internal override bool IsExpressionSupported(SqlExpression 
sqlExpression){bool flag=Utils.EqualsIgnoreCase(tableName,"company")&&!Utils.IsNullOrEmpty(company);if(flag){return false;}ApplyCriteriaParameters(sqlExpression);bool flag2=base.IsExpressionSupported(sqlExpression);return flag2;}protected
 internal override bool IsColumnSupported(SqlColumn sqlColumn){bool flag=sqlColumn is SqlFormulaColumn&&Utils.EqualsIgnoreCase(sqlColumn.GetColumnName(),"count")&&Utils.EqualsIgnoreCase(tableName,"company")&&!Utils.IsNullOrEmpty(company);if(flag){return false;}bool flag2
=base.IsColumnSupported(sqlColumn);return flag2;}private void ApplyCriteriaParameters(SqlExpression sqlExpression){bool flag=sqlExpression is SqlCondition;if(flag){SqlCondition sqlCondition=(SqlCondition)sqlExpression;ApplyCriteriaParameters(sqlCondition.GetLeft());ApplyCriteriaParameters(sqlCondition.GetRight());
}else{flag=sqlExpression is SqlConditionNot;if(flag){SqlConditionNot sqlConditionNot=(SqlConditionNot)sqlExpression;ApplyCriteriaParameters(sqlConditionNot.GetCondition());}else{flag=sqlExpression is SqlCriteria;if(flag
){SqlCriteria sqlCriteria=(SqlCriteria)sqlExpression;bool flag2=(sqlCriteria.GetOperator()==ComparisonType.IN&&sqlCriteria.GetRight()is SqlExpressionList)||sqlExpression is SqlConditionInSelect;bool flag3
=flag2&&sqlCriteria.GetLeft()is SqlGeneralColumn;if(flag3){flag=IsFilterColumn(Utils.Coalesce(((SqlGeneralColumn)sqlCriteria.GetLeft()).GetTableName(),tableName),((SqlCriteria)sqlExpression).GetResolvedLeftName());
// The walk descends both sides of each condition and into each NOT. An IN value list or IN-select
// on a general column gets full use with -1 when the column is a listed filter column, and partial
// use with 200 otherwise; the table name comes from the column, or from the statement when the
// column names none. Other criteria get no parameter result.
if(flag){SetParameterResult(sqlExpression,new EvaluateCriteriaParameterResult(EvaluateCriteriaParameterResult.ParameterResultType.UseFull,-1));}else{SetParameterResult(sqlExpression,new EvaluateCriteriaParameterResult(EvaluateCriteriaParameterResult.ParameterResultType.UsePartial,200));
}}}}}}public bool IsFilterColumn(string str,string key){bool flag=filterColumns.ContainsKey(str.ToLower())&&Utils.ContainsText((string)filterColumns.Get(str.ToLower()),","+key+",",true);return flag;}private string tableName=null
;private string company=null;}}
