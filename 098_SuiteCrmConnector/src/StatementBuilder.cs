/*
 * Turns one parsed SQL statement into the method name and ordered parameter list of a service
 * call: get_entry_list or get_entry for SELECT, and set_entry for INSERT, UPDATE and DELETE.
 * SetModule must run first, since module_name and the table prefix of the query come from it;
 * BuildParameters then dispatches on Kind. CanPushDown decides which parts of the WHERE the
 * service can take, and on the way may switch a SELECT to get_entry or set idParameter for UPDATE
 * and DELETE. The pushable parts are written by AppendCriteria as SQL text in the query parameter.
 */
using System;
using Sql=EvdeFen.Sql;

namespace SuiteCrmConnector {
    internal class StatementBuilder: WW {
        protected internal EvdeFen.Sql.StatementType Kind;

        /// <summary>
        /// tableName, set through ResolveTableName, prefixes every column in the query text;
        /// moduleName is what module_name carries.
        /// </summary>
        private string moduleName;
        private string tableName;
        private ColumnInfoList columnInfos=null;
        /// <summary>
        /// Set by CanPushDown when an UPDATE or DELETE filters on the key with =; the set_entry
        /// builders for UPDATE and DELETE refuse to run without it.
        /// </summary>
        private ApiParameter idParameter=null;

        protected internal Sql.SqlStatement statement=null;

        /// <summary>
        /// Changed to get_entry by CanPushDown and to set_entry by the set_entry builders; once it
        /// reads get_entry, CanPushDown rejects everything.
        /// </summary>
        public string methodName="get_entry_list";

        /// <summary>
        /// The caller serializes this list in order, so the order of the Add calls is the order of
        /// arguments in the request.
        /// </summary>
        public StringList<ApiParameter> parameters=new StringList<ApiParameter>();

        /// <summary>
        /// Written into max_results for get_entry_list; AddSelectParameters puts it back to 100
        /// when the WHERE is not fully pushed.
        /// </summary>
        public int pageSize=100;

        public bool hasOrder=true;

        /// <summary>
        /// Stays true when there is no WHERE; otherwise BuildSelect sets it to the result of
        /// CanPushDown.
        /// </summary>
        public bool hasCriteria=true;

        protected internal StringList<qfy> unsupportedExpressions=new StringList<qfy>();

        public StatementBuilder(Sql.SqlStatement statement, ColumnInfoList columnInfos, EvdeFen.Sql.StatementType kind)
        {
            this.statement=statement;

            this.columnInfos=columnInfos;

            this.Kind=kind;
        }

        /// <summary>
        /// Must be called before BuildParameters or CanPushDown builds any parameter.
        /// </summary>
        public void SetModule(string module)
        {
            this.ResolveTableName(module);

            this.moduleName=module;
        }

        public StringList<qfy> GetUnsupportedExpressions()
        {
            StringList<qfy> expressions=this.unsupportedExpressions;

            return expressions;
        }

