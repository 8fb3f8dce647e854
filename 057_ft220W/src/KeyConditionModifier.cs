namespace ft220W;

using System;
using EvdeFen.Sql;

internal sealed class KeyConditionModifier : SqlModifier 
{
    private string keyColumn;
    private string keyValue;
    private int limit;
    /// <summary>
    /// When set, Visit only records conditions and changes nothing in the tree.
    /// </summary>
    private dQB<string, ColumnValue> conditions; //If it has a column filter and no query statement is generated, only the column is found, which is the filter condition.

    public KeyConditionModifier(dQB<string, ColumnValue> conditions) {
        this.conditions = conditions;
    }

    public KeyConditionModifier(string tXmlKey, string value, int tXmlCount) 
    {
        keyColumn = tXmlKey;
        keyValue = value;
        limit = tXmlCount;
    }

    #region SqlModifier

    protected override EvdeFen.Sql.SqlConditionNode Visit(EvdeFen.Sql.SqlConditionNode node)
    {
        if (node is EvdeFen.Sql.SqlCriteria) 
        {
            EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria) node;
            EvdeFen.Sql.ComparisonType operatorEnum = criteria.GetOperator();
            
            string column = null;
            string value = null;
            
            //'='
            if (criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && !(criteria.GetRight() is EvdeFen.Sql.SqlExpressionList)) {
                column = ((EvdeFen.Sql.SqlGeneralColumn) criteria.GetLeft()).GetColumnName();
                value = criteria.GetRight().Evaluate().GetValueAsString(null);
            } else if (criteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn && !(criteria.GetLeft() is EvdeFen.Sql.SqlExpressionList)) {
                column = ((EvdeFen.Sql.SqlGeneralColumn) criteria.GetRight()).GetColumnName();
                value = criteria.GetLeft().Evaluate().GetValueAsString(null);
            }
            //'IN'
            else if (criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && criteria.GetRight() is EvdeFen.Sql.SqlExpressionList) {
                column = ((EvdeFen.Sql.SqlGeneralColumn) criteria.GetLeft()).GetColumnName();
                dQC<string> replaceStrings = new dQC<string>();
                oYo.i(criteria, replaceStrings, column, -1);
                if (replaceStrings.cw() == 1) {
                    value = replaceStrings.bw(0);                    
                }
            }

            if (conditions != null)
            {
                if (column != null)
                {
                    ColumnValue condition = new ColumnValue();
                    condition.i(column);
                    condition.n(value);
                    condition.y(operatorEnum);
                    conditions.R(column.ToLower(), condition);
                }
            }
            else if (operatorEnum == EvdeFen.Sql.ComparisonType.IN && oCm.VU(column, keyColumn)) {
                if (limit > 0) {
                    // With a limit the value is taken as an IN list and inserted as it stands,
                    // with no quoting.
                    return EvdeFen.Sql.SqlParser.Parse("select * from t where [" + keyColumn + "] IN (" + keyValue + ")").GetSelect().GetCriteria();
                }
                // Without a limit the single value is quoted, e.g. O'Neil gives [key]='O''Neil'.
                return EvdeFen.Sql.SqlParser.Parse("select * from t where [" + keyColumn + "]='" + (keyValue ?? "").Replace("'", "''") + "'").GetSelect().GetCriteria();
            }
        }
        return base.Visit(node);
    }

    #endregion
}
