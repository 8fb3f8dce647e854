/*
 * Reads one page of a SELECT from the service and turns the response into rows, carrying the
 * paging cursor between calls. ExecutePagedQuery translates the statement through QueryState and
 * picks the URL, method and body. It then runs an ApiRequestRunner with this object as the
 * response handler. ProcessPagedResponse gets each row, adds the location, payment and order-item
 * number columns, and records the row's rows@next cursor. When the page emitted no row but left a
 * cursor, that cursor is passed to the context's PageProvider through gz.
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
    internal class PagedReadRequest : SquareQueryBase, IOperationHandler, IResponseHandler
    {
        /// <summary>
        /// Cursor taken from the last row handled, including rows that are dropped; stays empty
        /// until a row arrives.
        /// </summary>
        private string nextCursor = "";
        /// <summary>
        /// Position of an item within its order, starting at 1. Rows of one order that don't arrive
        /// one after another restart at 1.
        /// </summary>
        private int orderItemNumber = 1;
        private string currentOrderId = (string)null;
        /// <summary>
        /// Set once any row reaches the context; after the request it stops the cursor from being
        /// handed to the PageProvider.
        /// </summary>
        private bool rowsEmitted = false;
        /// <summary>
        /// Copied onto every response row when the paymentid setting has a value.
        /// </summary>
        private string paymentId;

        void IOperationHandler.Execute(RequestContext context)
        {
            this.ExecutePagedQuery(context);
        }

        void IResponseHandler.nd(ResultRow row)
        {
            this.ProcessPagedResponse(row);
        }

        string IResponseHandler.nL()
        {
            return this.GetPagedResultKey();
        }

        public void ExecutePagedQuery(RequestContext context)
        {
            this.Prepare(context);
            SqlSelectStatement select = (SqlSelectStatement)this.SqlQuery.GetStatement();
            // the LIMIT goes to the service only where no condition, order or offset is left to apply to the rows
            int limit = select.GetCriteria() == null && select.GetOrderBy().Count == 0 && select.GetOffset() <= 0 ? select.GetLimit() : -1;
            string resultsSoFar = "0";
            this.paymentId = this.RequestSettings.HX("paymentid");
            this.QueryState.XJ(StatementType.SELECT);
            this.QueryState.tI();
            // A LocationId equality from the WHERE wins. Otherwise, tables using the location
            // filter take ResolveSessionId, and with neither, LocationIdValue keeps its earlier
            // value.
            string str = this.QueryState.GetLocationId();
            if (!KeywordRegistry.mK(str))
                this.LocationIdValue = str;
            else if (this.UsesLocationFilter)
                this.LocationIdValue = this.ResolveSessionId();
            // ListPayments and ListPayouts without a location answer for the main location only: they read the connection's location
            if (!this.QueryState.queryParams.Fy().Any(parameter => KeywordRegistry.vX(parameter.v, "location_id")) && (KeywordRegistry.vX(this.TableName, "Payments") || KeywordRegistry.vX(this.TableName, "Payouts")) && this.QueryState.FindIdValue() == null && !KeywordRegistry.mK(this.LocationIdValue))
                this.QueryState.queryParams.Add(new QueryParameter2("location_id", this.LocationIdValue));
            // a search sent as a POST takes its cursor in the body, not in the URL
            bool flag = !this.IsInventoryResource && !this.IsOrdersResource && !this.IsOrderItemsResource && !this.IsTeamsResource && !KeywordRegistry.vX(this.TableName, "OrderDiscounts") && !KeywordRegistry.vX(this.TableName, "OrderTaxes");
            string paymentDate;
            string endPaymentDate;
            // With a rows@next cursor and a GET table, the cursor goes into the URL. Otherwise the
            // URL is built without it, and for POST tables BuildRequestBody puts the cursor in the
            // body. Locations on v2 get the bare table URL with no query part.
            if (KeywordRegistry.mK(this.RequestSettings.HX("rows@next")) || !flag)
            {
                paymentDate = "";
                endPaymentDate = "";
                this.RequestSettings.Bm("url", KeywordRegistry.vX(this.TableName, "Locations") && KeywordRegistry.vX(this.ApiVersion, "v2") ? this.BuildUrl(this.TableName) : this.BuildUrl(this.TableName) + this.QueryState.Y());
                this.RequestSettings.Bm("PaymentDate", paymentDate);
                this.RequestSettings.Bm("EndPaymentDate", endPaymentDate);
            }
            else
                this.SetCursorUrl(this.RequestSettings.HX("rows@next"));
            // A key filter switches the path to xpathSingle and sets serverSideFilter to true.
            if (this.QueryState.hasIdFilter)
            {
                if (!KeywordRegistry.mK(this.RequestSettings.HX("xpathSingle")))
                    this.RequestSettings.Bm("xpath", this.RequestSettings.HX("xpathSingle"));
                this.RequestSettings.Bm("serverSideFilter", "true");
            }
            if (!KeywordRegistry.mK(this.RequestSettings.HX("SubRepeatElement")))
            {
                if (this.QueryState.hasIdFilter)
                    this.RequestSettings.Bm("SubRepeatElement", this.RequestSettings.HX("SubRepeatElementSingle"));
                else
                    this.RequestSettings.Bm("SubRepeatElement", this.RequestSettings.HX("SubRepeatElement"));
            }
            // The repeat element is xpath, or /json when that is empty. XPathSingle replaces it
            // when the query reads by key, for example an Orders read by Id.
            string repeatXpath = this.RequestSettings.HX("xpath");
            if (KeywordRegistry.mK(repeatXpath))
                repeatXpath = "/json";
            if (!KeywordRegistry.mK(this.RequestSettings.HX("XPathSingle")) && this.QueryState.hasIdFilter)
                repeatXpath = this.RequestSettings.HX("XPathSingle");
            this.RequestSettings.Bm("locationID", this.LocationIdValue);
            this.RequestSettings.Bm("repeatElementXpath", repeatXpath);
            this.RequestSettings.Bm("resultsSoFar", resultsSoFar);
            this.RequestSettings.Bm("limit", limit.ToString());
            // The negated test sends POST for inventory, orders, order items, discounts and taxes,
            // and for Teams only without a key filter. A Teams read by key, and every other table,
            // use GET.
            if (!(!this.IsInventoryResource && !this.IsOrdersResource && (!this.IsOrderItemsResource && (!this.IsTeamsResource || this.QueryState.hasIdFilter)) && (!KeywordRegistry.vX(this.TableName, "OrderDiscounts") && !KeywordRegistry.vX(this.TableName, "OrderTaxes"))))
            {
                this.RequestSettings.Bm("RequestType", "POST");
                this.RequestSettings.Bm("PostData", this.QueryState.BuildRequestBody(this.LocationIdValue, this.RequestSettings.HX("rows@next")));
            }
            else
                this.RequestSettings.Bm("RequestType", "GET");
            this.MapElements("other:OutputName", "other:xpath", repeatXpath);
            this.RequestContext.vR((IOperationHandler)new ApiRequestRunner(), this.RequestSettings, (IResponseHandler)this);
            // The cursor is passed on only when no row was emitted, for example a customerCards
            // page whose rows all lacked ID and CardBrand.
            if (KeywordRegistry.mK(this.nextCursor) || this.rowsEmitted)
                return;
            ((PageProvider)context.Hy("PageProvider")).gz(this.nextCursor);
        }

        /// <summary>
        /// Appends the cursor with &amp; when Y already holds a ?, else with ?: ...?begin_time=x
        /// gives ...&amp;cursor=abc, and a bare path gives ?cursor=abc.
        /// </summary>
        private void SetCursorUrl(string cursor)
        {
            string url = this.BuildUrl(this.TableName);
            string query = this.QueryState.Y();
            this.RequestSettings.Bm("url", url + query + (query.Contains("?") ? "&" : "?") + "cursor=" + cursor);
        }

        public void ProcessPagedResponse(ResultRow row)
        {
            // Inventory rows are rebuilt. Each column's value is read under changes_<type>_<name>,
            // so a Quantity column of an adjustment reads changes_adjustment_quantity, and Type
            // reads changes_type. Indexes follow ColumnMetadata order.
            if (this.IsInventoryResource)
            {
                SettingsDictionary columnIndexes = new SettingsDictionary();
                ChangeValueList values = new ChangeValueList();
                int index = 0;
                foreach (ColumnInfo columnInfo in this.ColumnMetadata.Y())
                {
                    columnIndexes.a(columnInfo.GetColumnName().ToLower(), (object)index++);
                    string str = !KeywordRegistry.vX(columnInfo.GetColumnName(), "Type") ? "changes_" + row.HX("changes_type").ToLower() + "_" + KeywordRegistry.vC(columnInfo.GetExtraInfo("other:internalname"), columnInfo.GetColumnName()) : "changes_type";
                    string value = row.HX(str.ToLower());
                    values.Add((object)value);
                }
                string cursor = row.HX("rows@next");
                // rows@next is added as one more column after the metadata columns, so the cursor
                // stays on the rebuilt row.
                if (!KeywordRegistry.mK(cursor))
                {
                    columnIndexes.a("rows@next", (object)index);
                    values.Add((object)cursor);
                }
                // Hc gets the name-to-index map and Hm gets the values, both in the same order.
                this.RequestContext.Hm().Hc(columnIndexes);
                this.RequestContext.Hm().Hm(values);
            }
            if (!KeywordRegistry.mK(this.paymentId))
                row.Bm("paymentid", this.paymentId);
            // locationID is added only for location-scoped tables other than inventory and teams.
            if (this.IsLocationsResource && !this.IsInventoryResource && !this.IsTeamsResource)
                row.Bm("locationID", this.LocationIdValue);
            // Consecutive rows with OrderId A, A, B get OrderItemNumber 1, 2, 1.
            if (this.IsOrderItemsResource)
            {
                if (KeywordRegistry.mK(this.currentOrderId))
                    this.currentOrderId = row.HX("OrderId");
                else if (KeywordRegistry.vX(this.currentOrderId, row.HX("OrderId")))
                    ++this.orderItemNumber;
                else
                {
                    this.currentOrderId = row.HX("OrderId");
                    this.orderItemNumber = 1;
                }
                row.Bm("OrderItemNumber", KeywordRegistry.mr(this.orderItemNumber));
            }
            // A customerCards row with no ID and no CardBrand is not emitted, but its cursor is
            // still recorded just above.
            bool flag = KeywordRegistry.vX(this.TableName, "customerCards") && KeywordRegistry.mK(row.HX("ID")) && KeywordRegistry.mK(row.HX("CardBrand"));
            this.nextCursor = row.HX("rows@next");
            if (flag)
                return;
            this.rowsEmitted = true;
            this.RequestContext.AJ();
        }

        /// <summary>
        /// Returns null, so the nL call gets no page key.
        /// </summary>
        public string GetPagedResultKey()
        {
            return (string)null;
        }
    }
}
