using System;
using System.Data.Common;
namespace rqo220f
{
internal class SearchTimeTrackings : TimeTrackingOperationBase, IQbOperation
	{
		public void pz(OperationItem context)
		{
			Int32 rowCount = 0;
			String nextRows = context.Ez("rows@next");
			String connectionGuid = context.Ez("connectionguid");
			Exception error = null;
			QbSearch request = new QbSearch(context);
			request.Rj("WarningCodes=500");
			String includeRetElements = context.Ez("includeretelements");
			Xtw<String> retElements = new Xtw<String>();
			XzD.Wq(includeRetElements, retElements);
			try
			{
				Int32 maxResults = 0;
				Int32 pageSize = 0;
				String version = context.Ez("");
				String maxResultsText = context.Ez("maxresults");
				String pageSizeText = context.Ez("pagesize");
				if (!StringUtil.oC(pageSizeText))
				{
					try
					{
						pageSize = (Int32)AttributeValueReader.e(pageSizeText);
					}
					catch (Exception)
					{
						throw OperationErrors.k("500", "A non-integral value was specified for {0}, which must be an integer.", new Object[] { "PageSize" });
					}
				}
				Double versionNumber = M(version);
				if (versionNumber < 5d)
				{
					pageSize = 0;
				}
				if (pageSize > 0)
				{
					if (!StringUtil.oC(maxResultsText))
					{
						maxResults = (Int32)AttributeValueReader.e(maxResultsText);
					}
					if (!(maxResults > 0 && maxResults <= pageSize))
					{
						request.P(pageSize);
					}
				}
				Boolean isFirstPage = true;
				if (!StringUtil.oC(nextRows) && !StringUtil.oC(connectionGuid) && XzD.ckc.ContainsKey(connectionGuid))
				{
					isFirstPage = false;
				}
				else
				{
					if (!StringUtil.oC(nextRows))
					{
						throw OperationErrors.k("500", "Unable to retrieve next page of results from a closed connection.", new Object[0]);
					}
					if (!StringUtil.oC(connectionGuid) && XzD.ckc.ContainsKey(connectionGuid))
					{
						throw OperationErrors.k("500", "Attempted to retrieve next page of results without a starting point.", new Object[0]);
					}
				}
				if (isFirstPage)
				{
					XzD.ckc.J(connectionGuid, request);
					Wj(context, request);
					TimeTrackingComponent timeEntry = new TimeTrackingComponent(context);
					request.D(15);
					String employee = context.Ez("employee");
					String employeeId = context.Ez("employeeid");
					String startDate = XzD.Y(context.Ez("startdate"));
					String endDate = XzD.Y(context.Ez("enddate"));
					if (!StringUtil.oC(context.Ez("")))
					{
						startDate = XzD.Y(context.Ez(""));
					}
					if (!StringUtil.oC(context.Ez("")))
					{
						endDate = XzD.Y(context.Ez(""));
					}
					if (!StringUtil.oC(context.Ez("date")) && StringUtil.oC(startDate) && StringUtil.oC(endDate))
					{
						startDate = XzD.Y(context.Ez("date"));
						endDate = XzD.Y(context.Ez("date"));
					}
					String startModifiedDate = WO(context, context.Ez("startmodifieddate"));
					String endModifiedDate = WO(context, context.Ez("endmodifieddate"));
					if (!StringUtil.oC(includeRetElements))
					{
						request.Rj("IncludeRetElements=" + includeRetElements);
					}
					H(context, request, null, employee, employeeId, "", "", startDate, endDate, startModifiedDate, endModifiedDate, maxResultsText);
					if (pageSize > 0)
					{
						if (!(maxResults > 0 && maxResults <= pageSize))
						{
							request.P(pageSize);
						}
					}
					Wm(context, request);
					WU(context, request);

					this.Kh(context, context.Ez("entityname") + "Query", null);
					for (Int32 index = 0; index < request.H(); index++)
					{
						if (maxResults > 0 && rowCount >= maxResults)
						{
							break;
						}
						timeEntry = new TimeTrackingComponent();
						timeEntry.Rj("EnforceMaxLength=False");
						timeEntry.Rp(request.Q(index));
						context.hA(null);
						rowCount++;
						if (maxResults != rowCount && request.X() != 0)
						{
							context.qR("rows@next", String.Concat(rowCount));
						}
						this.Q(context, timeEntry, retElements);
					}
					if ((maxResults == rowCount && maxResults != 0) || request.X() == 0)
					{
						this.KK(context, request, connectionGuid);
					}
				}
				else
				{
					request = (QbSearch)XzD.ckc.T(connectionGuid);
					if (pageSize > 0 && request.X() > 0)
					{
						if (maxResults > 0 && rowCount >= maxResults)
						{
							this.KK(context, request, connectionGuid);
						}
						else
						{
							String nextRowsText = context.Ez("rows@next");
							rowCount = Int32.Parse(nextRowsText);
							WD(request, context);
							for (Int32 index = 0; index < request.H(); index++)
							{
								if (maxResults > 0 && rowCount >= maxResults)
								{
									break;
								}
								TimeTrackingComponent timeEntry = new TimeTrackingComponent();
								timeEntry.Rj("EnforceMaxLength=False");
								timeEntry.Rp(request.Q(index));
								context.hA(null);
								rowCount++;
								if (maxResults != rowCount && request.X() != 0)
								{
									context.qR("rows@next", String.Concat(rowCount));
								}
								this.Q(context, timeEntry, retElements);
							}
							if ((maxResults == rowCount && maxResults != 0) || request.X() == 0)
							{
								this.KK(context, request, connectionGuid);
							}
						}
					}
					else
					{
						this.KK(context, request, connectionGuid);
					}
				}
			}
			catch (Exception ex)
			{
				error = ex;
			}
			finally
			{
				if (error != null)
				{
					this.KK(context, request, connectionGuid);
					throw new OperationException(StringUtil.RT(error));
				}
			}
		}

		public String uB()
		{
			return String.Concat();
		}

		private static String CommandName = "searchtimetrackings";
	}
}
