/*
 * Supplies row filters for HubSpot tables. GetFiltersByLocation uses the table name to choose
 * FilterTarget entries that tie a table to a parent table, and BuildFilter produces the filter
 * text some of them carry. ApplyFilterModifiers records the query's Archived criterion in
 * archivedState before calling the base class. BuildFilter reads that field only for
 * ThreadMessages.
 */
namespace HubSpotConnector {
	using EvdeFen.Sql;
	
	class HubSpotV3Table : RowFilterDataAccess
	{
		/// <summary>
		/// -1 means no Archived criterion has been recorded. ApplyFilterModifiers stores 1 or 0,
		/// and BuildFilter turns these into a true or false test.
		/// </summary>
		private int archivedState = -1;
		
		public HubSpotV3Table(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess)
		{
			AndOnlyMode = true;
		}
		
		public override ItemList<RowFilterDataAccess.FilterTarget> GetFiltersByLocation(string catalog, string schema, string table, string column)
		{
			ItemList<RowFilterDataAccess.FilterTarget> result = new ItemList<RowFilterDataAccess.FilterTarget>();
			bool isNullOrWhiteSpace;
			
			isNullOrWhiteSpace = StringHelper.Qj(schema);
			if (isNullOrWhiteSpace) {
				// When the check on schema holds, the connection's schema property takes its
				// place, so the HubSpotV3 test below compares against that value.
				schema = StringHelper.ov(Connection.GetConnectionProperty("schema"), null);
			}
			// The property-history targets below are added only when this schema test passes.
			// ThreadMessages, PerformanceWorkflows and ListMemberships get targets whatever the
			// schema.
			bool flag = StringHelper.oE(schema, "HubSpotV3");
			isNullOrWhiteSpace = TextHelper.r(table, "ThreadMessages");
			if (isNullOrWhiteSpace) {
				result.Add(new RowFilterDataAccess.FilterTarget("ThreadId", "Threads", "Id", BuildFilter(table)));
			}
			else {
				isNullOrWhiteSpace = StringHelper.oE("PerformanceWorkflows", table);
				if (isNullOrWhiteSpace) {
					result.Add(new RowFilterDataAccess.FilterTarget((string)null, (string)null, (string)null, BuildFilter(table)));
				}
				else {
					isNullOrWhiteSpace = StringHelper.oE("ListMemberships", table);
					if (isNullOrWhiteSpace) {
						// ListMemberships is tied to Lists through two column pairs, ListId and
						// ObjectTypeId against Id and ObjectTypeId, with ListId also mapped to Id.
						RowFilterDataAccess.FilterTarget listTarget = new RowFilterDataAccess.FilterTarget(new string[]{"ListId", "ObjectTypeId"}, "Lists", new string[]{
						"Id", 
						"ObjectTypeId"}, new string[]{
						"ListId", 
						"ObjectTypeId"});
						listTarget.SetMapping("ListId", "Id");
						result.Add(listTarget);
					}
					else {
						isNullOrWhiteSpace = !flag;
						if (isNullOrWhiteSpace) {}
						else {
							// Each history table is tied to its properties table through
							// PropertyName and Name. A table that matches none of the names gets
							// an empty list.
							isNullOrWhiteSpace = StringHelper.oE(table, "CompanyPropertiesHistory");
							if (isNullOrWhiteSpace) {
								result.Add(new RowFilterDataAccess.FilterTarget("PropertyName", "CompanyProperties", "Name"));
							}
							else {
								isNullOrWhiteSpace = StringHelper.oE(table, "ContactPropertiesHistory");
								if (isNullOrWhiteSpace) {
									result.Add(new RowFilterDataAccess.FilterTarget("PropertyName", "ContactProperties", "Name"));
								}
								else {
									isNullOrWhiteSpace = StringHelper.oE(table, "DealPropertiesHistory");
									if (isNullOrWhiteSpace) {
										result.Add(new RowFilterDataAccess.FilterTarget("PropertyName", "DealProperties", "Name"));
									}
									else {
										isNullOrWhiteSpace = StringHelper.oE(table, "LeadPropertiesHistory");
										if (isNullOrWhiteSpace) {
											result.Add(new RowFilterDataAccess.FilterTarget("PropertyName", "LeadProperties", "Name"));
										}
										else {
											isNullOrWhiteSpace = StringHelper.oE(table, "OrderPropertiesHistory");
											if (isNullOrWhiteSpace) {
												result.Add(new RowFilterDataAccess.FilterTarget("PropertyName", "OrderProperties", "Name"));
											}
											else {
												isNullOrWhiteSpace = StringHelper.oE(table, "TicketPropertiesHistory");
												if (isNullOrWhiteSpace) {
													result.Add(new RowFilterDataAccess.FilterTarget("PropertyName", "TicketProperties", "Name"));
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
			return result;
		}
		
		private string BuildFilter(string table)
		{
			DateValue endDate;
			DateValue startDate;
			string result;
			
			if (StringHelper.oE(table, "ThreadMessages")) {
				if (archivedState == -1) {
					result = "";
				}
				else {
					result = "WHERE [Archived] = " + (archivedState == 1 ? "true" : "false");
				}
			}
			else if (StringHelper.oE(table, "PerformanceWorkflows")) {
				// ColumnConditions keys are looked up in lower case. Without a WorkflowId
				// condition, a format error naming the column and the view is thrown.
				if (!ColumnConditions.ContainsKey("workflowid")) {
					throw ErrorFactory2.CreateFormatError("The [{0}] column should be specified in the WHERE condition when selecting from the {1} {2}.", new object[]{"WorkflowId", "PerformanceWorkflows", "view"});
				}
				// With StartDate, TimePeriod and EndDate all given, null is returned. With only
				// the two dates, TimePeriod='DAY' is added. Giving exactly one of the two dates is
				// rejected below.
				if (ColumnConditions.ContainsKey("startdate") && ColumnConditions.ContainsKey("timeperiod") && ColumnConditions.ContainsKey("enddate")) {
					result = null;
				}
				else if (ColumnConditions.ContainsKey("startdate") && ColumnConditions.ContainsKey("enddate")) {
					result = "WHERE TimePeriod='DAY'";
				}
				else {
					if (ColumnConditions.ContainsKey("startdate") || ColumnConditions.ContainsKey("enddate")) {
						throw ErrorFactory2.CreateFormatError("Both [{0}] AND [{1}] columns should be specified in the WHERE condition when selecting from the {2} {3}.", new object[]{"StartDate", "EndDate", "PerformanceWorkflows", "view"});
					}
					// When neither date is given, both dates come from DateValue.p, with startDate
					// passed through m(-1). TimePeriod comes from the query, escaped, or defaults
					// to DAY.
					endDate = DateValue.p();
					startDate = DateValue.p();
					startDate.m(-1);
					result = " WHERE TimePeriod='" + (ColumnConditions.ContainsKey("timeperiod") ? EscapeLiteral(ColumnConditions.C("timeperiod").r()) : "DAY")
						+ "' AND StartDate= '" + startDate
						+ "' AND EndDate= '" + endDate
						+ "' ";
				}
			}
			else {
				result = "";
			}
			return result;
		}
		
		private static string EscapeLiteral(string value)
		{
			// Doubles each single quote so the value stays inside its quoted literal, e.g. O'Day
			// becomes O''Day. Null stays null.
			return value == null ? null : value.Replace("'", "''");
		}
		
		public override void ApplyFilterModifiers(SqlQueryStatement statement, SqlTable table)
		{
			string archived = ColumnLookup.n(statement.GetCriteria(), "Archived");
			if (!StringHelper.Qj(archived)) {
				// StringHelper.ob, called with false as its second argument, reduces the criterion
				// to 1 or 0. When the check on the text holds, archivedState keeps its previous
				// value.
				archivedState = StringHelper.ob(archived, false) ? 1 : 0;
			}
			base.ApplyFilterModifiers(statement, table);
		}
	}
}
