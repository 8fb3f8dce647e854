using EvdeFen.Sql;
using System.Collections.Generic;
using ft220W;
using rp;
using System;

namespace ft220W
{
    /// <summary>
    /// SqlExpression to filter string parser.
    /// </summary>
    internal class FilterStringBuilder
    {
        private readonly SqlExpression expression;

        protected internal readonly osa k;

        private IList<EzC> unprocessed;

        /// <summary>
        /// Converts SqlExpression tree into a filter string.
        /// </summary>
        /// <param name="expression">The SqlExpression tree.</param>
        /// <param name="not">True if expression is negated (i.e. "NOT expression")</param>
        protected internal virtual string ExpressionToODataFilter(SqlExpression expression, bool not)
        {
            dEB sb = new dEB();
            if (expression is SqlCondition)
            {
                SqlCondition condition = ((SqlCondition)expression);
                sb.lT("(");

                string leftTree = ExpressionToODataFilter(condition.GetLeft(), not);
                string rightTree = ExpressionToODataFilter(condition.GetRight(), not);
                SqlLogicalOperator logicalOp = condition.GetLogicOp();

                if (logicalOp == SqlLogicalOperator.And)
                {
                    if (leftTree == null && rightTree == null)
                    {
                        return null;
                    }
                    if (leftTree == null)
                    {
                        sb.lT(rightTree);
                    }
                    else if (rightTree == null)
                    {
                        sb.lT(leftTree);
                    }
                    else
                    {
                        sb.lT(leftTree).lT(" AND ").lT(rightTree);
                    }
                }
                else if (logicalOp == SqlLogicalOperator.Or)
                {
                    if (leftTree == null || rightTree == null)
                    {
                        return null;
                    }
                    sb.lT(leftTree).lT(" OR ").lT(rightTree);
                }
                else
                {
                    return null;
                }
                sb.lT(")");

            }
            else if (expression is SqlConditionNot)
            {
                string tree = ExpressionToODataFilter(((SqlConditionNot)expression).GetCondition(), true);
                if (tree != null)
                {
                    sb.lT(tree);
                }

            }
            else if (expression is SqlCriteria)
            {
                dEB criteria = CalculateCriteriaSqlStatement((SqlCriteria)expression, not);

                if (criteria != null)
                {
                    sb.lT(criteria);
                }
                else
                {
                    //add the criteria that will be executed later
                    unprocessed.Add(new EzC(expression, OperationRank.Where));
                }

            }
            else
            {
                //add the unknown expression that will be executed later
                unprocessed.Add(new EzC(expression, OperationRank.Where));
            }
            if (sb.i() != 0)
            {
                return sb.ToString();
            }

            return null;
        }

        /// <summary>
        /// Parses a single <see cref="SqlCriteria"/> class to build a filter portion.
        /// </summary>
        /// <param name="sqlCriteria">The <see cref="SqlCriteria"/> instance to be parsed.</param>
        /// <param name="not">True if expression is negated (i.e. "NOT expression")</param>
        protected internal virtual dEB CalculateCriteriaSqlStatement(SqlCriteria sqlCriteria, bool not)
        {
            dEB criteria = new dEB();
            // get operator
            ComparisonType @operator = sqlCriteria.GetOperator();

            // translate the operator
            string opString = ODataOperatorFor(@operator, not);

            ogd leftValue = new ogd();
            ogd rightValue = new ogd();

            // process the left and right parts
            if (opString != null && oYo.B(sqlCriteria, leftValue, rightValue, k, @operator, ""))
            {
                // entity name - e.g. Name
                string leftPart = leftValue.pr().GetExtraInfo("other:internalname");


                // value - e.g. Northwind
                string rightPart = GetValueClause(rightValue, leftValue.pr());

                criteria.lT(leftPart).lT(" ").lT(opString);
                if (@operator != ComparisonType.IS && @operator != ComparisonType.IS_NOT)
                {
                    criteria.lT(" ").lT(rightPart);
                }
            }
            if (criteria.i() != 0)
            {
                return criteria;
            }
            return null;
        }

