/*
 * Decides, through CanExecuteCUD, whether a statement's criteria can be handled here, after fW has
 * prepared a JqlBuilder in x for the statement's table. fW passes the builder one flag, the OR of
 * gp.vb over the table's IsSearch and IsIssues extra info. CanExecuteCUD returns a Complete result
 * only when the statement has criteria and xe accepts them. xe refuses outright when the
 * HandleCriteriaClientSide check holds.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using CData.CDataJSON;
using Property = System.Collections.Generic.Dictionary<System.String, System.String>;
namespace bj220w
{
    class JiraCriteriaEvaluator : NZE
    {
        public override void fW()
        {
            x = new JqlBuilder();
            EvdeFen.Sql.TableInfo tableInfo = qE.G(bfs, null, null, bft.GetQuery().GetStatement().GetTableName(), true, false);
            bool isSearch = gp.vb(tableInfo.GetExtraInfo("other:IsSearch"), false);
            ((JqlBuilder)x).Vg(isSearch || gp.vb(tableInfo.GetExtraInfo("other:IsIssues"), false));
        }
        protected internal override bool xe(EvdeFen.Sql.SqlExpression expression)
        {
            bool clientSide;
            try
            {
                // A uT thrown while reading the property is swallowed, so base.xe decides as if
                // the check were false.
                clientSide = gp.vb(bfs.GetConnectionProperty("HandleCriteriaClientSide"), false);
                if (clientSide)
                {
                    return false;
                }
            }
            catch (uT)
            {
            }
            return base.xe(expression);
        }
        public override EvdeFen.Sql.IQueryEvaluationResult CanExecuteCUD(EvdeFen.Sql.SQLQuery query)
        {
            // bft must be set before fW runs, because fW reads the table name through bft.
            bft = query;
            SqlStatement statement = bft.GetQuery().GetStatement();
            cmm = qE.i(bfs, statement.GetTableName());
            fW();
            x.E(qE.i(bfs, statement.GetTableName()));
            x.C(bft.GetQuery().GetStatementType());
            x.G(statement.GetTableName());
            x.N(statement);
            EvdeFen.Sql.SqlConditionNode criteria = statement.GetCriteria();
            bool supported = criteria != null && xe(criteria);
            return supported ? new ZB(EvdeFen.Sql.ResultInfo.Complete) : new ZB(EvdeFen.Sql.ResultInfo.None);
        }
    }
}
