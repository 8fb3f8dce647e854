/*
 * Turns a parsed SQL statement into the service's request: URL query parameters, a cached URL
 * template and, for POST searches, a JSON body. WHERE conditions come through QJ and dB, which
 * push supported comparisons into queryParams or the body and report whether the rows still need
 * checking. tI then narrows reads by key, and tc picks the template from StatementCache and
 * appends the parameters. BuildRequestBody adds location, cursor and ids to the body. hasIdFilter,
 * locationId and queryParams are filled here and read afterwards by the request classes.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Security.Cryptography;
using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;

namespace SquareConnector
{
    internal class QueryTranslator : StatementTranslatorBase
    {
        /// <summary>
        /// beginTime and endTime are parsed from the begin_time and end_time parameters by
        /// ApplyLimitAndScanParameters.
        /// </summary>
        private DateTimeValue beginTime = (DateTimeValue)null;
        private DateTimeValue endTime = (DateTimeValue)null;
        /// <summary>
        /// Parameter name that marks a read by key; compared with each parameter's v.
        /// </summary>
        private string idColumn = "id";
        private bool isOrdersTable = false;
        private bool isInventoryChanges = false;
        /// <summary>
        /// True for a read by key: an id parameter was found, or a template of more than one part
        /// used a parameter. The request classes pick single-object paths from it.
        /// </summary>
        public bool hasIdFilter = false;
        /// <summary>
        /// Only the value 1 turns the LIMIT into a limit parameter; it is set through SetFetchMode.
        /// </summary>
        private int fetchMode;
        private bool hasDateFilter = false;
        /// <summary>
        /// Inventory equalities from dB and each BuildRequestBody call write into this one body, so
        /// BuildRequestBody adds to what is already there.
        /// </summary>
        private JsonBuilder requestBody = new JsonBuilder();
        /// <summary>
        /// Public because PagedReadRequest reads it and adds location_id to it.
        /// </summary>
        public ResultList<QueryParameter2> queryParams = new ResultList<QueryParameter2>();
        /// <summary>
        /// The value of a LocationId equality; cleared when tI removes that filter.
        /// </summary>
        private string locationId;

        public QueryTranslator()
        {
        }

        /// <summary>
        /// dnj, y and dnk hold the statement, the table's column metadata and the statement kind
        /// that every later step reads.
        /// </summary>
        public QueryTranslator(SqlStatement statement, TableMetadata metadata, StatementType statementType)
        {
            this.dnj = statement;
            base.y = metadata;
            this.dnk = statementType;
        }

        public override void tI()
        {
            // v holds the table name for tc, dB and BuildRequestBody.
            this.v = this.dnj.GetTableName();
            // InventoryChanges gets a fresh body before base.tI runs.
            if (KeywordRegistry.vX(this.v, "InventoryChanges"))
            {
                this.isInventoryChanges = true;
                this.requestBody = new JsonBuilder();
            }
            base.tI();
            StatementCache.Load();
            // a read by key goes to the object's own path (the orders' to batch-retrieve), which takes no other filter: those are
            // checked on the rows; a filter on a list column, which the rows can't check, reads the list and the key is checked
            if (this.dnk == StatementType.SELECT && StatementCache.Statements.T(this.v.ToLower())?.T(TypeMapper.StatementCacheKey(this.dnk))?.Length > 1 && this.Filters.Fy().Any(this.IsKey))
            {
                // Runs only when the table has more than one cached template for this statement
                // kind and at least one key filter. list is true when some non-key filter is on a
                // column with other:aggregate; then the key filters are removed, otherwise every
                // non-key filter is. For Orders with Id = 'a' AND State = 'OPEN', and State plain,
                // State is dropped.
                bool list = this.Filters.Fy().Any(filter => !this.IsKey(filter) && !KeywordRegistry.mK(base.y.j(filter.Criteria.GetResolvedLeftName()).GetExtraInfo("other:aggregate")));
                foreach (FilterExpression filter in this.Filters.Fy().Where(filter => this.IsKey(filter) == list).ToArray())
                {
                    // Each removed filter also loses its URL parameters, found by URL name, and
                    // sets Supported to false.
                    this.Filters.Remove(filter);
                    this.Supported = false;
                    string name = this.GetUrlParameterName(base.y.j(filter.Criteria.GetResolvedLeftName()));
                    foreach (QueryParameter2 parameter in this.queryParams.Fy().Where(parameter => KeywordRegistry.vX(parameter.v, name)).ToArray())
                        this.queryParams.Remove(parameter);
                    // Once its filter is removed, GetLocationId returns null, so PagedReadRequest
                    // falls back to its other location sources.
                    if (KeywordRegistry.vX(name, "LocationId"))
                        this.locationId = null;
                }
            }
        }

        /// <summary>
        /// Columns marked as keys in the metadata count, and so does any column named OrderId.
        /// </summary>
        private bool IsKey(FilterExpression filter)
        {
            return base.y.j(filter.Criteria.GetResolvedLeftName()).GetIsKey() || KeywordRegistry.vX(filter.Criteria.GetResolvedLeftName(), "OrderId");
        }

        /// <summary>
        /// SELECT fills a template with the parameters, INSERT uses the base b helper, and UPDATE
        /// and DELETE use the template plus the aa suffix. Any other statement kind returns an
        /// empty string.
        /// </summary>
        public override string tc()
        {
            string str = "";
            StatementCache.Load();
            // strArray holds the table's templates for this statement kind; orders reads by id use
            // the one at index 1.
            string[] strArray = StatementCache.Statements.T(this.v.ToLower()).T(TypeMapper.StatementCacheKey(this.dnk));
            this.isOrdersTable = KeywordRegistry.vX(this.v, "Orders") || KeywordRegistry.vX(this.v, "OrderItems") || KeywordRegistry.vX(this.v, "OrderDiscounts") || KeywordRegistry.vX(this.v, "OrderTaxes");
            if (this.dnk == StatementType.SELECT)
            {
                // The limit and the default begin_time are added first, so that oa and aa see
                // them.
                this.ApplyLimitAndScanParameters();
                str = TypeMapper.oa(this.queryParams, strArray);
                // the object's own path (a value in it) answers with the single object
                this.hasIdFilter |= strArray.Length > 1 && this.queryParams.Fy().Any(parameter => parameter.Used);
                if (this.isOrdersTable)
                {
                    // Each id parameter (for Orders) or orderid parameter (for the other orders
                    // tables) rebuilds the result from template 1 with oc, and no aa suffix is
                    // added. Orders WHERE Id = 'a' therefore goes to the template at index 1.
                    for (int index = 0; index < this.queryParams.FB(); ++index)
                    {
                        string paramName = this.queryParams.uw(index).v;
                        if (KeywordRegistry.vX(this.v, "Orders") && KeywordRegistry.vX(paramName, "id"))
                            str = TypeMapper.oc(this.queryParams, strArray[1]);
                        else if (!KeywordRegistry.vX(this.v, "Orders") && KeywordRegistry.vX(paramName, "orderid"))
                            str = TypeMapper.oc(this.queryParams, strArray[1]);
                    }
                }
                else
                    str += TypeMapper.aa(this.queryParams);
            }
            else if (this.dnk != StatementType.DELETE && this.dnk != StatementType.UPDATE)
            {
                if (this.dnk == StatementType.INSERT)
                    str = StatementTranslatorBase.b(this.dnm, strArray, true);
            }
            else
                str = TypeMapper.oa(this.queryParams, strArray) + TypeMapper.aa(this.queryParams);
            return str;
        }

        /// <summary>
        /// Only And trees are walked. Both sides are translated before the &amp;&amp; is evaluated,
        /// so the right side is pushed even when the left one fails, and true needs both. Any other
        /// operator translates nothing and returns false.
        /// </summary>
        public override bool QJ(SqlExpression expression, ResultList<FilterExpression> filters, bool option)
        {
            if (expression is SqlCondition)
            {
                SqlCondition sqlCondition = (SqlCondition)expression;
                SqlLogicalOperator logicOp = sqlCondition.GetLogicOp();
                bool flag1 = false;
                bool flag2 = false;
                if (logicOp == SqlLogicalOperator.And)
                {
                    flag1 = this.QJ(sqlCondition.GetLeft(), filters, option);
                    flag2 = this.QJ(sqlCondition.GetRight(), filters, option);
                }
                return flag2 && flag1;
            }
            return base.QJ(expression, filters, option);
        }

        /// <summary>
        /// Returns true only when the service alone applies the condition.
        /// </summary>
        public override bool dB(ComparisonType comparison, ExpressionValue left, ExpressionValue right, bool option)
        {
            string columnName = left.no().GetColumnName();
            string value = right.nX();
            // an UPDATE or DELETE takes only a key's equality (the rows' other conditions are checked on the rows read first)
            // a column's second condition (Id = 1 AND Id = 2) is checked on the rows
            bool flag = (this.dnk == StatementType.DELETE || this.dnk == StatementType.UPDATE ? comparison == ComparisonType.EQUAL && left.no().GetIsKey() : this.IsOperatorSupported(comparison, left.no()))
                && !this.Filters.Fy().Any(taken => KeywordRegistry.vX(taken.Criteria.GetResolvedLeftName(), columnName));
            if (flag)
            {
                // CreatedAt becomes begin_time and end_time parameters instead of a column
                // parameter.
                if (KeywordRegistry.vX(columnName, "CreatedAt"))
                {
                    this.hasDateFilter = true;
                    if (comparison == ComparisonType.EQUAL)
                    {
                        // For an equality both bounds come from one object: E(2) is applied to the
                        // same date that already had E(-1).
                        DateTimeValue date = DateTimeValue.b(value, false, true);
                        date.E(-1);
                        this.queryParams.Add(new QueryParameter2("begin_time", date.gm("")));
                        date.E(2);
                        this.queryParams.Add(new QueryParameter2("end_time", date.gm("")));
                    }
                    else if (comparison == ComparisonType.SMALLER)
                    {
                        // A < bound later than now is refused with an error showing the table, the
                        // current date and the query's date.
                        DateTimeValue date1 = DateTimeValue.b(value, false, true);
                        DateTimeValue date2 = DateTimeValue.e();
                        if (date1.k(date2) > 0)
                            throw ErrorFactory.s("", "You are trying to query a date in the future, which is invalid for the table [{0}]: \nYour query\t\t: {2} \nCurrent Date\t: {1}", new object[3]
              {
                (object) this.v,
                (object) date2.gm("dd-MM-yyyy HH:mm:ss"),
                (object) date1.gm("")
              });
                        this.queryParams.Add(new QueryParameter2("end_time", DateTimeValue.b(value, false, true).gm("")));
                    }
                    else if (comparison == ComparisonType.SMALLER_EQUAL)
                    {
                        // The future check uses the value as given, while end_time comes from a
                        // third parse after E(1).
                        DateTimeValue date1 = DateTimeValue.b(value, false, true);
                        DateTimeValue date2 = DateTimeValue.e();
                        DateTimeValue date3 = DateTimeValue.b(value, false, true);
                        if (date1.k(date2) > 0)
                            throw ErrorFactory.s("", "You are trying to query a date in the future, which is invalid for the table [{0}]: \nYour query\t\t: {2} \nCurrent Date\t: {1}", new object[3]
              {
                (object) this.v,
                (object) date2.gm("dd-MM-yyyy HH:mm:ss"),
                (object) date1.gm("")
              });
                        date3.E(1);
                        this.queryParams.Add(new QueryParameter2("end_time", date3.gm("")));
                    }
                    else if (comparison == ComparisonType.BIGGER)
                    {
                        // > uses the value as given for begin_time; >= first applies E(-1).
                        this.queryParams.Add(new QueryParameter2("begin_time", DateTimeValue.b(value, false, true).gm("")));
                    }
                    else if (comparison == ComparisonType.BIGGER_EQUAL)
                    {
                        DateTimeValue date = DateTimeValue.b(value, false, true);
                        date.E(-1);
                        this.queryParams.Add(new QueryParameter2("begin_time", date.gm("")));
                    }
                }
                else
                {
                    // The parameter name comes from GetUrlParameterName and is lowercased when it
                    // is added.
                    string str = this.GetUrlParameterName(base.y.j(columnName));
                    if (comparison == ComparisonType.EQUAL)
                    {
                        // Inventory equalities go into the body's array at index 0 instead of the
                        // URL.
                        if (this.isInventoryChanges)
                            this.requestBody.i("/json/" + str + "[0]", value, FieldTypes<FieldType>.A);
                        else if (KeywordRegistry.vX(str, "LocationId"))
                        {
                            this.locationId = value;
                            this.queryParams.Add(new QueryParameter2(str.ToLower(), value));
                        }
                        else
                            this.queryParams.Add(new QueryParameter2(str.ToLower(), value));
                    }
                    // IN adds one parameter per value under the same name: Status IN ('A','B')
                    // gives status=A and status=B.
                    if (comparison == ComparisonType.IN && !this.isInventoryChanges)
                    {
                        foreach (string item in right.nK().Fy())
                            this.queryParams.Add(new QueryParameter2(str.ToLower(), item));
                    }
                }
            }
            // the service's dates are a window around the condition's, so the rows are checked against it
            return flag && !KeywordRegistry.vX(columnName, "CreatedAt");
        }

        /// <summary>
        /// The operator's av code has to occur within the column's other:supportedOperators extra
        /// info.
        /// </summary>
        private bool IsOperatorSupported(ComparisonType comparison, ColumnInfo column)
        {
            string oqsVal = TypeMapper.av(comparison);
            return KeywordRegistry.vC(column.GetExtraInfo("other:supportedOperators"), "").Contains(oqsVal);
        }

        /// <summary>
        /// With fetchMode 1 the LIMIT is sent first. The scan then sets hasIdFilter and the date
        /// fields, stopping at the first id parameter, so date parameters after it are not read.
        /// </summary>
        private void ApplyLimitAndScanParameters()
        {
            if (this.fetchMode == 1)
            {
                int limit = ((SqlSelectStatement)this.dnj).GetLimit();
                if (limit != -1)
                    this.queryParams.Add(new QueryParameter2("limit", KeywordRegistry.mr(limit)));
            }
            bool flag1 = false;
            bool flag2 = false;
            foreach (QueryParameter2 parameter in this.queryParams.Fy())
            {
                if (KeywordRegistry.vX(parameter.v, this.idColumn))
                {
                    this.hasIdFilter = true;
                    break;
                }
                if (KeywordRegistry.vX(parameter.v, "begin_time"))
                {
                    flag1 = true;
                    this.beginTime = DateTimeValue.i(parameter.L);
                }
                else if (KeywordRegistry.vX(parameter.v, "end_time"))
                {
                    flag2 = true;
                    this.endTime = DateTimeValue.i(parameter.L);
                }
            }
            // the payments', refunds' and payouts' lists without a begin_time answer for the last year only: they are read from the earliest time
            if (!flag1 && !this.hasIdFilter && (KeywordRegistry.vX(this.v, "Payments") || KeywordRegistry.vX(this.v, "Refunds") || KeywordRegistry.vX(this.v, "Payouts")))
                this.queryParams.Add(new QueryParameter2("begin_time", "2000-01-01T00:00:00Z"));
        }

        public string GetLocationId()
        {
            return this.locationId;
        }

        /// <summary>
        /// Uses other:urlParameterName when the column has it, else the column name.
        /// </summary>
        private string GetUrlParameterName(ColumnInfo column)
        {
            return KeywordRegistry.mK(column.GetExtraInfo("other:urlParameterName")) ? column.GetColumnName() : column.GetExtraInfo("other:urlParameterName");
        }

        /// <summary>
        /// Adds location, cursor and ids to the shared requestBody and returns its JSON. Each call
        /// writes onto whatever the body already holds.
        /// </summary>
        public string BuildRequestBody(string location, string cursor)
        {
            bool flag;
            if (KeywordRegistry.vX(this.v, "InventoryChanges"))
            {
                // location_ids is added only when the body doesn't already name one, for example
                // from a location equality written by dB.
                flag = this.requestBody.ToString().Contains("location_ids");
                if (!flag && !KeywordRegistry.mK(location))
                    this.requestBody.i("/json/location_ids[0]", location, FieldTypes<FieldType>.A);
                if (!KeywordRegistry.mK(cursor))
                    this.requestBody.i("/json/cursor", cursor, FieldTypes<FieldType>.A);
            }
            else if (this.isOrdersTable)
            {
                // the WHERE's locations where it names them, else the request's location (where there is one)
                flag = this.requestBody.ToString().Contains("location_ids") || this.queryParams.Fy().Any(parameter => KeywordRegistry.vX(parameter.v, "LocationId"));
                if (!flag && !KeywordRegistry.mK(location))
                    this.requestBody.i("/json/location_ids[0]", location, FieldTypes<FieldType>.A);
                if (!KeywordRegistry.mK(cursor))
                    this.requestBody.i("/json/cursor", cursor, FieldTypes<FieldType>.A);
                // Id and OrderID parameters fill order_ids from index 0, and LocationId parameters
                // fill location_ids the same way: OrderId IN ('a','b') gives order_ids [a, b].
                int orders = 0, locations = 0;
                for (int index = 0; index < this.queryParams.FB(); ++index)
                {
                    string paramName = this.queryParams.uw(index).v;
                    flag = KeywordRegistry.vX(paramName, "Id") || KeywordRegistry.vX(paramName, "OrderID");
                    if (flag)
                        this.requestBody.i("/json/order_ids[" + KeywordRegistry.mr(orders++) + "]", this.queryParams.uw(index).L, FieldTypes<FieldType>.A);
                    else if (KeywordRegistry.vX(paramName, "LocationId"))
                        this.requestBody.i("/json/location_ids[" + KeywordRegistry.mr(locations++) + "]", this.queryParams.uw(index).L, FieldTypes<FieldType>.A);
                }
            }
            else if (KeywordRegistry.vX(this.v, "Teams"))
            {
                // Teams build a search filter: a Status parameter sets query/filter/status, and
                // each location_ids parameter takes the next filter/location_ids slot. No default
                // location is added.
                if (!KeywordRegistry.mK(cursor))
                    this.requestBody.i("/json/cursor", cursor, FieldTypes<FieldType>.A);
                int locations = 0;
                for (int index = 0; index < this.queryParams.FB(); ++index)
                {
                    string paramName = this.queryParams.uw(index).v;
                    if (KeywordRegistry.vX(paramName, "Status"))
                        this.requestBody.i("/json/query/filter/status", this.queryParams.uw(index).L, FieldTypes<FieldType>.A);
                    if (KeywordRegistry.vX(paramName, "location_ids"))
                        this.requestBody.i("/json/query/filter/location_ids[" + KeywordRegistry.mr(locations++) + "]", this.queryParams.uw(index).L, FieldTypes<FieldType>.A);
                }
            }
            return this.requestBody.ToString();
        }

        public void SetFetchMode(int mode)
        {
            this.fetchMode = mode;
        }

        /// <summary>
        /// Returns the first parameter named by idColumn, or null when there is none.
        /// PagedReadRequest adds location_id only when this returns null.
        /// </summary>
        public string FindIdValue()
        {
            string str = (string)null;
            foreach (QueryParameter2 parameter in this.queryParams.Fy())
            {
                if (KeywordRegistry.vX(parameter.v, this.idColumn))
                {
                    str = parameter.L;
                    break;
                }
            }
            return str;
        }
    }
}