        /// <summary>
        /// Returns the value part of a filter statement. If it is an enumeration, processes it
        /// accordingly.
        /// </summary>
        /// <param name="rightValue">The right part of the filter statement.</param>
        /// <param name="columnInfo">The info about the value part.</param>
        /// <returns>A string with the value clause of a filter statement.</returns>
        protected internal virtual string GetValueClause(ogd rightValue, EvdeFen.Sql.ColumnInfo columnInfo)
        {
            dEB value = new dEB();

            IList<string> enumerationValue = rightValue.pT();
            bool needsQuotes = QuotedDataType(columnInfo);
            bool isDate = IsDateType(columnInfo);

            //not an enumeration - just process the single value
            if (enumerationValue == null)
            {
                string literalAsString = isDate ? ParseDate(rightValue.pb()) : rightValue.pb();
                if (needsQuotes)
                {
                    literalAsString = EscapeQuotes(literalAsString);
                }
                value.lT(needsQuotes ? "'" : "").lT(literalAsString).lT(needsQuotes ? "'" : "");

            }
            //process an enumeration
            else
            {
                value.lT("(");
                for (int i = 0; i < enumerationValue.Count; i++)
                {
                    string valueAsString = isDate ? ParseDate(enumerationValue[i]) : enumerationValue[i];
                    if (needsQuotes)
                    {
                        valueAsString = EscapeQuotes(valueAsString);
                    }
                    if (i != 0)
                    {
                        value.lT(",");
                    }
                    value.lT(needsQuotes ? "'" : "").lT(valueAsString).lT(needsQuotes ? "'" : "");
                }
                value.lT(")");
            }
            return value.ToString();
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its quoted literal.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a string with the built filter.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return ExpressionToODataFilter(expression, false);
            }
            catch (ENT)
            {
                return null;
            }
        }

