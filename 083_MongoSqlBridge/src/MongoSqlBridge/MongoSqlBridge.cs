/*
 * Decides how much of a SELECT, UPDATE or DELETE can be sent to MongoDB and rewrites conditions
 * before translation. BsonQueryPlanner keeps the current statement's table, LIMIT and OFFSET in
 * fields set by EvaluateSelect, and its CanPush overrides read them; each rejected part is passed
 * to h after r gets ResultInfo.Partial. When a filter stays on the client, OFFSET and LIMIT go
 * with it, since paging rows on the server before a later client filter would return the wrong
 * rows. Tables with a ProjectionSpec are handed to JoinPushdownChecker or PartialResultChecker,
 * which apply the same pattern through y and S. Three SqlModifier classes add IS NOT NULL guards
 * to not-equal and NOT LIKE tests and swap columns for their BSON paths.
 */
using System;
using EvdeFen.Sql;
using System.Data;
using System.Data.CData.MongoDB;

namespace MongoSqlBridge
{
    /// <summary>
    /// Performs the top rules of the execution plan computation for MongoDB format
    /// </summary>
    internal sealed class BsonQueryPlanner : cIh
    {
        /// <summary>BSON type code of arrays</summary>
        private const Int32 BsonArrayType = 4;

        /// <summary>The <c>SqlTable</c> concerning this SELECT statement</summary>
        private SqlTable table;
        /// <summary>The limit restriction of this SELECT statement</summary>
        private SqlExpression limitExpr;
        /// <summary>The offset restriction of this SELECT statement</summary>
        private SqlExpression offsetExpr;

        /// <summary>
        /// Decides how much of a SELECT statement can be executed by the server.
        /// </summary>
        protected internal override IQueryEvaluationResult EvaluateSelect(SqlQueryStatement statement)
        {
            // These fields are overwritten on every call, so the planner holds one statement's
            // state at a time and the CanPush overrides must run after this assignment.
            table = statement . GetTable ( ) ;
            limitExpr = statement . GetLimitExpr ( ) ;
            offsetExpr = statement . GetOffsetExpr ( ) ;
            
            // UNION statements get ResultInfo.None without any further checks.
            if ( statement is SqlSelectUnionStatement )
            {
                return r(ResultInfo.None);
            }
            else if ( ProjectionSpec . r ( table , btc ) != null )
            {
                if ( table . GetJoin ( ) != null )
                {
                    JoinPushdownChecker joinChecker = new JoinPushdownChecker() ;
                    joinChecker . SetConnection ( btc ) ;
                    
                    try
                    {
                        return joinChecker.CanExecute ( new SQLQuery(new SqlParser(statement), 1) ) ;
                    }
                    catch ( Exception ex )
                    {
                        // Checker failures are rewrapped as SystemException with IWW.b's text and
                        // the original as inner exception.
                        throw new SystemException ( IWW.b ( ex ) , ex ) ;
                    }
                }
                else
                {
                    PartialResultChecker partialChecker = new PartialResultChecker() ;
                    partialChecker . SetConnection ( btc ) ;
                    
                    try
                    {
                        return partialChecker.CanExecute ( new SQLQuery(new SqlParser(statement), 1) ) ;
                    }
                    catch ( Exception ex )
                    {
                        throw new SystemException ( IWW.b ( ex ) , ex ) ;
                    }
                }
            }
            else
            {
                try
                {
                    // Any exception while reading QueryPassthrough is swallowed, so a failed read
                    // ends in ResultInfo.Complete just like a true value; only a false answer from
                    // StringHelper.lr runs the base evaluation.
                    if ( ! StringHelper.lr ( GetConnection ( ) . GetConnectionProperty ( "QueryPassthrough" ) , false ) )
                    {
                        return base . EvaluateSelect ( statement ) ;
                    }
                }
                catch ( Exception ) { }
                
                return r(ResultInfo.Complete);
            }
        }

