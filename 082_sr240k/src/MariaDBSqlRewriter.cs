/*
 * Rewrites parsed SQL expression trees into MariaDB syntax. Bc turns a SEARCH criterion into a
 * MATCH full-text predicate. Visit tries, in order, the DATEDIFF, DATEADD, TIMESTAMPDIFF and
 * TIMESTAMPADD rewrites before falling back to the base visitor. The Rewrite helpers return null
 * when a column is not the function they handle.
 */
using System;

using EvdeFen.Sql;

namespace sr240k {
    internal sealed class MariaDBSqlRewriter:OHD {
        protected internal override SqlConditionNode Bc(SqlCriteria criteria) {
            SqlFormulaColumn column;
            SqlCollection<SqlExpression> parameters;
            String mode;
            SqlCollection<SqlExpression> matchParameters;
            SqlFormulaColumn match;
            if(criteria.GetLeft() is SqlFormulaColumn) {
                column=(SqlFormulaColumn)(criteria.GetLeft());
                if(Wr.Ol("SEARCH", column.GetColumnName())) {
                    parameters=column.GetParameters();
                    // With at least two arguments, SEARCH(col, text) becomes MATCH(col, text,
                    // mode). The mode string comes from the FullTextSearchMode connection
                    // property; with fewer arguments the criterion falls through to the base
                    // handling.
                    if(parameters.Size()>=2) {
                        mode=GetFullTextSearchModifier(C.GetConnectionProperty("FullTextSearchMode"));
                        matchParameters=new SqlCollection<SqlExpression>();
                        matchParameters.AddAll(parameters);
                        matchParameters.Add(new SqlValueExpression(new SqlValue(SqlValueType.STRING, mode)));
                        match=new SqlFormulaColumn("MATCH", matchParameters);
                        return new SqlCriteria(match, criteria.GetOperator(), "PREDICT TRUE", criteria.GetRight());
                    }
                }
            }
            return base.Bc(criteria);
        }
        private static String GetFullTextSearchModifier(String mode) {
            String naturalLanguage="IN NATURAL LANGUAGE MODE", booleanMode="IN BOOLEAN MODE";
            if(Wr.Ol("NATURAL", mode)) return naturalLanguage;
            if(Wr.Ol("BOOLEAN", mode)) return booleanMode;
            // A mode accepted by Wr.ri also selects natural language mode; any other value throws
            // an error naming the mode.
            if(Wr.ri(mode)) return naturalLanguage;
            throw new Exception(Wr.UU("Unrecognized full text search mode was found: [{0}].", new String[] { mode }));
        }
        protected override SqlColumn Visit(SqlColumn column) {
            SqlColumn result=null, rewritten;
            rewritten=RewriteDateDiff(column);
            // A DATEDIFF with an unsupported unit comes back unchanged rather than null, so it is
            // visited as is and the DATEADD attempt is skipped.
            if(rewritten!=null) result=base.Visit(rewritten);
            if(result==null) {
                rewritten=RewriteDateAdd(column);
                if(rewritten!=null) result=base.Visit(rewritten);
            }
            // The TIMESTAMPDIFF and TIMESTAMPADD results are returned directly, without passing
            // through base.Visit.
            if(result==null) result=RewriteTimestampDiff(column);
            if(result==null) result=RewriteTimestampAdd(column);
            if(result!=null) return result;
            return base.Visit(column);
        }
        private static SqlColumn RewriteDateDiff(SqlColumn column) {
            SqlFormulaColumn formula;
            SqlExpression unit;
            String unitName;
            if(!(column is SqlFormulaColumn)||!Wr.Ol("DATEDIFF", column.GetColumnName())) return null;
            formula=(SqlFormulaColumn)column;
            // Only the three-argument form DATEDIFF(unit, start, end) is rewritten.
            if(formula.GetParameters().Size()==3) {
                unit=formula.GetParameters().Get(0);
                if(unit is SqlLiteralExpression) {
                    unitName=((SqlLiteralExpression)unit).GetLiteralValue();
                    // The unit match is exact and case-sensitive, so minute is rewritten but
                    // MINUTE is not. For example, dates two days apart give DATEDIFF(end, start) =
                    // 2, scaled to 2880 minutes or 172800000 milliseconds.
                    if("minute".Equals(unitName)) column=ScaleDayDiff(MinutesPerDay, CreateDayDiff(formula), formula);
                    else if("millisecond".Equals(unitName)) column=ScaleDayDiff(MillisecondsPerDay, CreateDayDiff(formula), formula);
                    else if("day".Equals(unitName)) column=ScaleDayDiff(null, CreateDayDiff(formula), formula);
                }
            }
            return column;
        }
        private static SqlColumn RewriteDateAdd(SqlColumn column) {
            SqlFormulaColumn formula;
            SqlExpression unit, amount;
            String unitName;
            SqlIntervalExpression interval;
            if(!(column is SqlFormulaColumn)||!Wr.Ol("DATEADD", column.GetColumnName())) return null;
            formula=(SqlFormulaColumn)column;
            // DATEADD(unit, amount, date) becomes DATE_ADD(date, INTERVAL amount UNIT); units
            // other than minute, millisecond and day leave the column unchanged.
            if(formula.GetParameters().Size()==3) {
                unit=formula.GetParameters().Get(0);
                amount=formula.GetParameters().Get(1);
                if(unit is SqlLiteralExpression) {
                    unitName=((SqlLiteralExpression)unit).GetLiteralValue();
                    interval=null;
                    // Milliseconds are mapped to a MICROSECOND interval with the amount scaled by
                    // 1000, so an amount of 5 adds 5000 microseconds.
                    if("minute".Equals(unitName)) interval=new SqlIntervalExpression(true, amount, new SqlIntervalField(SqlIntervalFieldTypes.MINUTE, new SqlValue[0]), null);
                    else if("millisecond".Equals(unitName)) interval=new SqlIntervalExpression(true, new SqlOperationExpression(SqlOperationType.MULTIPLY, amount, new SqlValueExpression(SqlValueType.NUMBER, "1000")), new SqlIntervalField(SqlIntervalFieldTypes.MICROSECOND, new SqlValue[0]), null);
                    else if("day".Equals(unitName)) interval=new SqlIntervalExpression(true, amount, new SqlIntervalField(SqlIntervalFieldTypes.DAY, new SqlValue[0]), null);
                    if(interval!=null) column=CreateDateAdd(formula, interval);
                }
            }
            return column;
        }
        private static SqlColumn RewriteTimestampDiff(SqlColumn column) {
            String name;
            SqlCollection<SqlExpression> parameters;
            if(!(column is SqlFormulaColumn)) return null;
            name=column.GetColumnName();
            // For scalar-function syntax, the name is re-read by qIL.P from offset "fn ".Length.
            // That shortened name is both the one matched and the one used for the rebuilt column.
            if(((SqlFormulaColumn)column).IsScalarFunction()) name=qIL.P(name, "fn ".Length, name.Length);
            if(!Wr.Ol("TIMESTAMPDIFF", name)) return null;
            parameters=MapTimestampIntervals(((SqlFormulaColumn)column).GetParameters());
            // Only the unit argument changes; the alias and the OVER clause are carried over.
            return new SqlFormulaColumn(name, column.GetAlias(), parameters, ((SqlFormulaColumn)column).GetOverClause());
        }
        private static SqlColumn RewriteTimestampAdd(SqlColumn column) {
            String name;
            SqlCollection<SqlExpression> parameters;
            if(!(column is SqlFormulaColumn)) return null;
            name=column.GetColumnName();
            if(((SqlFormulaColumn)column).IsScalarFunction()) name=qIL.P(name, "fn ".Length, name.Length);
            if(!Wr.Ol("TIMESTAMPADD", name)) return null;
            parameters=MapTimestampIntervals(((SqlFormulaColumn)column).GetParameters());
            return new SqlFormulaColumn(name, column.GetAlias(), parameters, ((SqlFormulaColumn)column).GetOverClause());
        }
        /// <summary>
        /// Drops the unit argument and passes (end, start), since the server subtracts the second
        /// argument from the first. The alias is kept when there is one.
        /// </summary>
        private static SqlFormulaColumn CreateDayDiff(SqlFormulaColumn formula) {
            SqlCollection<SqlExpression> parameters=new SqlCollection<SqlExpression>();
            parameters.Add(formula.GetParameters().Get(2));
            parameters.Add(formula.GetParameters().Get(1));
            if(formula.HasAlias()) return new SqlFormulaColumn("DATEDIFF", formula.GetAlias(), parameters);
            return new SqlFormulaColumn("DATEDIFF", parameters);
        }
        private static SqlColumn ScaleDayDiff(SqlExpression factor, SqlFormulaColumn dayDiff, SqlFormulaColumn original) {
            SqlOperationExpression operation=null;
            if(factor!=null) operation=new SqlOperationExpression(SqlOperationType.MULTIPLY, factor, dayDiff);
            // With no factor, the day rewrite keeps the DATEDIFF column itself, whose alias
            // CreateDayDiff already copied.
            if(operation==null) return dayDiff;
            // Otherwise the alias moves to the new operation column, so the output column name
            // survives the rewrite.
            if(original.HasAlias()) return new SqlOperationColumn(original.GetAlias(), operation);
            return new SqlOperationColumn(operation);
        }
        private static SqlFormulaColumn CreateDateAdd(SqlFormulaColumn formula, SqlIntervalExpression interval) {
            SqlCollection<SqlExpression> parameters=new SqlCollection<SqlExpression>();
            // The unit and amount arguments are dropped: the date goes first and the interval
            // second, matching DATE_ADD(date, INTERVAL ...).
            parameters.Add(formula.GetParameters().Get(2));
            parameters.Add(interval);
            if(formula.HasAlias()) return new SqlFormulaColumn("DATE_ADD", formula.GetAlias(), parameters);
            return new SqlFormulaColumn("DATE_ADD", parameters);
        }
        private static SqlCollection<SqlExpression> MapTimestampIntervals(SqlCollection<SqlExpression> parameters) {
            String interval, unit;
            // Collections that are null, empty or do not start with a literal unit are returned
            // untouched.
            if(parameters==null||parameters.Size()<=0||!(parameters.Get(0) is SqlLiteralExpression)) return parameters;
            parameters=(SqlCollection<SqlExpression>)(parameters.Clone());
            interval=((SqlLiteralExpression)parameters.Get(0)).GetLiteralValue();
            unit="";
            // FRAC_SECOND maps to MICROSECOND.
            if(Wr.Ol(interval, "SQL_TSI_FRAC_SECOND")) unit="MICROSECOND";
            else if(Wr.Ol(interval, "SQL_TSI_SECOND")) unit="SECOND";
            else if(Wr.Ol(interval, "SQL_TSI_MINUTE")) unit="MINUTE";
            else if(Wr.Ol(interval, "SQL_TSI_HOUR")) unit="HOUR";
            else if(Wr.Ol(interval, "SQL_TSI_DAY")) unit="DAY";
            else if(Wr.Ol(interval, "SQL_TSI_WEEK")) unit="WEEK";
            else if(Wr.Ol(interval, "SQL_TSI_MONTH")) unit="MONTH";
            else if(Wr.Ol(interval, "SQL_TSI_QUARTER")) unit="QUARTER";
            else if(Wr.Ol(interval, "SQL_TSI_YEAR")) unit="YEAR";
            // A matched name such as SQL_TSI_HOUR replaces the first argument with the bare
            // keyword HOUR, as a value of type UNKNOWN.
            if(!Wr.ri(unit)) parameters.Set(0, new SqlValueExpression(SqlValueType.UNKNOWN, unit));
            return parameters;
        }
        /// <summary>
        /// 1440 is 24 x 60 minutes and 86400000 is 24 x 60 x 60 x 1000 milliseconds in one day.
        /// </summary>
        private static readonly SqlValueExpression MinutesPerDay=new SqlValueExpression(SqlValueType.NUMBER, "1440"), MillisecondsPerDay=new SqlValueExpression(SqlValueType.NUMBER, "86400000");
    }
}