        /// <summary>
        /// Translates a <see cref="ComparisonType"/> operator into
        /// the respective SQL operator.
        /// </summary>
        /// <param name="op">The <see cref="ComparisonType"/> operator to be translated.</param>
        /// <param name="not">Whether the operation is to be negated.</param>
        /// <returns>The corresponding SQL operator, or <c>null</c> if there is no corresponding operator.</returns>
        protected internal static string ODataOperatorFor(ComparisonType op, bool not)
        {
            switch (op)
            {
                case ComparisonType.EQUAL:
                    return (!not) ? "=" : "<>";
                case ComparisonType.NOT_EQUAL:
                    return (!not) ? "<>" : "=";
                case ComparisonType.SMALLER_EQUAL:
                    return (!not) ? "<=" : ">";
                case ComparisonType.SMALLER:
                    return (!not) ? "<" : ">=";

                case ComparisonType.BIGGER_EQUAL:
                    return (!not) ? ">=" : "<";
                case ComparisonType.BIGGER:
                    return (!not) ? ">" : "<=";
                case ComparisonType.IS:
                    return (!not) ? "IS NULL" : "IS NOT NULL";
                case ComparisonType.IS_NOT:
                    return (!not) ? "IS NOT NULL" : "IS NULL";
                case ComparisonType.IN:
                    return (!not) ? "IN" : "NOT IN";
                case ComparisonType.NOT_IN:
                    return (!not) ? "NOT IN" : "IN";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true if a data type requires a quoted value in the filter.
        /// </summary>
        protected internal static bool QuotedDataType(EvdeFen.Sql.ColumnInfo column)
        {
            return column.GetDataType() == 16 || column.GetDataType() == 6 || column.GetDataType() == 5;
        }

        /// <summary>
        /// Parses date to the filter format.
        /// </summary>
        protected internal static string ParseDate(string date)
        {
            return oCo.x(date, false, true).MM("");
        }

        /// <summary>
        /// Returns true if a data type requires date parsing before filter execution.
        /// </summary>
        protected internal static bool IsDateType(EvdeFen.Sql.ColumnInfo column)
        {
            return column.GetDataType() == 5 || column.GetDataType() == 6;
        }
    }

    internal class Ezk
    {
        protected internal readonly osa coq;

        private readonly SqlExpression expression;

        private IList<EzC> unprocessed;

        /// <summary>
        /// Converts SqlExpression tree into Lucene Query.
        /// </summary>
        /// <param name="expression">The SqlExpression tree.</param>
        protected internal virtual string ExpressionToLuceneQuery(SqlExpression expression)
        {
            dEB sb = new dEB();
            if (expression is SqlCondition)
            {
                SqlCondition condition = ((SqlCondition)expression);
                sb.lT("(");

                string leftTree = ExpressionToLuceneQuery(condition.GetLeft());
                string rightTree = ExpressionToLuceneQuery(condition.GetRight());
                SqlLogicalOperator logicalOp = condition.GetLogicOp();

                if (logicalOp == SqlLogicalOperator.And)
                {
                    if (leftTree == null && rightTree == null)
                    {
                        return null;
                    }
                    if (leftTree == null)
                    {
                        sb.lT(rightTree);
                    }
                    else if (rightTree == null)
                    {
                        sb.lT(leftTree);
                    }
                    else
                    {
                        sb.lT(leftTree).lT(" AND ").lT(rightTree);
                    }
                }
                else if (logicalOp == SqlLogicalOperator.Or)
                {
                    if (leftTree == null || rightTree == null)
                    {
                        return null;
                    }
                    sb.lT(leftTree).lT(" OR ").lT(rightTree);
                }
                else
                {
                    return null;
                }
                sb.lT(")");

            }
            else if (expression is SqlCriteria)
            {
                dEB criteria = CalculateCriteriaFilterStatement((SqlCriteria)expression);

                if (criteria != null)
                {
                    sb.lT(criteria);
                }
                else
                {
                    //add the criteria that will be executed later
                    unprocessed.Add(new EzC(expression, OperationRank.Where));
                }

            }
            else
            {
                //add the unknown expression that will be executed later
                unprocessed.Add(new EzC(expression, OperationRank.Where));
            }
            if (sb.i() != 0)
            {
                return sb.ToString();
            }

            return null;
        }

        /// <summary>
        /// Parses a single <see cref="SqlCriteria"/> class to build an Lucene Filter portion.
        /// </summary>
        /// <param name="sqlCriteria">The <see cref="SqlCriteria"/> instance to be parsed.</param>
        protected internal virtual dEB CalculateCriteriaFilterStatement(SqlCriteria sqlCriteria)
        {
            dEB criteria = new dEB();
            // get operator
            ComparisonType @operator = sqlCriteria.GetOperator();

            ogd leftValue = new ogd();
            ogd rightValue = new ogd();

            // process the left and right parts
            if (oYo.B(sqlCriteria, leftValue, rightValue, coq, @operator, ""))
            {
                int type = leftValue.pr().GetDataType();

                if (!oCm.bH(leftValue.pr().GetExtraInfo("other:filterableinlucine"), true) ||
                    !OperationSupported(@operator, type, leftValue.pr().GetIsKey()))
                {
                    return null;
                }

                // entity name - e.g. Name
                string leftPart = leftValue.pr().GetExtraInfo("other:internalname");

                // value - e.g. Northwind
                string rightPart = GetValueClause(rightValue, type, @operator);

                if (type == 16)
                {
                    criteria.lT(leftPart).lT(":").lT("\"").lT(rightPart).lT("\"");
                }
                else
                {
                    criteria.lT(leftPart).lT(":").lT(rightPart);
                }

            }
            if (criteria.i() != 0)
            {
                return criteria;
            }
            return null;
        }

        /// <summary>
        /// Determines whether the operation is supported by the lucine indexing.
        /// </summary>
        protected internal bool OperationSupported(ComparisonType op, int type, bool isKey)
        {

            if (type == 16 || isKey)
            {
                switch (op)
                {
                    case ComparisonType.EQUAL:
                    case ComparisonType.IN:
                    case ComparisonType.IS_NOT:
                        return true;
                    default:
                        return false;
                }
            }

            if (type == 6)
            {
                switch (op)
                {
                    case ComparisonType.EQUAL:
                    case ComparisonType.IN:
                    case ComparisonType.BIGGER:
                    case ComparisonType.BIGGER_EQUAL:
                    case ComparisonType.SMALLER:
                    case ComparisonType.SMALLER_EQUAL:
                    case ComparisonType.IS_NOT:
                        return true;
                    default:
                        return false;
                }

            }

            switch (op)
            {
                case ComparisonType.EQUAL:
                case ComparisonType.IS_NOT:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Returns the value part of an Lucine Filter.
        /// </summary>
        /// <param name="rightValue">The right part of the Lucine Filter.</param>
        /// <param name="op">Comparison type</param>
        /// <returns>A string with the value clause of this Lucine Filter.</returns>
        protected internal string GetValueClause(ogd rightValue, int type, ComparisonType op)
        {
            dEB value = new dEB();

            IList<string> enumerationValue = rightValue.pT();

            //not an enumeration - just process the single value
            if (enumerationValue == null)
            {

                if (type == 6)
                {
                    string literalAsString = rightValue.pb();

                    if (op == ComparisonType.BIGGER)
                    {
                        value.lT("[").lT(ParseDateAsString(literalAsString, type, true, true)).lT(" TO ").lT("*]");
                    }
                    else if (op == ComparisonType.BIGGER_EQUAL)
                    {
                        value.lT("[").lT(ParseDateAsString(literalAsString, type, true, false)).lT(" TO ").lT("*]");
                    }
                    else if (op == ComparisonType.SMALLER_EQUAL)
                    {
                        value.lT("[*").lT(" TO ").lT(ParseDateAsString(literalAsString, type, false, false)).lT("]");
                    }
                    else if (op == ComparisonType.SMALLER)
                    {
                        value.lT("[*").lT(" TO ").lT(ParseDateAsString(literalAsString, type, false, true)).lT("]");

                    }
                    else if (op == ComparisonType.EQUAL)
                    {
                        value.lT(ParseDateAsString(literalAsString, type, false, false));
                    }
                    else if (op == ComparisonType.IS_NOT)
                    {
                        value.lT("[* TO *]");
                    }

                }
                else if (op == ComparisonType.IS_NOT)
                {
                    value.lT("[* TO *]");
                }
                else
                {
                    value.lT(rightValue.pb());
                }
            }
            //process an enumeration
            else
            {

                if (type == 6)
                {
                    for (int i = 0; i < enumerationValue.Count; i++)
                    {
                        string literalAsString = enumerationValue[i];

                        if (i != 0)
                        {
                            value.lT(" OR ");
                        }
                        value.lT("\"").lT(ParseDateAsString(literalAsString, type, false, false)).lT("\"");
                    }
                }
                else
                {
                    for (int i = 0; i < enumerationValue.Count; i++)
                    {
                        string valueAsString = enumerationValue[i];
                        if (i != 0)
                        {
                            value.lT(" OR ");
                        }
                        value.lT("\"").lT(valueAsString).lT("\"");
                    }
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Returns a string with the built Lucine Query.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return ExpressionToLuceneQuery(expression);
            }
            catch (ENT)
            {
                return null;
            }
        }

        private static string ParseDateAsString(string value, int type, bool next, bool less)
        {
            return (type == 6) ? ParseDateAsString(value, next, less) : value;
        }

        private static string ParseDateAsString(string value, bool next, bool less)
        {
            // date value depending on level of precission
            oCo date = oCo.x(value, false, true);

            // we want always the smallest date value for the precission
            oCo t0 = date.SV();

            // a strict > or < moves the bound one step past the date
            if (less)
            {
                t0.y(next ? 1 : -1);
            }

            // parse to ODA formatting
            dEB instant = new dEB();

            instant.lT(t0.O())
                .lT(pad(t0.B()))
                .lT(pad(t0.k()))
                .lT(pad(t0.vt()))
                .lT(pad(t0.vE()))
                .lT(pad(t0.vm()));

            return instant.ToString();
        }

        private static string pad(int i)
        {
            string result = "" + i;

            // if one character only, add a zero on the left
            if (result.Length == 1)
            {
                result = "0" + result;
            }

            return result;
        }
    }

    internal class EzC
    {
        // fields
        public object u;
        public OperationRank X;

        /// <summary>
        /// Initializes a new <see cref="EzC"/> instance.
        /// </summary>
        public EzC(object value, OperationRank type)
        {
            this.u = value;
            this.X = type;
        }
    }
}