        /// <inheritdoc />
        public override IQueryEvaluationResult CanExecuteCUD(SQLQuery query)
        {
            // UPDATE and DELETE are judged as SELECT * over the same table and WHERE clause, so
            // the statement is pushed exactly as far as its filter could be in a query; other
            // statement types use the base rules.
            if ( query . GetQuery ( ) . GetStatementType ( ) == EvdeFen.Sql.StatementType . UPDATE || query . GetQuery ( ) . GetStatementType ( )== EvdeFen.Sql.StatementType . DELETE )
            {
                SqlSelectStatement select = new SqlSelectStatement(null) ;
                SqlCollection < SqlColumn > columns = new SqlCollection < SqlColumn > ( ) ;
                
                columns . Add ( new SqlWildcardColumn() ) ;
                select . SetColumns ( columns ) ;
                select . SetTable ( query . GetQuery ( ) . GetStatement ( ) . GetTable ( ) ) ;
                select . SetCriteria ( query . GetQuery ( ) . GetStatement ( ) . GetCriteria ( ) ) ;
                
                // Its return value is discarded; EvaluateSelect below then resets the table, limit
                // and offset fields from the synthetic SELECT.
                r(ResultInfo.Complete);
                
                return this.EvaluateSelect ( select ) ;
            }
            else
            {
                return base . CanExecuteCUD ( query ) ;
            }
        }

        protected internal override bool CanPushColumn(SqlColumn column)
        {
            // Aggregates whose first argument is a literal or another formula stay on the client,
            // for example COUNT(1) or SUM(ABS(x)).
            if ( column is SqlFormulaColumn && SqlUtilities . IsKnownAggragation ( column . GetColumnName ( ) ) )
            {
                SqlFormulaColumn formula = ( SqlFormulaColumn ) column ;
                SqlExpression firstParameter = formula . GetParameters ( ) . Get ( 0 ) ;
                
                if ( firstParameter is SqlValueExpression || firstParameter is SqlFormulaColumn )
                {
                    r ( ResultInfo.Partial ) ;
                    this.h(column);
                    
                    return false ;
                }
                
                if ( firstParameter is SqlGeneralColumn )
                {
                    SqlGeneralColumn generalColumn = ( SqlGeneralColumn ) firstParameter ;
                    String separator = ".";
                    
                    if ( btc != null )
                    {
                        // PeriodsSeparator is read only when btc is set; otherwise "." is used,
                        // and only its first character is passed to ColumnSelector.G.
                        separator = StringHelper . lg ( btc . GetConnectionProperty ( "PeriodsSeparator" ) , "." ) ;
                    }
                    
                    // An aggregate over a column whose name ColumnSelector.G accepts with that
                    // separator character is also kept on the client.
                    if ( ColumnSelector . G ( generalColumn . GetColumnName ( ) , separator [ 0 ] ) )
                    {
                        r(ResultInfo.Partial);
                        this.h(column);
                        
                        return false;
                    }
                }
            }
            
            return base . CanPushColumn ( column ) ;
        }

