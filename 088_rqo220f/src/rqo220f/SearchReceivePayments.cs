/*
 * Searches received payments for one OperationItem and passes each kept row to y together with a
 * per-row label. Paging across calls uses a QbSearch stored in XzD.ckc under the connectionguid
 * value. The first call registers and filters the query by reference, customer, deposit account
 * and dates, then walks the results. A resume call with rows@next and a registered guid reloads it
 * and continues the count. KK is called with the guid when the limit or the X() end test is met,
 * when the resume branch cannot page, or after a failure.
 */
using EvdeFen.Sql;
using MelmeTro;
using System;

namespace rqo220f
{
	internal class SearchReceivePayments : ReceivePaymentOperationBase, IQbOperation
	{
		public string uB()
		{
			string text = "";
			return text;
		}

		public void pz(OperationItem input)
		{
			int rowCount = 0;
			string nextRows = input.Ez("rows@next");
			string connectionGuid = input.Ez("connectionguid");
			string outputItem = StringUtil.Kl(input.Ez("outputitem"), "transaction");
			Exception error = null;
			QbSearch query = new QbSearch(input);
			query.Rj("WarningCodes=500");
			string includeRetElements = input.Ez("includeretelements");
			Xtw<string> retElements = new Xtw<string>();
			// The list filled by XzD.Wq is shared by every y call in this run. The same raw text
			// also goes onto the query as IncludeRetElements.
			XzD.Wq(includeRetElements, retElements);
			try
			{
				int maxResults = 0;
				int pageSize = 0;
				string sdkVersion = input.Ez("");
				string maxResultsText = input.Ez("maxresults");
				string pageSizeText = input.Ez("pagesize");
				if (!StringUtil.oC(pageSizeText))
				{
					try
					{
						pageSize = (int)AttributeValueReader.e(pageSizeText);
					}
					catch (Exception)
					{
						throw OperationErrors.k("500", "A non-integral value was specified for {0}, which must be an integer.", new object[]
						{
							"PageSize"
						});
					}
				}
				double version = this.M(sdkVersion);
				if (version < 5.0)
				{
					pageSize = 0;
				}
				if (pageSize > 0)
				{
					if (!StringUtil.oC(maxResultsText))
					{
						maxResults = (int)AttributeValueReader.e(maxResultsText);
					}
					// For example, pagesize 50 with maxresults 100 calls P(50), because the limit
					// exceeds the page. maxresults 30 leaves P uncalled and the loop enforces 30.
					if (maxResults <= 0 || maxResults > pageSize)
					{
						query.P(pageSize);
					}
				}
				bool isNewQuery = true;
				if (!StringUtil.oC(nextRows) && !StringUtil.oC(connectionGuid) && XzD.ckc.ContainsKey(connectionGuid))
				{
					isNewQuery = false;
				}
				else
				{
					// rows@next without a guid registered in XzD.ckc is rejected instead of
					// running a fresh search.
					if (!StringUtil.oC(nextRows))
					{
						throw OperationErrors.k("500", "Unable to retrieve next page of results from a closed connection.", new object[0]);
					}
					// A registered guid with no rows@next is refused as well, so a stored search
					// cannot be replaced by a new one under the same guid.
					if (!StringUtil.oC(connectionGuid) && XzD.ckc.ContainsKey(connectionGuid))
					{
						throw OperationErrors.k("500", "Attempted to retrieve next page of results without a starting point.", new object[0]);
					}
				}
				if (isNewQuery)
				{
					// Put into XzD.ckc before any filter, so the resume branch retrieves this
					// object with everything set below.
					XzD.ckc.J(connectionGuid, query);
					Wj(input, query);
					query.D(16);
					string referenceNumber = input.Ez("referencenumber");
					string customerName = input.Ez("customername");
					string customerId = input.Ez("customerid");
					string depositToAccountName = input.Ez("deposittoaccountname");
					string depositToAccountId = input.Ez("deposittoaccountid");
					string startDate = XzD.Y(input.Ez("startdate"));
					string endDate = XzD.Y(input.Ez("enddate"));
					if (!StringUtil.oC(input.Ez("")))
					{
						startDate = XzD.Y(input.Ez(""));
					}
					if (!StringUtil.oC(input.Ez("")))
					{
						endDate = XzD.Y(input.Ez(""));
					}
					// When only date is given, both bounds get the same XzD.Y value.
					if (!StringUtil.oC(input.Ez("date")) && StringUtil.oC(startDate) && StringUtil.oC(endDate))
					{
						startDate = XzD.Y(input.Ez("date"));
						endDate = XzD.Y(input.Ez("date"));
					}
					string startModifiedDate = WO(input, input.Ez("startmodifieddate"));
					string endModifiedDate = WO(input, input.Ez("endmodifieddate"));
					if (!StringUtil.oC(includeRetElements))
					{
						query.Rj("IncludeRetElements=" + includeRetElements);
					}
					this.H(input, query, referenceNumber, customerName, customerId, depositToAccountName, depositToAccountId, startDate, endDate, startModifiedDate, endModifiedDate, maxResultsText);
					query.X(false);
					if (pageSize > 0)
					{
						if (maxResults <= 0 || maxResults > pageSize)
						{
							query.P(pageSize);
						}
					}
					this.Wm(input, query);
					this.WU(input, query);
					this.Kh(input, input.Ez("entityname") + "Query", null);
					for (int i = 0; i < query.H(); i++)
					{
						if (maxResults > 0 && rowCount >= maxResults)
						{
							break;
						}
						ReceivePaymentRecord payment = new ReceivePaymentRecord();
						payment.Rj("EnforceMaxLength=False");
						payment.Rp(query.Q(i));
						input.hA(null);
						// applyto keeps only payments whose P() is above 0. transaction keeps each
						// row, and any other outputitem keeps none.
						if (outputItem.Equals("transaction") || (outputItem.Equals("applyto") && payment.P() > 0))
						{
							rowCount++;
							if (maxResults != rowCount && query.X() != 0)
							{
								// The label uses the loop index, not rowCount, so skipped rows
								// still advance it. If index 0 is skipped and index 1 is kept, the
								// label is "ReceivePayment 2" while the row number is "1".
								this.y(input, payment, "ReceivePayment " + (i + 1), rowCount + "", retElements);
							}
							else
							{
								this.y(input, payment, "ReceivePayment " + (i + 1), "", retElements);
							}
						}
						else if (query.X() > 0)
						{
							input.qR("rows@next", rowCount + "");
							input.hn();
						}
					}
					if ((maxResults == rowCount && maxResults != 0) || query.X() == 0)
					{
						this.KK(input, query, connectionGuid);
					}
				}
				else
				{
					query = (QbSearch)XzD.ckc.T(connectionGuid);
					if (pageSize > 0 && query.X() > 0)
					{
						if (maxResults > 0 && rowCount >= maxResults)
						{
							this.KK(input, query, connectionGuid);
						}
						else
						{
							string resumeRow = input.Ez("rows@next");
							// rowCount continues from rows@next, while the j + 1 labels restart at
							// 1 for this batch. An unreadable rows@next makes int.Parse throw.
							rowCount = int.Parse(resumeRow);
							this.WD(query, input);
							for (int j = 0; j < query.H(); j++)
							{
								if (maxResults > 0 && rowCount >= maxResults)
								{
									break;
								}
								ReceivePaymentRecord payment = new ReceivePaymentRecord();
								payment.Rj("EnforceMaxLength=False");
								payment.Rp(query.Q(j));
								input.hA(null);
								if (outputItem.Equals("transaction") || (outputItem.Equals("applyto") && payment.P() > 0))
								{
									rowCount++;
									if (maxResults != rowCount && query.X() != 0)
									{
										this.y(input, payment, "ReceivePayment " + (j + 1), rowCount + "", retElements);
									}
									else
									{
										this.y(input, payment, "ReceivePayment " + (j + 1), "", retElements);
									}
								}
								else if (query.X() > 0)
								{
									input.qR("rows@next", rowCount + "");
									input.hn();
								}
							}
							// Without either condition the stored query is left under the guid for
							// the next call with rows@next.
							if ((maxResults == rowCount && maxResults != 0) || query.X() == 0)
							{
								this.KK(input, query, connectionGuid);
							}
						}
					}
					else
					{
						this.KK(input, query, connectionGuid);
					}
				}
			}
			catch (Exception ex)
			{
				// The error is held until the finally block, which calls KK and then throws an
				// OperationException built from StringUtil.RT. A successful run skips both steps.
				error = ex;
			}
			finally
			{
				if (error != null)
				{
					this.KK(input, query, connectionGuid);
					throw new OperationException(StringUtil.RT(error));
				}
			}
		}

		public SearchReceivePayments()
		{
		}
	}
}