        /// <summary>
        /// Returns whether the expression can be sent to the service. Anything it rejects is added
        /// to unsupportedExpressions for local filtering. An equality on the key column that every
        /// row must meet (no OR above it) switches a SELECT to get_entry.
        /// </summary>
        public bool CanPushDown(Sql.SqlExpression expression)
        {
            // When methodName is already get_entry, every expression reaching here is rejected,
            // since that method takes no further condition.
            bool cond=StringUtil.lp(methodName,"get_entry");

            if(!cond) {
                cond=!(expression is Sql.SqlCondition);

                if(!cond) {
                    Sql.SqlCondition condition=(Sql.SqlCondition)expression;

                    cond=!(condition.GetLogicOp()==Sql.SqlLogicalOperator.And)&&!(condition.GetLogicOp()==Sql.SqlLogicalOperator.Or);

                    if(!cond) {
                        // Both sides are always checked; a rejected AND or OR is recorded as a whole,
                        // in addition to any rejected side.
                        bool pushed=this.CanPushDown(condition.GetLeft())&this.CanPushDown(condition.GetRight());

                        cond=pushed;

                        if(!cond) {
                            this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));
                        }

                        return pushed;
                    }
                }
                else {
                    cond=!(expression is Sql.SqlCriteria);

                    if(!cond) {
                        Sql.SqlCriteria criteria=(Sql.SqlCriteria)expression;

                        lu column=new lu();

                        lu operand=new lu();

                        // A criteria that ConnectionHelper.J does not accept, or whose column info
                        // comes back null, is rejected.
                        cond=!ConnectionHelper.J(criteria,(lq)column,(lq)operand,this.columnInfos,criteria.GetOperator(),"");

                        if(!cond) {
                            Sql.ColumnInfo info=column.GO();

                            cond=!(info==null);

                            if(!cond) {
                                this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                                return false;
                            }

                            // Custom fields and relate columns are never sent to the service.
                            cond=!StringUtil.lM(info.GetExtraInfo("other:isCustomField"),false)&&!StringUtil.lp(info.GetExtraInfo("other:apiType"),"relate");

                            if(!cond) {
                                this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                                return false;
                            }

                            string value=operand.y;

                            string op=criteria.GetOperatorAsString();

                            // A key inside an OR (or under one) does not hold for every row, so
                            // it goes into the query as any other column (and names no entry to write).
                            cond=!info.GetIsKey()||!this.HoldsForEveryRow(this.statement.GetCriteria(),expression);

                            if(!cond) {
                                // For SELECT only = on the key is pushed, and it replaces whatever
                                // parameters were built so far with module_name and id for
                                // get_entry.
                                cond=!(this.Kind==EvdeFen.Sql.StatementType.SELECT);

                                if(!cond) {
                                    cond=StringUtil.lp("=",op);

                                    if(!cond) {
                                        this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                                        return false;
                                    }

                                    this.methodName="get_entry";

                                    // The Clear also drops the module_name that BuildParameters
                                    // added first, which is why module_name is added again here.
                                    this.parameters.Clear();

                                    this.parameters.Add(new ApiParameter("module_name",this.moduleName));

                                    this.parameters.Add(new ApiParameter("id",value));

                                    // get_entry takes no other condition and no OFFSET: where the WHERE
                                    // holds more than the key, or the query has an OFFSET, the whole
                                    // WHERE is applied to the entry's row.
                                    if(StringUtil.lJ(this.C(this.statement),0)>0) {
                                        this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                                        return false;
                                    }

                                    // True only when the key equality is the whole WHERE. When it
                                    // is one side of an AND, the false return makes the caller
                                    // record the AND, and the other side is rejected because the
                                    // method is now get_entry. Example: WHERE id = 'x' AND name =
                                    // 'y' still calls get_entry, and both conditions are applied
                                    // to the returned row.
                                    return this.statement.GetCriteria()==expression;
                                }
                                else {
                                    // For INSERT, or for an UPDATE or DELETE whose key is compared
                                    // with another operator, nothing is recorded and the criteria
                                    // counts as pushed.
                                    cond=this.Kind!=EvdeFen.Sql.StatementType.DELETE&&!(this.Kind==EvdeFen.Sql.StatementType.UPDATE)||!StringUtil.lp("=",op);

                                    if(!cond) {
                                        // Only an equality on the key names the record of an UPDATE
                                        // or DELETE; an empty id is refused here.
                                        cond=!StringUtil.sk(value);

                                        if(!cond) {
                                            string errorId="";

                                            string message="ID is required to {0} the {1} table";

                                            object[] args=new object[]{this.Kind,this.moduleName};

                                            throw ErrorMessageCatalog.CreateError(errorId,message,args);
                                        }

                                        // The id becomes a {"name":"id","value":...} pair, ready
                                        // to join name_value_list.
                                        this.idParameter=new ApiParameter("id",value,JsonFormatOptions<JsonFormatKind>.l);

                                        this.idParameter.SetNameValueFlags(true);
                                    }
                                }
                            }
                            else {
                                // A non-key column is pushed only when its
                                // other:supportedoperations info names this statement kind.
                                cond=info.GetExtraInfo("other:supportedoperations").Contains(SuiteCrmOperation.GetStatementName(this.Kind));

                                if(!cond) {
                                    this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                                    return false;
                                }
                            }
                        }
                        else {
                            this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                            return false;
                        }
                    }
                    else {
                        // A NOT or EXISTS is applied to the rows.
                        this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                        return false;
                    }
                }
            }
            else {
                this.unsupportedExpressions.Add(new qfy(expression,Sql.OperationRank.Where));

                return false;
            }