        protected internal override bool CanPushCriteria(SqlExpression expression)
        {
            if ( expression is SqlCriteria )
            {
                SqlCriteria criteria = ( SqlCriteria ) expression ;
                SqlExpression left = criteria . GetLeft ( ) ;
                SqlExpression right = criteria . GetRight ( ) ;
                
                // Checks run in this order: a function on the left, a column on the right, a
                // column on the left, anything else; the first matching branch decides.
                if ( left is SqlFormulaColumn )
                {
                    String functionName = StringHelper . gH ( (( SqlFormulaColumn ) left ) . GetColumnName ( ) );
                    Boolean isKnownFunction = false;
                    
                    String [ ] functionNames = ColumnBinder. L ;
                    
                    Int32 index= 0 ;
                    // Neither loop breaks on a match, so both name lists are always scanned in
                    // full; a match in either list lets the criterion go to the server.
                    while ( index < functionNames.Length)
                    {
                        String name = functionNames [index];
                        if(StringHelper. lH ( name, functionName ))
                        {
                            isKnownFunction = true ;
                        }
                        index++ ; 
                    }
                    
                    functionNames = ColumnBinder. C ;
                    index= 0 ;
                    while ( index < functionNames.Length)
                    {
                        String name = functionNames [index];
                        if(StringHelper. lH ( name, functionName ))
                        {
                            isKnownFunction = true ;
                        }
                        index++ ; 
                    }
                    
                    if ( isKnownFunction )
                    {
                        return true;
                    }
                    else
                    {
                        r(ResultInfo.Partial);
                        this.h(criteria);
                        
                        if ( offsetExpr != null )
                        {
                            this . h ( offsetExpr ) ;
                        }
                        
                        if ( limitExpr != null )
                        {
                            this . h ( limitExpr ) ;
                        }
                        
                        return false;
                    }
                }
                else if ( right is SqlGeneralColumn )
                {
                    r(ResultInfo.Partial);
                    this.h(criteria);
                    if ( offsetExpr != null )
                    {
                        this.h(offsetExpr);
                    }
                    if ( limitExpr != null )
                    {
                        this.h(limitExpr);
                    }
                    
                    return false;
                }
                else if ( left is SqlGeneralColumn )
                {
                    SqlGeneralColumn column = ( SqlGeneralColumn ) left ;
                    ColumnInfo columnInfo = null;
                    
                    if ( btc != null )
                    {
                        try
                        {
                            // The schema comes from the statement's table or the "database"
                            // property, and the table from the column's qualifier or the
                            // statement's table; any lookup failure is swallowed and leaves
                            // columnInfo null, which rejects the criterion below.
                            String schema = this . table . GetSchema ( ) != null ? this . table . GetSchema ( ) : btc . GetConnectionProperty ( "database" ) ;
                            ColumnCatalog catalog = ParameterLookup.y( btc, null, schema, column . GetTable ( ) == null ? table . GetName ( ) : column . GetTable ( ) . GetName ( ) );
                            columnInfo = catalog . c ( column . GetColumnName ( ) ) ;
                        }
                        catch ( Exception )
                        {
                        }
                    }

                    if ( columnInfo == null )
                    {
                        r(ResultInfo.Partial);
                        this.h(criteria);
                        
                        if ( offsetExpr != null )
                        {
                            this.h(offsetExpr);
                        }
                        if ( limitExpr != null )
                        {
                            this.h(limitExpr);
                        }
                        
                        return false;
                    }
                    else
                    {
                        Boolean pushable = true;
                        // The column counts as a source type when ColumnInfoProviderBase.n(7)
                        // matches its data type name or its "other:datasourcedatatype" extra info.
                        Boolean isSourceType = StringHelper . lH ( ColumnInfoProviderBase . n ( 7 ) , columnInfo . GetDataTypeName ( ) ) || StringHelper.lH ( ColumnInfoProviderBase . n(7 ) , columnInfo . GetExtraInfo ( "other:datasourcedatatype" ) ) ;
                        SqlValueType dataType = ( SqlValueType ) columnInfo . GetDataType ( ) ;
                        
                        if ( criteria . GetOperator ( ) == ComparisonType . LIKE )
                        {
                            // LIKE on a STRING column is pushed only when it is a source type or
                            // ColumnInfoProviderBase.e accepts its type name.
                            if ( dataType == SqlValueType . STRING && !isSourceType && !ColumnInfoProviderBase . e ( columnInfo . GetDataTypeName ( ) ) )
                            {
                                pushable = false;
                            }
                        }
                        else if ( criteria.GetOperator() == ComparisonType.BIGGER_EQUAL || criteria.GetOperator()== ComparisonType.BIGGER || criteria.GetOperator()== ComparisonType.SMALLER || criteria.GetOperator ( )== ComparisonType . SMALLER_EQUAL )
                        {
                            // Range comparisons on any listed type, or on a source type, stay on
                            // the client; a column of a type outside this list keeps the
                            // comparison on the server.
                            if ( dataType == SqlValueType . INT64 || dataType == SqlValueType . BOOLEAN || dataType == SqlValueType . CUSTOM_SENSITIVE || dataType == SqlValueType . DOUBLE || dataType == SqlValueType . FLOAT || dataType == SqlValueType . INTEGER || dataType == SqlValueType . STRING || isSourceType )
                            {
                                pushable = false;
                            }
                        }
                        else if ( criteria . GetOperator ( ) == ComparisonType . IN && right is SqlSubQueryExpression )
                        {
                            pushable = false;
                        }
                        
                        if ( pushable )
                        {
                            return true;
                        }
                        else
                        {
                            r(ResultInfo.Partial);
                            this.h(criteria);
                            
                            if ( offsetExpr != null )
                            {
                                this.h(offsetExpr);
                            }
                            if ( limitExpr != null )
                            {
                                this.h(limitExpr);
                            }
                            return false;
                        }
                    }
                }
                else
                {
                    r(ResultInfo.Partial);
                    this.h(criteria);
                    
                    if ( offsetExpr != null )
                    {
                        this.h(offsetExpr);
                    }
                    if ( limitExpr != null )
                    {
                        this.h(limitExpr);
                    }
                    
                    return false;
                }
            }
            
            return base . CanPushCriteria ( expression ) ;
        }

