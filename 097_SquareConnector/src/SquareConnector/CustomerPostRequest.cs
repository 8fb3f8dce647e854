/*
 * Builds and sends a POST request for the statement's table, then turns each response row into an
 * output row. Execute runs SubmitCustomerRequest, which writes the URL, body, method and
 * repeat-element path into RequestSettings and hands them to an ApiRequestRunner with this object
 * as the response handler. Every returned row then reaches OnCustomerResponse through nd. The
 * customer id read before the request is kept in a field, so that each customercards response row
 * can carry it.
 */
using System;
using System.Data.Common;
using System.Security.Cryptography;
using EvdeFen.Sql;
namespace SquareConnector
{
	internal class CustomerPostRequest : SquareQueryBase, IResponseHandler, IOperationHandler
	{

		/// <summary>
		/// Set only for customercards, before the request is sent, and copied onto each response
		/// row; for other tables it stays null.
		/// </summary>
		private string customerId = (string)null;

		void IOperationHandler.Execute(RequestContext context)
		{
			this.SubmitCustomerRequest(context);
		}

		void IResponseHandler.nd(ResultRow row)
		{
			this.OnCustomerResponse(row);
		}

		string IResponseHandler.nL()
		{
			return this.GetCustomerPageKey();
		}

		public void SubmitCustomerRequest(RequestContext context)
		{
			this.Prepare(context);
			this.ValidatePinRequired();
			// When ConditionalStep.tX rejects the context's Hc value, a new ConditionalStep over
			// this object is passed to context.Hu, and the method returns before any request
			// setting is written.
			if (!ConditionalStep.tX(context.Hc()))
			{
				context.Hu((IOperationHandler)new ConditionalStep(this, true));
				return;
			}
			// The translator's tI step runs before Y is read for the URL's query part.
			this.QueryState.tI();
			string str1 = this.BaseUrl() + this.QueryState.Y();
			this.RequestSettings.Bm("url", str1);
			this.RequestSettings.Bm("postdata", this.BuildBody());
			this.RequestSettings.Bm("requesttype", "POST");
			// The steps below may write repeatElementXpath again: customercards, and any table
			// with XpathForInsert set, take XpathForInsert, and the last write wins.
			if ((KeywordRegistry.vX(this.TableName, "Customers") || KeywordRegistry.vX(this.TableName, "Refunds")) && !KeywordRegistry.mK(this.RequestSettings.HX("XPathSingle")))
				this.RequestSettings.Bm("repeatElementXpath", this.RequestSettings.HX("XPathSingle"));
			if (KeywordRegistry.vX(this.TableName, "customercards"))
			{
				// Read here, before the request, because the response rows are filled in later by
				// OnCustomerResponse.
				this.customerId = this.RequestSettings.HX("CustomerID");
				this.RequestSettings.Bm("repeatElementXpath", this.RequestSettings.HX("XpathForInsert"));
			}
			if (!KeywordRegistry.mK(this.RequestSettings.HX("XpathForInsert")))
				this.RequestSettings.Bm("repeatElementXpath", this.RequestSettings.HX("XpathForInsert"));
			// Inventory changes get a JSON body instead. The first loop only finds the Type value,
			// to build the path prefix: a Type of ADJUSTMENT gives /json/changes[0]/adjustment/.
			if (this.IsInventoryResource)
			{
				StringAccumulator cuu = new StringAccumulator("/json/changes[0]/");
				bool flag = false;
				foreach (SqlColumn column in this.SqlQuery.GetStatement().GetColumns())
				{
					ExpressionValue et = new ExpressionValue();
					if (column.GetValueExpr() != null)
					{
						TypeMapper.i((SqlValueExpression)column.GetValueExpr(), (IValueSink)et);
						if (KeywordRegistry.vX(column.GetColumnName(), "Type"))
						{
							cuu.AF(et.nX().ToLower()).AF("/");
							flag = true;
							break;
						}
					}
				}
				// With no Type value there is no prefix to place the other fields under, so the
				// request stops with an error that names the column.
				if (!flag)
					throw ErrorFactory.s("", "Column {0} is required", new object[1]
					{
			(object) "Type"
					});
				JsonBuilder aBox = new JsonBuilder();
				aBox.i("/json/idempotency_key", KeywordRegistry.U(), FieldTypes<FieldType>.A);
				// occurred_at and location_id go under the type prefix, while idempotency_key and
				// ignore_unchanged_counts sit at the top of the body.
				aBox.i(cuu.ToString() + "occurred_at", DateTimeValue.x().gm(""), FieldTypes<FieldType>.A);
				aBox.i("/json/ignore_unchanged_counts", "false", FieldTypes<FieldType>.x);
				aBox.i(cuu.ToString() + "location_id", this.LocationIdValue, FieldTypes<FieldType>.A);
				// The second loop writes Type to changes[0]/type, and every other column under the
				// prefix, named from its other:internalname extra info and its lowercased column
				// name.
				foreach (SqlColumn column in this.SqlQuery.GetStatement().GetColumns())
				{
					ExpressionValue et = new ExpressionValue();
					if (column.GetValueExpr() != null)
					{
						TypeMapper.i((SqlValueExpression)column.GetValueExpr(), (IValueSink)et);
						if (KeywordRegistry.vX(column.GetColumnName(), "Type"))
							aBox.i("/json/changes[0]/type", et.nX(), FieldTypes<FieldType>.A);
						else
							aBox.i(cuu.ToString() + KeywordRegistry.vC(this.ColumnMetadata.j(column.GetColumnName()).GetExtraInfo("other:internalname"), column.GetColumnName().ToLower()), et.nX(), FieldTypes<FieldType>.A);
					}
				}
				this.RequestSettings.Bm("PostData", aBox.ToString());
				this.RequestSettings.Bm("repeatElementXpath", this.RequestSettings.HX("XpathForInsert"));
			}
			// Passing this object as the handler makes each returned row arrive in nd, which calls
			// OnCustomerResponse.
			this.RequestContext.vR((IOperationHandler)new ApiRequestRunner(), this.RequestSettings, (IResponseHandler)this);
		}

		/// <summary>
		/// Refunds rows get ApplyKeys, customercards rows get the saved id under CustomerId, and
		/// every row then goes to RequestContext.AJ.
		/// </summary>
		public void OnCustomerResponse(ResultRow row)
		{
			if (KeywordRegistry.vX(this.TableName, "refunds"))
				this.ApplyKeys(row);
			if (KeywordRegistry.vX(this.TableName, "customercards"))
				row.Bm("CustomerId", this.customerId);
			this.RequestContext.AJ();
		}

		/// <summary>
		/// Returns null, so the nL call gets no page key from this request.
		/// </summary>
		public string GetCustomerPageKey()
		{
			return (string)null;
		}

	}
}