            return true;
        }

        /// <summary>
        /// True when expression is where itself or is reached from it through AND nodes only.
        /// Example: in a AND (id = 'x' OR b) the key equality sits under an OR, so this returns
        /// false.
        /// </summary>
        private bool HoldsForEveryRow(Sql.SqlExpression where, Sql.SqlExpression expression)
        {
            Sql.SqlCondition condition=where as Sql.SqlCondition;

            return where==expression||condition!=null&&condition.GetLogicOp()==Sql.SqlLogicalOperator.And&&(this.HoldsForEveryRow(condition.GetLeft(),expression)||this.HoldsForEveryRow(condition.GetRight(),expression));
        }

        public void BuildParameters()
        {
            // module_name always goes first; for a SELECT that turns into get_entry, CanPushDown
            // clears the list and adds it again.
            this.parameters.Add(new ApiParameter("module_name",this.moduleName));

            bool cond=!(this.Kind==EvdeFen.Sql.StatementType.SELECT);

            if(!cond) {
                this.BuildSelect();
            }

            cond=!(this.Kind==EvdeFen.Sql.StatementType.INSERT);

            if(!cond) {
                this.BuildInsert();
            }

            cond=!(this.Kind==EvdeFen.Sql.StatementType.UPDATE);

            if(!cond) {
                this.BuildUpdate();
            }

            cond=!(this.Kind==EvdeFen.Sql.StatementType.DELETE);

            if(!cond) {
                this.BuildDelete();
            }
        }

        private void BuildSelect()
        {
            Sql.SqlExpression criteria=this.statement.GetCriteria();

            string query="";

            bool cond=criteria==null;

            if(!cond) {
                // CanPushDown runs before the method test below, because it is what may turn the
                // call into get_entry, which takes no query.
                this.hasCriteria=this.CanPushDown(criteria);
            }

            cond=!StringUtil.lp(this.methodName,"get_entry_list");

            if(!cond) {
                // BuildQueryString calls CanPushDown again, through AppendCriteria, on each side
                // it meets.
                query=this.BuildQueryString();

                this.parameters.Add(new ApiParameter("query",query));
            }

            this.AddSelectParameters();
        }

        /// <summary>
        /// A DELETE is sent as set_entry with deleted set to 1 on the record named by the key.
        /// methodName must be set before CanPushDown: while it still reads get_entry, CanPushDown
        /// would reject the key and idParameter would stay null.
        /// </summary>
        private void BuildDelete()
        {
            this.methodName="set_entry";

            Sql.SqlExpression criteria=this.statement.GetCriteria();

            bool cond=criteria==null;

            if(!cond) {
                this.CanPushDown(criteria);
            }

            cond=!(this.idParameter==null);

            if(!cond) {
                string errorId="";

                string message="ID is required to {0} the {1} table";

                object[] args=new object[]{"Update",this.moduleName};

                throw ErrorMessageCatalog.CreateError(errorId,message,args);
            }

            StringList<ApiParameter> values=new StringList<ApiParameter>();

            values.Add(this.idParameter);

            // Kind aja leaves the value unquoted, so the pair reads {"name":"deleted","value":1}.
            ApiParameter deleted=new ApiParameter("deleted","1",JsonFormatOptions<JsonFormatKind>.aja);

            deleted.SetNameValueFlags(true);

            values.Add(deleted);

            ApiParameter nameValueList=new ApiParameter("name_value_list",values,true);

            // QuoteValue is cleared so that the name_value_list array is sent as an array, not as
            // a quoted string.
            nameValueList.QuoteValue=false;

            this.parameters.Add(nameValueList);
        }

        /// <summary>
        /// Used by UpdateExecutor after a SELECT on the same statement, so the list is rebuilt from
        /// scratch as session, module_name, name_value_list. Kind must already be UPDATE.
        /// methodName is set before CanPushDown so that a get_entry left over from the SELECT does
        /// not make it reject the key.
        /// </summary>
        public void AddSingleUpdate(ApiParameter session)
        {
            this.methodName="set_entry";

            this.parameters.Clear();

            this.parameters.Add(session);

            Sql.SqlExpression criteria=this.statement.GetCriteria();

            bool cond=criteria==null;

            if(!cond) {
                this.CanPushDown(criteria);
            }

            cond=!(this.idParameter==null);

            if(!cond) {
                string errorId="";

                string message="ID is required to {0} the {1} table";

                object[] args=new object[]{"Update",this.moduleName};

                throw ErrorMessageCatalog.CreateError(errorId,message,args);
            }

            StringList<ApiParameter> values=this.BuildNameValueList();

            // The id pair goes last, after the column pairs.
            values.Add(this.idParameter);

            ApiParameter nameValueList=new ApiParameter("name_value_list",values,true);

            nameValueList.QuoteValue=false;

            this.parameters.Add(new ApiParameter("module_name",this.moduleName));

            this.parameters.Add(nameValueList);
        }

        /// <summary>
        /// Follows the same order as BuildDelete: set_entry first, then CanPushDown, then the
        /// idParameter check. The column pairs come from BuildNameValueList, with the id appended.
        /// </summary>
        private void BuildUpdate()
        {
            this.methodName="set_entry";

            Sql.SqlExpression criteria=this.statement.GetCriteria();

            bool cond=criteria==null;

            if(!cond) {
                this.CanPushDown(criteria);
            }

            cond=!(this.idParameter==null);

            if(!cond) {
                string errorId="";

                string message="ID is required to {0} the {1} table";

                object[] args=new object[]{"Update",this.moduleName};

                throw ErrorMessageCatalog.CreateError(errorId,message,args);
            }

            StringList<ApiParameter> values=this.BuildNameValueList();

            values.Add(this.idParameter);

            ApiParameter nameValueList=new ApiParameter("name_value_list",values,true);

            nameValueList.QuoteValue=false;

            this.parameters.Add(nameValueList);
        }

        /// <summary>
        /// INSERT needs no WHERE. For oauthtokens the list also gets new_with_id and an id value
        /// taken from StringUtil.k().
        /// </summary>
        private void BuildInsert()
        {
            this.methodName="set_entry";

            StringList<ApiParameter> values=this.BuildNameValueList();

            bool cond=!StringUtil.lp(this.moduleName,"oauthtokens");

            if(!cond) {
                values.k(this.BuildNewIdParameters());
            }

            ApiParameter nameValueList=new ApiParameter("name_value_list",values,true);

            nameValueList.QuoteValue=false;

            this.parameters.Add(nameValueList);
        }

        private StringList<ApiParameter> BuildNewIdParameters()
        {
            StringList<ApiParameter> values=new StringList<ApiParameter>();

            // Kind g leaves true unquoted: {"name":"new_with_id","value":true}.
            ApiParameter parameter=new ApiParameter("new_with_id","true",JsonFormatOptions<JsonFormatKind>.g);

            parameter.SetNameValueFlags(true);

            values.Add(parameter);

            parameter=new ApiParameter("id",StringUtil.k(),JsonFormatOptions<JsonFormatKind>.l);

            parameter.SetNameValueFlags(true);

            values.Add(parameter);

            return values;
        }

        /// <summary>
        /// Builds one name/value pair per SET or INSERT column, named by the column's
        /// other:truename info. A column whose other:supportedoperations lacks this statement kind,
        /// or the number column of bugs, raises an error. A column named id is skipped, since the
        /// key travels in idParameter or comes from BuildNewIdParameters.
        /// </summary>
        public StringList<ApiParameter> BuildNameValueList()
        {
            StringList<ApiParameter> values=new StringList<ApiParameter>();

            Sql.SqlCollection<Sql.SqlColumn> columns=this.statement.GetColumns();

            Sql.SqlCollectionEnum<Sql.SqlColumn> columnEnum=columns.GetEnumerator();

            bool cond;

            try {
                while(columnEnum.MoveNext()) {
                    Sql.SqlColumn column=columnEnum.Current;

                    lu holder=new lu();

                    ConnectionHelper.E((Sql.SqlValueExpression)column.GetValueExpr(),(lq)holder);

                    string columnName=column.GetColumnName();

                    Sql.ColumnInfo info=this.columnInfos.r(columnName);

                    string trueName=info.GetExtraInfo("other:truename");

                    cond=info.GetExtraInfo("other:supportedoperations").Contains(SuiteCrmOperation.GetStatementName(this.Kind))&&(!StringUtil.lp(this.moduleName,"bugs")||!StringUtil.lp(trueName,"number"));

                    if(!cond) {
                        string errorId="";

                        string message="The {0} operation is not supported for the [{1}] column";

                        object[] args=new object[]{SuiteCrmOperation.GetStatementName(this.Kind),columnName};

                        throw ErrorMessageCatalog.CreateError(errorId,message,args);
                    }

                    cond=!StringUtil.lp(columnName,"id");

                    if(!cond) {
                        continue;
                    }

                    int dataType=this.columnInfos.n(columnName);

                    // FormatValue removes SQL quotes and rewrites date and date-time text; the
                    // pair's own quoting then comes from the kind ConnectionHelper.Cb picks for
                    // the data type.
                    holder.y=this.FormatValue(holder.y,info);

                    ApiParameter parameter=new ApiParameter(trueName,holder.y,ConnectionHelper.Cb(dataType,JsonFormatOptions<JsonFormatKind>.l));

                    parameter.SetNameValueFlags(true);

                    values.Add(parameter);
                }
            } finally {
                cond=columnEnum==null;

                if(!cond) {
                    ((System.IDisposable)columnEnum).Dispose();
                }
            }

            return values;
        }

        /// <summary>
        /// For get_entry_list the parameters go in the order order_by, offset, select_fields,
        /// link_name_to_fields_array, max_results, deleted, favorites. get_entry gets only
        /// select_fields, link_name_to_fields_array and track_view. EntryListFetcher finds offset
        /// and max_results in the request text and relies on offset coming first.
        /// </summary>
        private void AddSelectParameters()
        {
            bool cond=!StringUtil.lp(this.methodName,"get_entry_list");

            if(!cond) {
                ApiParameter orderBy=new ApiParameter("order_by",this.BuildOrderBy());

                this.parameters.Add(orderBy);

                string offsetText="";

                // With part of the WHERE left for local filtering, a service-side offset would
                // skip rows before that filter runs. So offset is sent as 0 and the page size goes
                // back to 100, dropping any page size set from LIMIT.
                cond=!this.hasCriteria;

                if(!cond) {
                    offsetText=this.C(this.statement);
                }
                else {
                    this.pageSize=100;
                }

                // An empty offset text is sent as 0.
                ApiParameter offsetParameter=new ApiParameter("offset",StringUtil.sk(offsetText)?"0":offsetText);

                offsetParameter.QuoteValue=false;

                this.parameters.Add(offsetParameter);
            }

            ApiParameter selectFields=this.BuildSelectFields();

            this.parameters.Add(selectFields);

            ApiParameter linkNames=new ApiParameter("link_name_to_fields_array",new StringList<string>());

            linkNames.QuoteValue=false;

            this.parameters.Add(linkNames);

            cond=!StringUtil.lp(this.methodName,"get_entry_list");

            if(!cond) {
                ApiParameter maxResults=new ApiParameter("max_results",this.pageSize+"");

                maxResults.QuoteValue=false;

                this.parameters.Add(maxResults);

                // deleted 0 and favorites false go out unquoted, as do max_results and offset.
                ApiParameter deleted=new ApiParameter("deleted","0");

                deleted.QuoteValue=false;

                this.parameters.Add(deleted);

                ApiParameter favorites=new ApiParameter("favorites","false");

                favorites.QuoteValue=false;

                this.parameters.Add(favorites);
            }
            else {
                ApiParameter trackView=new ApiParameter("track_view","true");

                trackView.QuoteValue=false;

                this.parameters.Add(trackView);
            }
        }

        /// <summary>
        /// Returns value unchanged when it matches null or NULL. Otherwise a value in single quotes
        /// loses them and has doubled quotes undone; date-time (6) and date (5) values are
        /// rewritten in DateTimeFormat and DateFormat, and type 3 goes through StringUtil.sR. Only
        /// for SELECT, and never for type 3, the result is quoted again with its quotes doubled.
        /// Example: 'O''Brien' gives O'Brien for an INSERT and 'O''Brien' again for a SELECT.
        /// </summary>
        private string FormatValue(string value, Sql.ColumnInfo info)
        {
            string result;

            bool cond=!StringUtil.lp(value,null)&&!StringUtil.lp(value,"NULL");

            if(!cond) {
                result=value;
            }
            else {
                cond=!value.StartsWith("'")||!value.EndsWith("'");

                if(!cond) {
                    value=StringSlicer.y(value,1,value.Length-1).Replace("''","'");
                }

                cond=!(info.GetDataType()==6);

                if(!cond) {
                    value=DateTimeParser.t(value,false,true).u().Yj(DateTimeFormat);
                }

                cond=!(info.GetDataType()==5);

                if(!cond) {
                    value=DateTimeParser.t(value,false,true).Yj(DateFormat);
                }

                cond=!(info.GetDataType()==3);

                if(!cond) {
                    value=StringUtil.sR(value);
                }

                cond=this.Kind!=EvdeFen.Sql.StatementType.SELECT||info.GetDataType()==3;

                if(!cond) {
                    result="'"+value.Replace("'","''")+"'";
                }
                else {
                    result=value;
                }
            }

            return result;
        }

        /// <summary>
        /// SELECT * adds no field, so it sends an empty select_fields list; QuoteValue is cleared
        /// so that the list goes as an array.
        /// </summary>
        private ApiParameter BuildSelectFields()
        {
            StringList<string> fields=new StringList<string>();

            Sql.SqlCollection<Sql.SqlColumn> columns=this.statement.GetColumns();

            for(int index=0;index<columns.Size();index++) {
                Sql.SqlColumn column=columns.Get(index);

                string columnName=column.GetColumnName();

                bool cond=!StringUtil.lp(columnName,"*");

                if(!cond) {
                    continue;
                }

                string trueName=this.columnInfos.Of(columnName,"other:truename");

                fields.Add(trueName);
            }

            ApiParameter selectFields=new ApiParameter("select_fields",fields);

            selectFields.QuoteValue=false;

            return selectFields;
        }

        /// <summary>
        /// Returns an empty query for anything but a SELECT with a WHERE. The top logic kind comes
        /// from GetLogicKind, not from the root operator alone.
        /// </summary>
        public string BuildQueryString()
        {
            JsonBuilder builder=new JsonBuilder();

            bool cond=!(this.statement is Sql.SqlSelectStatement)||this.statement.GetCriteria()==null;

            if(!cond) {
                this.AppendCriteria(this.statement.GetCriteria(),builder,this.statement.GetColumns(),this.GetLogicKind(this.statement.GetCriteria(),1));
            }

            string query=builder.ToString();

            return query;
        }

        /// <summary>
        /// logicKind is 1 inside an AND and 2 inside an OR; it chooses the neutral text written for
        /// a criteria that the service cannot evaluate.
        /// </summary>
        private void AppendCriteria(Sql.SqlExpression expression, JsonBuilder builder, Sql.SqlCollection<Sql.SqlColumn> columns, int logicKind)
        {
            bool cond=!(expression is Sql.SqlCondition);

            if(!cond) {
                Sql.SqlCondition condition=(Sql.SqlCondition)expression;

                // A side that cannot be pushed is left out of the query; an OR with such a side is
                // left out whole. Parentheses and the operator are written only when both sides
                // are kept.
                bool leftPushed=this.CanPushDown(condition.GetLeft());

                bool rightPushed=this.CanPushDown(condition.GetRight());

                if(condition.GetLogicOp()==Sql.SqlLogicalOperator.Or) {
                    leftPushed=rightPushed=leftPushed&&rightPushed;
                }

                cond=!leftPushed||!rightPushed;

                if(!cond) {
                    builder.mf("(");
                }

                cond=!leftPushed;

                if(!cond) {
                    this.AppendCriteria(condition.GetLeft(),builder,columns,logicKind);
                }

                // The left side keeps the caller's logicKind; the right side takes the kind of
                // this node's operator, or 1 when a side was dropped.
                int rightKind=1;

                cond=!leftPushed||!rightPushed;

                if(!cond) {
                    builder.mf(" ");

                    switch (condition.GetLogicOp()) {
                    case EvdeFen.Sql.SqlLogicalOperator.And:
                        builder.mf("AND ");
                        rightKind=1;
                        break;
                    case EvdeFen.Sql.SqlLogicalOperator.Or:
                        builder.mf("OR ");
                        rightKind=2;
                        break;
                    }
                }

                cond=!rightPushed;

                if(!cond) {
                    this.AppendCriteria(condition.GetRight(),builder,columns,rightKind);
                }

                cond=!leftPushed||!rightPushed;

                if(!cond) {
                    builder.mf(" )");
                }
            }
            else {
                Sql.SqlCriteria criteria=expression as Sql.SqlCriteria;

                // A NOT or EXISTS is left out of the query and applied to the rows.
                if(criteria==null) {
                    return;
                }

                // A formula column becomes 1=1 in an AND and 1!=1 in an OR, which leaves the other
                // side of that operator to decide the row.
                cond=!(criteria.GetLeft() is Sql.SqlFormulaColumn)&&!(criteria.GetRight() is Sql.SqlFormulaColumn);

                if(!cond) {
                    cond=!(logicKind==1);

                    if(!cond) {
                        builder.mf("1=1");
                    }
                    else {
                        cond=!(logicKind==2);

                        if(!cond) {
                            builder.mf("1!=1");
                        }
                    }
                }
                else {
                    // A select-list alias is turned back into its column name before the column
                    // info is looked up.
                    string columnName=criteria.GetResolvedLeftName();

                    Sql.SqlCollectionEnum<Sql.SqlColumn> columnEnum=columns.GetEnumerator();

                    try {
                        while(columnEnum.MoveNext()) {
                            Sql.SqlColumn column=columnEnum.Current;

                            cond=!columnName.Equals(column.GetAlias());

                            if(!cond) {
                                columnName=column.GetColumnName();
                            }
                        }
                    } finally {
                        cond=columnEnum==null;

                        if(!cond) {
                            ((System.IDisposable)columnEnum).Dispose();
                        }
                    }

                    Sql.ColumnInfo info=this.columnInfos.r(columnName);

                    // Custom and relate columns write nothing, matching their rejection in
                    // CanPushDown.
                    cond=!StringUtil.lM(info.GetExtraInfo("other:isCustomField"),false)&&!StringUtil.lp(info.GetExtraInfo("other:apiType"),"relate");

                    if(!cond) {
                        return;
                    }

                    builder.mf("(");

                    // A column whose other:supportedoperations lacks this statement kind writes
                    // the same neutral 1=1 or 1!=1, inside the parentheses.
                    cond=info.GetExtraInfo("other:supportedoperations").Contains(SuiteCrmOperation.GetStatementName(this.Kind));

                    if(!cond) {
                        cond=!(logicKind==1);

                        if(!cond) {
                            builder.mf("1=1");
                        }
                        else {
                            cond=!(logicKind==2);

                            if(!cond) {
                                builder.mf("1!=1");
                            }
                        }
                    }
                    else {
                        columnName=info.GetExtraInfo("other:truename");

                        // The column is written as the table name, a dot and its other:truename
                        // info, followed by the upper-cased operator between spaces.
                        builder.mf(StringUtil.st(this.tableName)).mf(".").mf(columnName);

                        builder.mf(" ").mf(criteria.GetOperatorAsString().ToUpper()).mf(" ");

                        Sql.SqlExpression right=criteria.GetRight();

                        cond=!criteria.IsRightParameter();

                        // A bound parameter with a value is replaced by a literal: STRING when the
                        // column's type is 16 or columnInfos.L is false, and NUMBER for any other
                        // type.
                        if(!cond) {
                            Sql.SqlValueExpression parameter=(Sql.SqlValueExpression)criteria.GetRight();

                            cond=parameter==null||parameter.GetParameterValue()==null;

                            if(!cond) {
                                EvdeFen.Sql.SqlValueType valueType=EvdeFen.Sql.SqlValueType.STRING;

                                int dataType=16;

                                cond=!this.columnInfos.L(columnName);

                                if(!cond) {
                                    dataType=this.columnInfos.r(columnName).GetDataType();
                                }

                                cond=dataType==16;

                                if(!cond) {
                                    valueType=EvdeFen.Sql.SqlValueType.NUMBER;
                                }

                                right=new Sql.SqlValueExpression(valueType,parameter.GetParameterValueAsString());
                            }
                        }

                        cond=!CsT.A(right);

                        if(!cond) {
                            builder.mf(((Sql.SqlValueExpression)right).GetParameterName());
                        }
                        else {
                            cond=!right.IsEvaluatable();

                            if(!cond) {
                                // An evaluatable right side goes through FormatValue, which for a
                                // SELECT quotes it again.
                                builder.mf(this.FormatValue(Sql.SqlTokenizer.Quote(right.Evaluate()),info));
                            }
                            else {
                                // A list is written only for IN and NOT IN; any other right side
                                // writes nothing after the operator.
                                cond=!(right is Sql.SqlExpressionList)||criteria.GetOperator()!=Sql.ComparisonType.IN&&!(criteria.GetOperator()==Sql.ComparisonType.NOT_IN);

                                if(!cond) {
                                    this.AppendList(builder,(Sql.SqlExpressionList)right);
                                }
                            }
                        }
                    }

                    builder.mf(")");
                }
            }
        }

        /// <summary>
        /// Builds the order_by text, such as name ASC, date_entered DESC, from the other:truename
        /// of each sortable column. An order value of 0 is written ASC and any other value DESC;
        /// the text is empty without ORDER BY.
        /// </summary>
        public string BuildOrderBy()
        {
            JsonBuilder builder=new JsonBuilder();

            bool cond=!(this.statement is Sql.SqlQueryStatement);

            if(!cond) {
                Sql.SqlQueryStatement query=(Sql.SqlQueryStatement)this.statement;

                cond=query.GetOrderBy()==null;

                if(!cond) {
                    Sql.SqlCollection<Sql.SqlOrderSpec> orderBy=query.GetOrderBy();

                    int count=0;

                    Sql.SqlCollectionEnum<Sql.SqlOrderSpec> orderEnum=orderBy.GetEnumerator();

                    try {
                        while(orderEnum.MoveNext()) {
                            Sql.SqlOrderSpec order=orderEnum.Current;

                            // A position or an alias is no field of the service; the rows are sorted by it after.
                            if(!(order.GetExpr() is Sql.SqlGeneralColumn)||!this.columnInfos.L(order.GetResolvedColumnName())) {
                                continue;
                            }

                            cond=count++==0;

                            if(!cond) {
                                builder.mf(", ");
                            }

                            builder.mf(this.columnInfos.Of(order.GetResolvedColumnName(),"other:truename"));

                            builder.mf(" "+((int)order.GetOrder()==0?"ASC":"DESC"));
                        }
                    } finally {
                        cond=orderEnum==null;

                        if(!cond) {
                            ((System.IDisposable)orderEnum).Dispose();
                        }
                    }
                }
            }

            string result=builder.ToString();

            return result;
        }

        /// <summary>
        /// Writes the values of an IN list as ('a','b'), doubling quotes inside each value; items
        /// that are not value expressions are left out. For a non-empty list, U is applied at the
        /// last position, where the trailing comma sits.
        /// </summary>
        private void AppendList(JsonBuilder builder, Sql.SqlExpressionList list)
        {
            Sql.SqlExpression[] items=list.GetExprList();

            builder.mf("(");

            bool cond;

            for(int index=0;index<items.Length;index++) {
                cond=!(items[index] is Sql.SqlValueExpression);

                if(!cond) {
                    Sql.SqlValueExpression value=(Sql.SqlValueExpression)items[index];

                    string text=value.GetParameterValueAsString();

                    builder.mf("'").mf(text==null?text:text.Replace("'","''")).mf("',");
                }
            }

            cond=items.Length>0;

            if(cond) {
                builder.U(builder.w()-1,builder.w());
            }

            builder.mf(")");
        }

        /// <summary>
        /// Maps a module name to the table name used as the column prefix in the query. Modules not
        /// listed keep their own name, and employees share the users table.
        /// </summary>
        private void ResolveTableName(string module)
        {
            bool cond=!StringUtil.lp(module,"aclroles");

            if(!cond) {
                this.tableName="acl_roles";
            }
            else {
                cond=!StringUtil.lp(module,"campaignlog");

                if(!cond) {
                    this.tableName="campaign_log";
                }
                else {
                    cond=!StringUtil.lp(module,"documentrevisions");

                    if(!cond) {
                        this.tableName="document_revisions";
                    }
                    else {
                        cond=!StringUtil.lp(module,"emailaddresses");

                        if(!cond) {
                            this.tableName="email_addresses";
                        }
                        else {
                            cond=!StringUtil.lp(module,"emailtemplates");

                            if(!cond) {
                                this.tableName="email_templates";
                            }
                            else {
                                cond=!StringUtil.lp(module,"Inboundemail");

                                if(!cond) {
                                    this.tableName="inbound_email";
                                }
                                else {
                                    cond=!StringUtil.lp(module,"OutboundEmailAccounts");

                                    if(!cond) {
                                        this.tableName="outbound_email";
                                    }
                                    else {
                                        cond=!StringUtil.lp(module,"oauthkeys");

                                        if(!cond) {
                                            this.tableName="oauth_consumer";
                                        }
                                        else {
                                            cond=!StringUtil.lp(module,"oauthtokens");

                                            if(!cond) {
                                                this.tableName="oauth_tokens";
                                            }
                                            else {
                                                cond=!StringUtil.lp(module,"prospectlists");

                                                if(!cond) {
                                                    this.tableName="prospect_lists";
                                                }
                                                else {
                                                    cond=!StringUtil.lp(module,"employees");

                                                    if(!cond) {
                                                        this.tableName="users";
                                                    }
                                                    else {
                                                        cond=!StringUtil.lp(module,"trackers");

                                                        if(!cond) {
                                                            this.tableName="tracker";
                                                        }
                                                        else {
                                                            cond=!StringUtil.lp(module,"savedsearch");

                                                            if(!cond) {
                                                                this.tableName="saved_search";
                                                            }
                                                            else {
                                                                this.tableName=module;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks down the left side only, and the lowest AND or OR found on that path wins.
        /// Example: (a OR b) AND c sets 1 at the top, then 2 at the OR, and returns 2.
        /// </summary>
        private int GetLogicKind(Sql.SqlExpression expression, int kind)
        {
            bool cond=!(expression is Sql.SqlCondition);

            if(!cond) {
                Sql.SqlCondition condition=(Sql.SqlCondition)expression;

                switch (condition.GetLogicOp()) {
                case EvdeFen.Sql.SqlLogicalOperator.And:
                    kind=1;
                    break;
                case EvdeFen.Sql.SqlLogicalOperator.Or:
                    kind=2;
                    break;
                }

                return this.GetLogicKind(condition.GetLeft(),kind);
            }

            return kind;
        }

        /// <summary>
        /// Both casts assume a SELECT; EntryListFetcher treats -1 from either as absent.
        /// </summary>
        protected internal int GetLimit2()
        {
            int limit=((Sql.SqlSelectStatement)this.statement).GetLimit();

            return limit;
        }

        public int GetOffset2()
        {
            int offset=((Sql.SqlSelectStatement)this.statement).GetOffset();

            return offset;
        }

        /// <summary>
        /// The formats in which FormatValue writes date-time and date values.
        /// </summary>
        protected internal static readonly string DateTimeFormat="yyyy-MM-dd HH:mm:ss";
        protected internal static readonly string DateFormat="yyyy-MM-dd";
    }
}