        protected internal override bool CanPushTable(SqlTable sqlTable)
        {
            // A join is pushed only when the table has a ProjectionSpec and the joined table is a
            // source table; otherwise the whole join is handed to h.
            if ( sqlTable . HasJoin ( ) )
            {
                ProjectionSpec projection = ProjectionSpec . r ( sqlTable , btc ) ;
                
                if ( projection != null && sqlTable.GetJoin().GetTable().IsSourceTable())
                {
                    return true;
                }
                else
                {
                    r(ResultInfo.Partial);
                    this.h(sqlTable . GetJoin ( ));
                    
                    return false;
                }
            }
            else
            {
                return base . CanPushTable ( sqlTable ) ;
            }
        }

        protected internal override bool CanPushExpression(SqlExpression expression)
        {
            // Only plain columns are pushed as expressions; every other expression type is kept on
            // the client.
            if ( ! ( expression is SqlGeneralColumn ) )
            {
                r ( ResultInfo.Partial ) ;
                this.h(expression);
                
                return false ;
            }
            
            return base . CanPushExpression ( expression ) ;
        }
        
        protected internal override bool CanPushOrder ( SqlOrderSpec orderSpec )
        {
            SqlExpression expression = orderSpec . GetExpr ( ) ;
            
            // Ordering by any formula is kept on the client.
            if ( expression is SqlFormulaColumn )
            {
                r ( ResultInfo.Partial ) ;
                this.h(orderSpec);
                return false ;
            }
            
            if ( expression is SqlGeneralColumn )
            {
                ColumnInfo match = null ;
                ColumnInfo [ ] columns= new ColumnInfo [0]  ;
                
                try
                {
                    // A failed column lookup leaves the empty array, so no match is found and the
                    // base rules decide.
                    columns = GetConnection ( ) . GetColumns ( null , table . GetSchema ( ) != null ? table . GetSchema ( ) : GetConnection ( ) . GetConnectionProperty ( "database" )  , table.GetName() );
                }
                catch ( Exception )
                {
                }
                
                ColumnInfo [ ] candidates = columns;
                
                Int32 index= 0 ;
                while ( index < candidates.Length )
                {
                    ColumnInfo candidate = candidates [index]; 
                    // The first column whose name StringHelper.lH matches wins; later columns with
                    // matching names are ignored.
                    if ( StringHelper . lH ( candidate . GetColumnName ( ) , ( ( SqlGeneralColumn ) expression ) . GetColumnName ( ) ) )
                    {
                        match = candidate;
                        break;
                    }
                    index++ ; 
                }

                if ( match != null && !StringHelper.fg(match.GetExtraInfo("__SOURCE_BSON_TYPE_NAME")))
                {
                    // When the stored BSON type parses to the array code, ORDER BY on that field
                    // is kept on the client; other types go to the base rules.
                    Int32 bsonType = ColumnInfoProviderBase.a(match.GetExtraInfo("__SOURCE_BSON_TYPE_NAME"));
                    if (bsonType == BsonArrayType)
                    {
                        r(ResultInfo.Partial);
                        this.h(orderSpec);
                        return false;
                    }
                }
            }
            
            return base . CanPushOrder ( orderSpec ) ;
        }
    }

    /// <summary>
    /// Adds an IS NOT NULL condition to not-equal comparisons against string values
    /// </summary>
    internal sealed class NullSafeNotEqualModifier : SqlModifier
    {
        /// <summary>Replacement for nulled values</summary>
        private static SqlValueExpression NullValue = new SqlValueExpression(SqlValue.GetNullValueInstance());

        protected override SqlConditionNode Visit(SqlConditionNode node)
        {
            // Under a NOT the added IS NOT NULL would turn into IS NULL; the translator guards negations itself.
            if (node is SqlConditionNot) return node;
            if (node is SqlCriteria)
            {
                SqlCriteria criteria = ( SqlCriteria ) node ;
                
                // Only a not-equal whose right side evaluates to a STRING value is changed, so
                // name <> 'x' becomes (name <> 'x') AND name IS NOT NULL; numeric constants and
                // column right sides stay unchanged.
                if ( criteria.GetOperator()== ComparisonType.NOT_EQUAL && criteria.GetRight().IsEvaluatable() )
                {
                    SqlValue value = criteria.GetRight().Evaluate();
                    if (value.GetValueType()== SqlValueType.STRING)
                    {
                        SqlCriteria notNull = new SqlCriteria(criteria.GetLeft(), ComparisonType.IS_NOT, NullValue);
                        return new SqlCondition(criteria, SqlLogicalOperator.And, notNull);
                    }
                }
                
                // A criterion is returned without visiting its children, so each comparison is
                // rewritten at most once.
                return criteria;
            }
            else
            {
                return base . Visit ( node ) ;
            }
        }
    }
    
    /// <summary>
    /// Adds an IS NOT NULL condition to negated LIKE comparisons
    /// </summary>
    internal sealed class NotLikeNullModifier : SqlModifier
    {
        public NotLikeNullModifier()
        {

        }
        
        /// <summary>Replacement for nulled values</summary>
        private static SqlValueExpression NullValue = new SqlValueExpression ( SqlValue . GetNullValueInstance ( ) ) ;

        protected override SqlConditionNode Visit(SqlConditionNode node)
        {
            // Only a NOT wrapping a single LIKE is changed, so NOT (name LIKE 'a%') becomes NOT
            // (name LIKE 'a%') AND name IS NOT NULL; the guard sits outside the NOT, so it is not
            // negated.
            if (node is SqlConditionNot && (( SqlConditionNot ) node).GetCondition() is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)((SqlConditionNot)node).GetCondition();
                
                if ( criteria . GetOperator ( ) == ComparisonType . LIKE )
                {
                    SqlCriteria notNull = new SqlCriteria(criteria.GetLeft(),ComparisonType.IS_NOT,NullValue);
                    return new SqlCondition ( node, SqlLogicalOperator.And,notNull);
                }
            }

            // Under another NOT the added IS NOT NULL would turn into IS NULL; the translator guards negations itself.
            return node is SqlConditionNot ? node : base.Visit(node);
        }
    }

    /// <summary>
    /// Replaces selected columns with their BSON path when the column metadata defines one
    /// </summary>
    internal sealed class BsonPathColumnModifier : SqlModifier
    {
        /// <summary>
        /// Column metadata used to look up each selected column by name.
        /// </summary>
        private readonly ColumnCatalog catalog;
        public BsonPathColumnModifier(ColumnCatalog catalog)
        {
            this.catalog = catalog;
        }

        protected override SqlColumn Visit(SqlColumn column)
        {
            // Only columns in the select list are replaced; the same column in WHERE or ORDER BY
            // keeps its original name.
            if ( _clause == CLAUSE_TYPE.COLUMNS )
            {
                if ( column is SqlGeneralColumn )
                {
                    ColumnInfo columnInfo = null ;
                    
                    try
                    {
                        // A NotFoundException from the lookup leaves columnInfo null, and the
                        // column is returned unchanged.
                        columnInfo = catalog . c ( column.GetColumnName() ) ;
                    }
                    catch ( NotFoundException )
                    {
                    }
                    
                    if ( null == columnInfo )
                    {
                        return column ;
                    }

                    if (columnInfo.GetExtraInfo("other:bsonpath") != null)
                    {
                        // The new column keeps the table and alias but takes the path as its name,
                        // so if the metadata gives a path such as address.city, the result is
                        // still labelled with the original alias; the column metadata is carried
                        // over.
                        SqlColumn pathColumn = new SqlGeneralColumn(column.GetTable(), columnInfo.GetExtraInfo("other:bsonpath"), column.GetAlias());
                        pathColumn.SetMetadata(new SqlColumnMeta(columnInfo));
                        return pathColumn;
                    }
                }
            }
            
            return column ;
        }
    }
    
    internal sealed class PartialResultChecker : cIr
    {
        /// <summary>
        /// y receives ResultInfo.Complete before base.CanExecute runs the checks below, which may
        /// pass ResultInfo.Partial.
        /// </summary>
        public override IQueryEvaluationResult CanExecute(SQLQuery query)
        {
            this.y(ResultInfo.Complete);
            return base.CanExecute(query);
        }

        protected internal override bool CheckColumnPushdown(SqlColumn column)
        {
            // Formula columns are handed to S without passing ResultInfo.Partial to y; other
            // columns follow the base rules.
            if ( column is SqlFormulaColumn )
            {
                this . S ( column ) ;
                return false ;
            }
            
            return base . CheckColumnPushdown ( column ) ;
        }

        protected internal override bool RejectCriteriaExpression(SqlExpression expression)
        {
            // Every criteria expression that reaches this method is kept on the client along with
            // ResultInfo.Partial.
            y ( ResultInfo.Partial ) ;
            this.S(expression);
            
            return false ;
        }

        /// <summary>
        /// Unlike the criteria case, this passes the expression to S without calling y.
        /// </summary>
        protected internal override bool RejectExpression(SqlExpression expression)
        {
            this . S ( expression ) ;
            return false ;
        }
    }

    internal sealed class JoinPushdownChecker : cIr
    {
        /// <summary>
        /// Set from the query's SELECT in CanExecute; CanPushJoinCriteria reads table.GetJoin(), so
        /// CanExecute must run first.
        /// </summary>
        private SqlTable table;
        private SqlExpression limitExpr;
        private SqlExpression offsetExpr;

        public override IQueryEvaluationResult CanExecute(SQLQuery query)
        {
            table = query.GetQuery().GetSelect().GetTable();
            limitExpr = query.GetQuery().GetSelect().GetLimitExpr();
            offsetExpr = query.GetQuery().GetSelect().GetOffsetExpr();

            y(ResultInfo.Complete);
            return base.CanExecute(query);
        }

        protected internal override bool CanPushJoinCriteria(SqlExpression expression)
        {
            if (expression is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)expression;
                SqlExpression left = criteria.GetLeft();
                SqlExpression right = criteria.GetRight();
                
                // Only column-to-constant criteria can be pushed in a join; any other right side
                // keeps the criterion, OFFSET and LIMIT on the client.
                if ( right is SqlValueExpression )
                {
                    if ( left is SqlGeneralColumn )
                    {
                        SqlGeneralColumn column = ( SqlGeneralColumn ) left ;
                        SqlTable columnTable = column . GetTable ( ) ;
                        SqlTable joinTable = table . GetJoin ( ) . GetTable ( ) ;
                        
                        // Projected or non-source tables on either side keep the criterion on the
                        // client; OFFSET and LIMIT are handed over too, as in the other
                        // rejection branches.
                        if ( ProjectionSpec . r ( joinTable , bsn ) != null || ProjectionSpec . r ( columnTable , bsn ) != null || ! joinTable . IsSourceTable ( ) || ! columnTable . IsSourceTable ( ) )
                        {
                            y ( ResultInfo . Partial ) ;
                            this.S(criteria);
                            if ( offsetExpr != null )
                            {
                                this . S ( offsetExpr ) ;
                            }
                            if ( limitExpr != null )
                            {
                                this . S ( limitExpr ) ;
                            }
                            
                            return false;
                        }
                        else
                        {
                            return true ;
                        }
                    }
                    else
                    {
                        y ( ResultInfo . Partial ) ;
                        this.S(criteria);
                        
                        if ( offsetExpr != null )
                        {
                            this . S ( offsetExpr ) ;
                        }
                        
                        if ( limitExpr != null )
                        {
                            this . S ( limitExpr ) ;
                        }
                        
                        return false;
                    }
                }
                else
                {
                    this.y(ResultInfo.Partial);
                    this.S(criteria);
                    
                    if ( offsetExpr != null )
                    {
                        this . S ( offsetExpr ) ;
                    }
                    
                    if ( limitExpr != null )
                    {
                        this . S ( limitExpr ) ;
                    }
                    
                    return false;
                }
            }
            else
            {
                return base . CanPushJoinCriteria ( expression ) ;
            }
        }

        protected internal override bool CanPushJoin(SqlJoin join)
        {
            // A joined table with a ProjectionSpec is handed to S without passing
            // ResultInfo.Partial to y; other joins use the base rules.
            if (ProjectionSpec.r(join.GetTable(), bsn) != null)
            {
                S(join);
                return false;
            }
            else
            {
                return base.CanPushJoin(join);
            }
        }

        protected internal override bool CanPushJoinColumn(SqlColumn column)
        {
            // Formula columns inside a join are kept on the client together with
            // ResultInfo.Partial.
            if ( column is SqlFormulaColumn )
            {
                this.y(ResultInfo.Partial);
                this.S(column);
                
                return false;
            }
            
            return base . CanPushJoinColumn ( column ) ;
        }
    }
}
