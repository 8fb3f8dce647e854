/*
 * Runs a SELECT against the analytics service. Execute checks the statement and configures a
 * GaQueryBuilder from it. It then passes the derived request values to cis: page size, filters,
 * dates, metrics, dimensions and ids. Finally it picks an operation name for RunOperation, which
 * builds the matching command through CreateCommand and passes it, with this instance as the
 * callback argument, to B.bE. HandleResponse counts each record it is given and keeps the page
 * token that RunForParents loops on. Execute fills every field the other methods read, and
 * ResolveDefaults must run before CollectSelectColumns, BuildMetrics and BuildDimensions, which
 * branch on the default flags it sets.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace AnalyticsConnector
{
	internal class AnalyticsQueryExecutor : AnalyticsTableBase, IAnalyticsCommand, IOperationCallback
	{
		/// <summary>
		/// Taken from the execution context under "connection". It is read for DefaultFilter,
		/// pagesize, samplinglevel and the two use-default properties, and ResolveDefaults turns
		/// both defaults off when it is null.
		/// </summary>
		private EvdeFenConnection connection;

		/// <summary>
		/// Catalog of the queried table's columns, from CriteriaConverter.u. It supplies the
		/// internal names and the per-column flags that the metric, dimension and default logic
		/// reads.
		/// </summary>
		private ColumnCatalog columns;

		/// <summary>
		/// Taken from the context under "query". Execute throws unless it is present and holds a
		/// SELECT.
		/// </summary>
		private EvdeFen.Sql.SqlParser parser;

		/// <summary>
		/// Built from the SELECT. It holds the parsed filters, the selected column list
		/// (allColumns), the sort, the date range and the pending paging segment used by
		/// RunForParents.
		/// </summary>
		private GaQueryBuilder queryBuilder;

		/// <summary>
		/// Filled from the builder after Build. Every entry is passed to B.Vx for each record
		/// HandleResponse handles.
		/// </summary>
		private JsonFieldMap mirroredFilters = new JsonFieldMap();

		/// <summary>
		/// Taken from the context under "statestore". Execute places the query builder in it under
		/// "attrBuilder".
		/// </summary>
		private StateStore stateStore = null;

		/// <summary>
		/// Pairs of internal name and column name, added only for columns whose two names differ.
		/// For records that are not V3, HandleResponse walks this map's keys.
		/// </summary>
		private JsonFieldMap columnNameMap = new JsonFieldMap();

		/// <summary>
		/// Comma-joined selected dimension names, lowercased unless they contain "custom". For V3
		/// records, the position of each name picks the value it receives.
		/// </summary>
		private CriteriaTrace dimensionColumns = new CriteriaTrace();

		/// <summary>
		/// Comma-joined selected metric names, built and used the same way as the dimension list.
		/// </summary>
		private CriteriaTrace metricColumns = new CriteriaTrace();

		/// <summary>
		/// Written by every HandleResponse call from the record's "nextPageToken". RunForParents
		/// reads it after each run and clears it before the next one.
		/// </summary>
		private string nextPageToken;

		private string tableName;

		private bool useDefaultMetrics = true;

		private bool useDefaultDimensions = true;

		/// <summary>
		/// Chooses between positional mapping (V3) and name mapping through columnNameMap in
		/// HandleResponse.
		/// </summary>
		private bool isV3;

		/// <summary>
		/// Count of records handled. Execute restores it from the count part of "rows@next" when
		/// resuming.
		/// </summary>
		private int rowCount = 0;

		/// <summary>
		/// Compared with rowCount in Execute, RunOperation and HandleResponse. Any value of 0 or
		/// less means no cap in each of those checks.
		/// </summary>
		private int rowLimit = 0;

		public AnalyticsQueryExecutor()
		{
		}

		public string GetEmptyText()
		{
			string text = "";
			return text;
		}

		/// <summary>
		/// Drives the whole query. The statement is validated before any connection value is read,
		/// but the operation and access-token checks come only after the builder has run, so Build
		/// can throw before them.
		/// </summary>
		public void Execute(IExecutionContext context)
		{
			this.S(context);
			// isV3 comes from comparing the apiversion value with "V3". It later decides how
			// HandleResponse maps response values.
			this.isV3 = ConnectionStringParser2.yi(this.cis.mP("apiversion"), "V3");
			this.parser = (EvdeFen.Sql.SqlParser)context.mJ("query");
			bool flag = this.parser == null;
			if (flag)
			{
				throw LocalizedMessages.CreateException("500", "The SQL statement must not be empty.", new object[0]);
			}
			flag = this.parser.GetStatementType() != EvdeFen.Sql.StatementType.SELECT;
			if (flag)
			{
				string code = "500";
				string string2 = "The SQL statement '{0}' is not supported.";
				object[] array = new object[1];
				object[] array2 = array;
				int num = 0;
				array2[num] = this.parser.GetOriginal();
				throw LocalizedMessages.CreateException(code, string2, array);
			}
			this.tableName = this.parser.GetSelect().GetTableName();
			// The Global_Access_Object table turns off both defaults here. ResolveDefaults repeats
			// this after its own choices, so this table always ends with both off.
			flag = ConnectionStringParser2.yi(this.tableName, "Global_Access_Object");
			if (flag)
			{
				this.useDefaultDimensions = false;
				this.useDefaultMetrics = false;
			}
			// The setters below must come before Build, and GetMirroredFilters is only read after
			// Build has run.
			this.queryBuilder = new GaQueryBuilder(this.parser.GetSelect());
			this.connection = (EvdeFenConnection)context.mJ("connection");
			this.columns = new ColumnCatalog();
			this.columns = CriteriaConverter.u(context, this.parser.GetStatement().GetTableName());
			string string3 = base.B.mI("service");
			string string4 = base.B.mI("property");
			flag = ConnectionStringParser2.fS(string4);
			if (!flag)
			{
				this.cis.Em("propertyid", string4);
			}
			this.queryBuilder.SetReportType(string3);
			this.queryBuilder.SetTableType(this.cis.mP("schema"));
			this.queryBuilder.SetColumnProvider(this.columns);
			this.queryBuilder.SetFilterExpression((string)this.connection.GetConnectionProperty("DefaultFilter"));
			this.queryBuilder.Build();
			this.mirroredFilters = this.queryBuilder.GetMirroredFilters();
			string string5 = base.B.mI("operation");
			this.cis.Em("service", string3);
			this.stateStore = (StateStore)context.mJ("statestore");
			flag = ConnectionStringParser2.fS(string5);
			if (flag)
			{
				throw LocalizedMessages.CreateException("GetAnalyticsDataException", "No operation specified", new object[0]);
			}
			flag = ConnectionStringParser2.fS(this.cis.mP("oauthaccesstoken"));
			if (flag)
			{
				throw LocalizedMessages.CreateException("GetAnalyticsDataException", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.", new object[0]);
			}
			// Fills columnNameMap. It skips the column "id" whose internal name is "name", columns
			// whose internal name fails the fS check, and columns whose name matches their
			// internal name under yi. For example, a column "Sessions" with internal name
			// "ga:sessions" adds the pair ga:sessions, Sessions.
			EvdeFen.Sql.ColumnInfo[] array3 = this.columns.u();
			int num2 = 0;
			while (num2 < array3.Length)
			{
				EvdeFen.Sql.ColumnInfo columnInfo = array3[num2];
				flag = (ConnectionStringParser2.yi(columnInfo.GetColumnName(), "id") && ConnectionStringParser2.yi(columnInfo.GetExtraInfo("other:internalname"), "name")) || ConnectionStringParser2.fS(columnInfo.GetExtraInfo("other:internalname")) || ConnectionStringParser2.yi(columnInfo.GetColumnName(), columnInfo.GetExtraInfo("other:internalname"));
				if (!flag)
				{
					this.columnNameMap.a(columnInfo.GetExtraInfo("other:internalname"), columnInfo.GetColumnName());
				}
				num2++;
			}
			int num3 = 0;
			try
			{
				// 10000 is the fallback page size passed to M. An ApiException from the conversion
				// becomes the PageSize error.
				num3 = ConnectionStringParser2.M((string)this.connection.GetConnectionProperty("pagesize"), 10000);
			}
			catch (ApiException)
			{
				throw LocalizedMessages.CreateException("GetAnalyticsDataException", "The PageSize specified in the connection is not set to a valid integer.", new object[0]);
			}
			// LIMIT and OFFSET are applied to the rows read (the engine's row filter, after the
			// conditions the service does not take), so every page is read and no LIMIT caps them.
			this.rowLimit = 0;
			flag = this.rowLimit > 0 && this.rowLimit < num3;
			if (flag)
			{
				num3 = this.rowLimit;
			}
			// The GA4 schema caps a page at 200 rows, whatever the LIMIT. For example, LIMIT 500
			// still requests only 200 rows per page.
			flag = ConnectionStringParser2.yi(this.cis.mP("schema"), AnalyticsBase.Ga4Schema) && num3 > 200;
			if (flag)
			{
				num3 = 200;
			}
			// Concatenating the int gives its decimal text, for example "200" after the GA4 cap.
			this.cis.Em("maxresults", string.Concat(new object[]
			{
				num3
			}));
			flag = false;
			if (flag)
			{
				this.cis.Em("startindex", string.Concat(new object[]
				{
					this.parser.GetSelect().GetOffset()
				}));
			}
			// The builder is placed in the state store before the default flags and select lists
			// are worked out.
			this.stateStore.bJ("attrBuilder", this.queryBuilder);
			// ResolveDefaults must precede CollectSelectColumns, which reads both default flags.
			this.ResolveDefaults();
			this.dimensionColumns = new CriteriaTrace();
			this.metricColumns = new CriteriaTrace();
			this.CollectSelectColumns(this.dimensionColumns, this.metricColumns);
			this.cis.Em("selectdimensioncolumns", this.dimensionColumns.ToString());
			this.cis.Em("selectmetriccolumns", this.metricColumns.ToString());
			// When resuming, "rows@next" holds the "token|count" text written by HandleResponse.
			// The first part is passed as both nextLink and nextPageToken, and the second restores
			// rowCount with 0 as the fallback. For example, "abc|350" gives the token "abc" and a
			// rowCount of 350.
			flag = ConnectionStringParser2.fS(base.B.mI("rows@next"));
			if (!flag)
			{
				string[] array4 = ConnectionStringParser2.Rf(base.B.mI("rows@next"), true, "|");
				this.cis.Em("nextLink", array4[0]);
				this.cis.Em("nextPageToken", array4[0]);
				this.rowCount = ConnectionStringParser2.M(array4[1], 0);
			}
			string text = "";
			// With rowLimit at 0 or less this holds on every call, so the request setup below
			// always runs.
			flag = this.rowLimit <= 0 || this.rowCount < this.rowLimit;
			if (flag)
			{
				this.cis.Em("accountid", this.queryBuilder.GetAccountId());
				this.cis.Em("webpropertyid", this.queryBuilder.GetWebPropertyId());
				// Only the "reporting" service, in any letter case, gets profile, property,
				// filter, metric, dimension and date values. Other services go straight to
				// operation dispatch.
				flag = string3 == null || !string3.ToLower().Equals("reporting");
				if (!flag)
				{
					// For GA4, a property id from the WHERE clause takes priority and is passed to
					// cis. Otherwise the earlier "propertyid" value, possibly set from the
					// "property" setting, is used, and having neither is an error.
					flag = ConnectionStringParser2.yi(this.cis.mP("schema"), AnalyticsBase.Ga4Schema);
					if (flag)
					{
						string str = null;
						str = this.queryBuilder.GetPropertyId();
						flag = ConnectionStringParser2.fS(str);
						if (flag)
						{
							str = this.cis.mP("propertyid");
						}
						else
						{
							this.cis.Em("propertyid", str);
						}
						flag = ConnectionStringParser2.fS(str);
						if (flag)
						{
							throw LocalizedMessages.CreateException("GetAnalyticsDataException", "To retrieve data from Google Analytics Reports, either set PropertyId connection property or specify PropertyId in WHERE clause.", new object[0]);
						}
					}
					else
					{
						this.cis.Em("Profile", this.queryBuilder.GetProfileId());
						this.cis.Em("Default_Profile", this.queryBuilder.GetProfileInfo());
						// text keeps the profile value that is split on commas further down to
						// choose between one run per profile and a run against only the first
						// profile.
						text = this.e(base.B, this.cis);
						flag = ConnectionStringParser2.fS(text);
						if (flag)
						{
							throw LocalizedMessages.CreateException("GetAnalyticsDataException", "You must specify a profile Id to retrieve data from a Google Analytics profile.", new object[0]);
						}
						this.cis.Em("profileid", "ga:" + text);
					}
					// UserActivity operations get only a clientId taken from the ClientID
					// condition of the WHERE clause. They skip the filters, sort, metrics,
					// dimensions and cohort values.
					flag = ConnectionStringParser2.RH(string5, "UserActivity", false);
					if (flag)
					{
						this.cis.Em("clientId", CriteriaConverter.YK(this.parser.GetStatement().GetCriteria(), "ClientID"));
					}
					else
					{
						flag = ConnectionStringParser2.yi(this.cis.mP("schema"), AnalyticsBase.Ga4Schema);
						if (flag)
						{
							// GA4 takes separate dimension and metric filters plus an offset from
							// the builder. The other schema takes a single combined filter,
							// segments and a sampling level.
							this.cis.Em("dimensionfilter", this.queryBuilder.GetPrimaryFilter());
							this.cis.Em("metricfilter", this.queryBuilder.GetSecondaryFilter());
							this.cis.Em("offset", this.queryBuilder.GetStartIndex());
						}
						else
						{
							string text2 = this.queryBuilder.GetCombinedFilter();
							// A filter ending in ";" or "," goes through StringSlicer.d with its
							// length minus one, dropping that final separator. For example,
							// "ga:country==US;" becomes "ga:country==US".
							flag = text2.Length > 0 && (text2.EndsWith(";") || text2.EndsWith(","));
							if (flag)
							{
								text2 = StringSlicer.d(text2, 0, text2.Length - 1);
							}
							this.cis.Em("filter", text2);
							this.cis.Em("segment", this.queryBuilder.GetSegments());
							this.cis.Em("samplinglevel", this.connection.GetConnectionProperty("samplinglevel"));
						}
						this.cis.Em("sort", this.queryBuilder.GetSortExpression());
						this.cis.Em("metrics", this.BuildMetrics(string5));
						// BuildDimensions gets true when the builder has segments, because the fS
						// result is flipped with ^ true.
						this.cis.Em("dimensions", this.BuildDimensions(ConnectionStringParser2.fS(this.queryBuilder.GetSegments()) ^ true));
						this.cis.Em("cohorttypes", this.queryBuilder.GetCohortTypes());
						this.cis.Em("cohortstartdates", this.queryBuilder.GetCohortStartDates());
						this.cis.Em("cohortenddates", this.queryBuilder.GetCohortEndDates());
					}
					// Date values are applied for every reporting request, GA4 or not, including
					// UserActivity.
					this.ApplyDateRange();
				}
				// For the properties list, an IN list on "parent" takes priority over an IN list
				// on "id". With no parent or id from an "=" every row meets, properties are listed
				// for every account (the WHERE is applied to the rows).
				flag = ConnectionStringParser2.yi(string5, "googleanalyticsPropertiesList");
				if (flag)
				{
					flag = this.parser.GetSelect().GetCriteria() != null;
					if (flag)
					{
						string[] array4 = this.GetInValues(this.parser.GetSelect().GetCriteria(), "parent");
						flag = array4 != null;
						if (flag)
						{
							this.RunForParents(string5, array4);
							return;
						}
						array4 = this.GetInValues(this.parser.GetSelect().GetCriteria(), "id");
						flag = array4 != null;
						if (flag)
						{
							this.RunForIds(string5, array4);
							return;
						}
					}
					flag = !this.queryBuilder.GetFilterMap().ContainsKey("parent") && !this.queryBuilder.GetFilterMap().ContainsKey("id");
					if (flag)
					{
						this.RunForParents(string5, null);
						return;
					}
				}
				else
				{
					// A profile value with several comma-separated entries runs the Reporting
					// operation once per profile. Every other operation is sent with only the
					// first profile.
					flag = ConnectionStringParser2.yc(text, ",").Length > 1;
					if (flag)
					{
						flag = ConnectionStringParser2.yi(string5, "googleanalyticsReportingList");
						if (flag)
						{
							this.RunForProfiles(string5, ConnectionStringParser2.yc(text, ","));
							return;
						}
						this.cis.Em("profileid", "ga:" + ConnectionStringParser2.yc(text, ",")[0]);
					}
				}
				// This is the common path for a single run with the values already passed to cis.
				this.RunOperation(string5, this.cis);
			}
		}

		/// <summary>
		/// Passes a start and end date pair to cis.bm. When HasOnlyOffsets holds, only the relative
		/// pair is passed, with index 0. When HasAllValues holds, the relative pair goes with index
		/// 0 and the offset pair with index 1; in any other case nothing is passed. Each value is
		/// tried through xc with the pattern "yyyy-MM-dd", and if that throws, the original text
		/// passes on. The value is then lowercased with "daysago" turned back into "daysAgo", so
		/// "7DaysAgo" becomes "7daysAgo".
		/// </summary>
		private void ApplyDateRange()
		{
			GaQueryBuilder.DateRangeSpec ek = this.queryBuilder.GetDateRange();
			bool flag = ek.HasOnlyOffsets();
			if (flag)
			{
				string text = ek.GetStartRelative();
				string text2 = ek.GetEndRelative();
				try
				{
					text = ConnectionStringParser2.xc(text, "yyyy-MM-dd");
				}
				catch (Exception ex)
				{
				}
				try
				{
					text2 = ConnectionStringParser2.xc(text2, "yyyy-MM-dd");
				}
				catch (Exception ex2)
				{
				}
				this.cis.bm("startdate", text.ToLower().Replace("daysago", "daysAgo"), 0);
				this.cis.bm("enddate", text2.ToLower().Replace("daysago", "daysAgo"), 0);
			}
			else
			{
				flag = ek.HasAllValues();
				if (flag)
				{
					string text3 = ek.GetStartRelative();
					string text4 = ek.GetEndRelative();
					try
					{
						text3 = ConnectionStringParser2.xc(text3, "yyyy-MM-dd");
					}
					catch (Exception ex3)
					{
					}
					try
					{
						text4 = ConnectionStringParser2.xc(text4, "yyyy-MM-dd");
					}
					catch (Exception ex4)
					{
					}
					this.cis.bm("startdate", text3.ToLower().Replace("daysago", "daysAgo"), 0);
					this.cis.bm("enddate", text4.ToLower().Replace("daysago", "daysAgo"), 0);
					string text5 = ek.GetStartOffset();
					string text6 = ek.GetEndOffset();
					try
					{
						text5 = ConnectionStringParser2.xc(text5, "yyyy-MM-dd");
					}
					catch (Exception ex5)
					{
					}
					try
					{
						text6 = ConnectionStringParser2.xc(text6, "yyyy-MM-dd");
					}
					catch (Exception ex6)
					{
					}
					this.cis.bm("startdate", text5.ToLower().Replace("daysago", "daysAgo"), 1);
					this.cis.bm("enddate", text6.ToLower().Replace("daysago", "daysAgo"), 1);
				}
			}
		}

		/// <summary>
		/// Each run builds a new command through CreateCommand and passes cis as the record and
		/// this instance as the callback argument. No run happens once a positive rowLimit has been
		/// reached.
		/// </summary>
		private void RunOperation(string operation, JsonRecord record)
		{
			bool flag = this.rowLimit > 0 && this.rowCount >= this.rowLimit;
			if (!flag)
			{
				// A lookup by id, name or parent that the service does not find (404, where the request allows it)
				// gives no rows.
				try
				{
					this.B.bE(this.CreateCommand(operation), record, this);
				}
				catch (NotFoundException)
				{
				}
			}
		}

		/// <summary>
		/// This searches the condition tree for "column IN (...)" and returns its values, through
		/// ANDs only (every row meets the list). When both sides of an AND match, the left side
		/// wins. It returns null when no match is found or when the right-hand side is not a list.
		/// </summary>
		private string[] GetInValues(EvdeFen.Sql.SqlConditionNode sqlConditionNode, string columnName)
		{
			string[] result = null;
			bool flag = sqlConditionNode is EvdeFen.Sql.SqlCriteria;
			if (flag)
			{
				flag = ((EvdeFen.Sql.SqlCriteria)sqlConditionNode).GetOperator() == EvdeFen.Sql.ComparisonType.IN;
				if (flag)
				{
					flag = !(((EvdeFen.Sql.SqlCriteria)sqlConditionNode).GetLeft() is EvdeFen.Sql.SqlGeneralColumn) || !ConnectionStringParser2.yi(((EvdeFen.Sql.SqlGeneralColumn)((EvdeFen.Sql.SqlCriteria)sqlConditionNode).GetLeft()).GetColumnName(), columnName);
					string[] result2;
					if (flag)
					{
						result2 = null;
					}
					else
					{
						flag = ((EvdeFen.Sql.SqlCriteria)sqlConditionNode).GetRight() is EvdeFen.Sql.SqlExpressionList;
						if (flag)
						{
							EvdeFen.Sql.SqlExpression[] exprList = ((EvdeFen.Sql.SqlExpressionList)((EvdeFen.Sql.SqlCriteria)sqlConditionNode).GetRight()).GetExprList();
							string[] array = new string[exprList.Length];
							for (int i = 0; i < exprList.Length; i = checked(i + 1))
							{
								// Every list item is cast to SqlValueExpression, so an item of
								// another kind throws InvalidCastException.
								array[i] = ((EvdeFen.Sql.SqlValueExpression)exprList[i]).GetParameterValueAsString();
							}
							result2 = array;
						}
						else
						{
							result2 = null;
						}
					}
					result = result2;
				}
			}
			else
			{
				// Only AND nodes are searched. An OR node, or any other node type, yields null.
				// For example, searching "parent IN ('a','b') AND id IN ('x')" for "id" gives
				// ["x"].
				flag = sqlConditionNode is EvdeFen.Sql.SqlCondition && ((EvdeFen.Sql.SqlCondition)sqlConditionNode).GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And;
				if (flag)
				{
					string[] array2 = this.GetInValues((EvdeFen.Sql.SqlConditionNode)((EvdeFen.Sql.SqlCondition)sqlConditionNode).GetLeft(), columnName);
					string[] array3 = this.GetInValues((EvdeFen.Sql.SqlConditionNode)((EvdeFen.Sql.SqlCondition)sqlConditionNode).GetRight(), columnName);
					flag = array2 == null;
					if (flag)
					{
						result = array3;
						return result;
					}
					result = array2;
					return result;
				}
			}
			return result;
		}

		/// <summary>
		/// For each profile, "ga:" plus the id is passed as "profileid" before the run, so the last
		/// profile's value is what remains in cis afterwards.
		/// </summary>
		private void RunForProfiles(string operation, string[] strings)
		{
			foreach (string text in strings)
			{
				this.cis.Em("profileid", "ga:" + text);
				this.RunOperation(operation, this.cis);
			}
		}

		/// <summary>
		/// Adds an "id" filter to the builder for each value just before its run, so each run sees
		/// the filter for its own value.
		/// </summary>
		private void RunForIds(string operation, string[] strings)
		{
			foreach (string string2 in strings)
			{
				this.queryBuilder.AddFilter("id", string2, false);
				this.RunOperation(operation, this.cis);
			}
		}

		/// <summary>
		/// With no parent list, the accounts operation runs first with hasDynamicFilter on. If the
		/// builder then has a "name" filter, its comma-split value becomes the parent list, and the
		/// filter map is cleared and the flag turned off. Each parent runs with the page token
		/// reset to null and repeats while HandleResponse left a token. Afterwards, a pending
		/// segment from TakePendingSegment restarts the whole accounts pass with that token, and
		/// this recursion ends once TakePendingSegment yields a value that fails the fS check.
		/// </summary>
		private void RunForParents(string operation, string[] strings)
		{
			bool flag = strings == null || strings.Length == 0;
			if (flag)
			{
				this.queryBuilder.hasDynamicFilter = true;
				this.RunOperation("googleanalyticsAccountsList", this.cis);
				flag = this.queryBuilder.GetFilterMap().ContainsKey("name");
				if (flag)
				{
					strings = ConnectionStringParser2.yc(this.queryBuilder.GetFilterMap().n("name").GetComparisonValue(), ",");
					this.queryBuilder.GetFilterMap().Clear();
					this.queryBuilder.hasDynamicFilter = false;
				}
			}
			bool flag2 = strings != null;
			if (flag2)
			{
				foreach (string string2 in strings)
				{
					this.queryBuilder.AddFilter("parent", string2, false);
					this.cis.Em("nextPageToken", null);
					this.RunOperation(operation, this.cis);
					// nextPageToken is cleared before each further run, so the loop stops as soon
					// as a run ends without a record that sets a new token.
					while (!ConnectionStringParser2.fS(this.nextPageToken))
					{
						this.cis.Em("nextPageToken", this.nextPageToken);
						this.nextPageToken = null;
						this.RunOperation(operation, this.cis);
					}
					this.cis.Em("nextPageToken", null);
				}
				string string3 = this.queryBuilder.TakePendingSegment();
				flag2 = !ConnectionStringParser2.fS(string3);
				if (flag2)
				{
					this.cis.Em("nextPageToken", string3);
					this.RunForParents(operation, null);
					this.cis.Em("nextPageToken", null);
				}
			}
		}

		/// <summary>
		/// Builds the comma-joined metric list in one of three ways. With default metrics, it uses
		/// catalog columns flagged "other:defaultmetric". For a wildcard SELECT without defaults,
		/// it uses catalog columns whose h flag is false plus the builder's metric names. Otherwise
		/// it uses each selected metric resolved through the catalog. Zero metrics throws, with a
		/// SELECT * specific message for the Global_Access_Object operation, and more than 10
		/// throws. For example, 11 selected metrics fail with "At most ten metrics".
		/// </summary>
		private string BuildMetrics(string operation)
		{
			CriteriaTrace builder = new CriteriaTrace();
			short num = 0;
			bool flag = this.queryBuilder.allColumns.W(0).Kind == GaQueryBuilder.ColumnKind.wildcard;
			bool flag2 = this.useDefaultMetrics;
			if (flag2)
			{
				for (int i = 0; i < this.columns.i(); i++)
				{
					flag2 = ConnectionStringParser2.Z(this.columns.Dk(i, "other:defaultmetric"), false);
					if (flag2)
					{
						this.AppendColumn(builder, ConnectionStringParser2.yy(this.columns.l(i).GetExtraInfo("other:internalname"), this.columns.t(i)));
						num++;
					}
				}
			}
			else if (flag)
			{
				for (int j = 0; j < this.columns.i(); j++)
				{
					flag2 = ConnectionStringParser2.Z(this.columns.Dk(j, AnalyticsTableBase.h), false);
					if (!flag2)
					{
						this.AppendColumn(builder, ConnectionStringParser2.yy(this.columns.l(j).GetExtraInfo("other:internalname"), this.columns.t(j)));
						num++;
					}
				}
				foreach (string metricName in this.queryBuilder.GetMetricNames())
				{
					this.AppendColumn(builder, metricName);
					num++;
				}
			}
			else
			{
				foreach (string text in this.queryBuilder.GetMetricNames())
				{
					string text2;
					try
					{
						// An ApiException that passes the RH check for "Invalid column name" keeps
						// the name as written. Any other exception is rethrown.
						text2 = ConnectionStringParser2.yy(this.columns.y(text).GetExtraInfo("other:internalname"), text);
					}
					catch (ApiException ex)
					{
						flag2 = !ConnectionStringParser2.RH(ConnectionStringParser2.dg(ex), "Invalid column name", true);
						if (!flag2)
						{
							text2 = text;
						}
						else
						{
							throw ex;
						}
					}
					this.AppendColumn(builder, text2);
					num++;
				}
			}
			flag2 = num == 0;
			if (flag2)
			{
				string text3 = "googleanalyticsGlobalAccessObject";
				flag2 = operation.Equals(text3);
				if (flag2)
				{
					throw LocalizedMessages.CreateException("GetAnalyticsDataException", "SELECT * queries are not supported against this table. Please select a valid combination of dimensions and metrics as columns.", new object[0]);
				}
				throw LocalizedMessages.CreateException("GetAnalyticsDataException", "At least one metric must be specified in the query.", new object[0]);
			}
			flag2 = num > 10;
			if (flag2)
			{
				throw LocalizedMessages.CreateException("GetAnalyticsDataException", "At most ten metrics can be specified in the query.", new object[0]);
			}
			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Writes "," before every name after the first. It adds the "ga:" prefix only when the
		/// schema matches UniversalSchema and the W check of the name against "ga:" fails.
		/// </summary>
		private void AppendColumn(CriteriaTrace builder, string columnName)
		{
			bool flag = builder.B() > 0;
			if (flag)
			{
				builder.sY(",");
			}
			flag = ConnectionStringParser2.W(columnName, "ga:", true) || !ConnectionStringParser2.yi(this.cis.mP("schema"), AnalyticsBase.UniversalSchema);
			if (!flag)
			{
				builder.sY("ga:");
			}
			builder.sY(columnName);
		}

		/// <summary>
		/// Builds the comma-joined dimension list in one of four ways. With defaults on, it uses
		/// the builder's filter dimensions if there are any, or else catalog columns flagged
		/// "other:defaultdimension". A wildcard SELECT without defaults takes catalog columns
		/// flagged "other:dimension" plus the filter dimensions. Otherwise it takes the selected
		/// dimensions resolved through the catalog, plus the filter dimensions.
		/// </summary>
		private string BuildDimensions(bool includeSegment)
		{
			CriteriaTrace builder = new CriteriaTrace();
			short num = 0;
			bool flag2 = this.queryBuilder.allColumns.W(0).Kind == GaQueryBuilder.ColumnKind.wildcard;
			bool flag3 = this.useDefaultDimensions && this.queryBuilder.GetFilterDimensionNames().l() > 0;
			if (flag3)
			{
				foreach (string dimensionName in this.queryBuilder.GetFilterDimensionNames())
				{
					this.AppendColumn(builder, dimensionName);
					num++;
				}
			}
			else if (this.useDefaultDimensions && this.queryBuilder.GetFilterDimensionNames().l() == 0)
			{
				for (int i = 0; i < this.columns.i(); i++)
				{
					flag3 = !ConnectionStringParser2.Z(this.columns.Dk(i, "other:defaultdimension"), false);
					if (!flag3)
					{
						this.AppendColumn(builder, ConnectionStringParser2.yy(this.columns.l(i).GetExtraInfo("other:internalname"), this.columns.t(i)));
						num++;
					}
				}
			}
			else if (!this.useDefaultDimensions && flag2)
			{
				for (int j = 0; j < this.columns.i(); j++)
				{
					flag3 = !ConnectionStringParser2.Z(this.columns.Dk(j, "other:dimension"), false);
					if (!flag3)
					{
						this.AppendColumn(builder, ConnectionStringParser2.yy(this.columns.l(j).GetExtraInfo("other:internalname"), this.columns.t(j)));
						num++;
					}
				}
				foreach (string dimensionName in this.queryBuilder.GetFilterDimensionNames())
				{
					this.AppendColumn(builder, dimensionName);
					num++;
				}
			}
			else
			{
				ItemList<string> dimensionNames = this.queryBuilder.GetDimensionNames();
				bool flag6 = dimensionNames != null;
				if (flag6)
				{
					foreach (string text in dimensionNames)
					{
						this.AppendColumn(builder, ConnectionStringParser2.yy(this.columns.y(text).GetExtraInfo("other:internalname"), text));
						num++;
					}
				}
				foreach (string dimensionName in this.queryBuilder.GetFilterDimensionNames())
				{
					this.AppendColumn(builder, dimensionName);
					num++;
				}
			}
			// "segment" counts as a dimension only when segments exist, ApiVersion is "v4" and the
			// schema is Universal.
			bool flag8 = includeSegment && ConnectionStringParser2.yi(this.cis.mP("ApiVersion"), "v4") && ConnectionStringParser2.yi(this.cis.mP("schema"), AnalyticsBase.UniversalSchema);
			if (flag8)
			{
				this.AppendColumn(builder, "segment");
				num++;
			}
			// The cap is 9 dimensions for ApiVersion "v4" and 7 for any other version. For
			// example, 8 dimensions pass under v4 but throw "At most 7 dimensions" otherwise.
			int num2 = ConnectionStringParser2.yi(this.cis.mP("ApiVersion"), "v4") ? 9 : 7;
			bool flag9 = num > num2;
			if (flag9)
			{
				string text2 = "GetAnalyticsDataException";
				string text3 = "At most {0} dimensions can be specified in the query.";
				object[] array = new object[1];
				array[0] = num2;
				throw LocalizedMessages.CreateException(text2, text3, array);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Sets both default flags. They are off with no connection or parser and on for a wildcard
		/// SELECT. Otherwise both go off if any catalog column that is not a pseudo column is
		/// missing from the selected list, compared in lowercase. Dimensions then come back on when
		/// no selected column is a dimension. For example, with catalog columns a, b and c, "SELECT
		/// a, b" turns both off, and if neither a nor b is a dimension, dimension defaults return.
		/// </summary>
		private void ResolveDefaults()
		{
			bool flag = this.connection == null || this.parser == null;
			if (flag)
			{
				this.useDefaultMetrics = false;
				this.useDefaultDimensions = false;
			}
			else
			{
				bool flag2 = this.queryBuilder.allColumns.l() > 0 && this.queryBuilder.allColumns.W(0).Kind == GaQueryBuilder.ColumnKind.wildcard;
				if (flag2)
				{
					this.useDefaultMetrics = true;
					this.useDefaultDimensions = true;
				}
				else
				{
					EvdeFen.Sql.ColumnInfo[] array = this.columns.u();
					for (int i = 0; i < array.Length; i++)
					{
						EvdeFen.Sql.ColumnInfo columnInfo = array[i];
						bool flag3 = false;
						string text = columnInfo.GetColumnName();
						bool flag4 = text == null || ConnectionStringParser2.Z(columnInfo.GetExtraInfo("IsPseudoColumn"), false);
						if (flag4)
						{
							continue;
						}
						text = text.ToLower();
						for (int i2 = 0; i2 < this.queryBuilder.allColumns.l(); i2++)
						{
							flag4 = this.queryBuilder.allColumns.W(i2).ColumnName.ToLower().Equals(text);
							if (flag4)
							{
								flag3 = true;
								break;
							}
						}
						if (!flag3)
						{
							this.useDefaultMetrics = false;
							this.useDefaultDimensions = false;
							break;
						}
					}
					bool hasDimension = false;
					for (int j = 0; j < this.queryBuilder.allColumns.l(); j++)
					{
						if (this.queryBuilder.allColumns.W(j).Kind == GaQueryBuilder.ColumnKind.dimension)
						{
							hasDimension = true;
							break;
						}
					}
					if (!hasDimension)
					{
						this.useDefaultDimensions = true;
					}
				}
				flag = ConnectionStringParser2.yi(this.tableName, "Global_Access_Object");
				if (flag)
				{
					this.useDefaultMetrics = false;
					this.useDefaultDimensions = false;
				}
				// Connection properties can override the flags afterwards. usedefaultdimensions is
				// read only on the branch where the fS check on usedefaultmetrics holds, and an
				// ApiException from either conversion becomes its own error.
				if (!flag)
				{
					flag = ConnectionStringParser2.fS((string)this.connection.GetConnectionProperty("usedefaultmetrics"));
					if (!flag)
					{
						try
						{
							bool flag5 = ConnectionStringParser2.Z((string)this.connection.GetConnectionProperty("usedefaultmetrics"), false);
							this.useDefaultMetrics = flag5;
						}
						catch (ApiException)
						{
							throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Value for UseDefaultMetrics connection property is not set to a valid boolean.", new object[0]);
						}
					}
					else
					{
						flag = ConnectionStringParser2.fS((string)this.connection.GetConnectionProperty("usedefaultdimensions"));
						if (!flag)
						{
							try
							{
								bool flag5 = ConnectionStringParser2.Z((string)this.connection.GetConnectionProperty("usedefaultdimensions"), false);
								this.useDefaultDimensions = flag5;
							}
							catch (ApiException)
							{
								throw LocalizedMessages.CreateException("GetAnalyticsDataException", "Value for UseDefaultDimensions connection property is not set to a valid boolean.", new object[0]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// With both defaults on, it lists every catalog column that is not a pseudo column and not
		/// flagged Y, sending h-flagged columns to dimensions and the rest to metrics. Otherwise it
		/// takes the selected columns by Kind and skips unknownType. Names are lowercased unless
		/// they contain "custom", so "Sessions" becomes "sessions" while "customVar1" stays as
		/// written.
		/// </summary>
		private void CollectSelectColumns(CriteriaTrace dimensionList, CriteriaTrace metricList)
		{
			bool flag = this.useDefaultMetrics && this.useDefaultDimensions;
			if (flag)
			{
				EvdeFen.Sql.ColumnInfo[] array = this.columns.u();
				for (int i = 0; i < array.Length; i = checked(i + 1))
				{
					EvdeFen.Sql.ColumnInfo columnInfo = array[i];
					string text2 = columnInfo.GetColumnName().Contains("custom") ? columnInfo.GetColumnName() : columnInfo.GetColumnName().ToLower();
					bool flag2 = this.queryBuilder.IsPseudoColumn(columnInfo) || ConnectionStringParser2.Z(columnInfo.GetExtraInfo(AnalyticsTableBase.Y), false);
					if (!flag2)
					{
						bool flag3 = ConnectionStringParser2.Z(columnInfo.GetExtraInfo(AnalyticsTableBase.h), false);
						if (flag3)
						{
							flag2 = dimensionList.B() > 0;
							if (flag2)
							{
								dimensionList.sY(",");
							}
							dimensionList.sY(text2);
						}
						else
						{
							flag2 = metricList.B() > 0;
							if (flag2)
							{
								metricList.sY(",");
							}
							metricList.sY(text2);
						}
					}
				}
			}
			else
			{
				for (int j = 0; j < this.queryBuilder.allColumns.l(); j = checked(j + 1))
				{
					GaQueryBuilder.ColumnEntry et = this.queryBuilder.allColumns.W(j);
					string text = (et.ColumnName.Contains("custom") ? et.ColumnName : et.ColumnName.ToLower());
					bool flag2 = et.Kind == GaQueryBuilder.ColumnKind.unknownType;
					if (!flag2)
					{
						flag2 = et.Kind == GaQueryBuilder.ColumnKind.dimension;
						if (flag2)
						{
							flag2 = dimensionList.B() > 0;
							if (flag2)
							{
								dimensionList.sY(",");
							}
							dimensionList.sY(text);
						}
						else
						{
							flag2 = et.Kind == GaQueryBuilder.ColumnKind.metric;
							if (flag2)
							{
								flag2 = metricList.B() > 0;
								if (flag2)
								{
									metricList.sY(",");
								}
								metricList.sY(text);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates a new command object for each call. The Reporting and Global_Access_Object
		/// operations both get a ReportRequest, and any unmatched name throws "Unknown operation".
		/// </summary>
		private IAnalyticsCommand CreateCommand(string operation)
		{
			IAnalyticsCommand result;
			bool flag = operation.Equals("googleanalyticsReportingList");
			if (flag)
			{
				result = new ReportRequest();
			}
			else
			{
				flag = operation.Equals("googleanalyticsGlobalAccessObject");
				if (flag)
				{
					result = new ReportRequest();
				}
				else
				{
					flag = operation.Equals("googleanalyticsRealTimeReportingList");
					if (flag)
					{
						result = new ReportsRequest();
					}
					else
					{
						flag = operation.Equals("googleanalyticsAccountsList");
						if (flag)
						{
							result = new AccountsProvider();
						}
						else
						{
							flag = operation.Equals("googleanalyticsAccountSummariesList");
							if (flag)
							{
								result = new AccountSummariesProvider();
							}
							else
							{
								flag = operation.Equals("googleanalyticsPropertiesList");
								if (flag)
								{
									result = new WebPropertiesRequest();
								}
								else
								{
									flag = StringSlicer.c(operation, "googleanalyticsMetadataList");
									if (flag)
									{
										result = new MetadataRequest();
									}
									else
									{
										flag = (operation.Equals("googleanalyticsuserLinks") || operation.Equals("googleanalyticsgoogleAdsLinks") || operation.Equals("googleanalyticsfirebaseLinks") || operation.Equals("googleanalyticswebDataStreams") || operation.Equals("googleanalyticsandroidAppDataStreams") || operation.Equals("googleanalyticsiosAppDataStreams"));
										if (flag)
										{
											result = new PropertyListRequest();
										}
										else
										{
											flag = operation.Equals("googleanalyticsProfilesList");
											if (flag)
											{
												result = new ProfilesRequest();
											}
											else
											{
												flag = operation.Equals("googleanalyticsSegmentsList");
												if (flag)
												{
													result = new SegmentListRequest();
												}
												else
												{
													flag = operation.Equals("googleanalyticsWebPropertiesList");
													if (flag)
													{
														result = new WebPropertyListRequest();
													}
													else
													{
														flag = operation.Equals("googleanalyticsUserActivityList");
														if (flag)
														{
															result = new UserActivityRequest();
														}
														else
														{
															flag = operation.Equals("googleanalyticsGoalsList");
															if (flag)
															{
																result = new GoalsRequest();
															}
															else
															{
																string text = "GetAnalyticsDataException";
																string text2 = "Unknown operation: {0}";
																object[] array = new object[1];
																object[] array2 = array;
																int num = 0;
																array2[num] = operation;
																throw LocalizedMessages.CreateException(text, text2, array);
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
			return result;
		}

		/// <summary>
		/// Does nothing once a positive rowLimit is reached. Otherwise it counts the record, using
		/// checked arithmetic so an overflow throws, and keeps its page token for RunForParents.
		/// </summary>
		public void HandleResponse(JsonRecord record)
		{
			bool flag = this.rowLimit > 0 && this.rowCount >= this.rowLimit;
			if (!flag)
			{
				this.rowCount = checked(this.rowCount + 1);
				string text = record.mP("nextLink");
				this.nextPageToken = record.mP("nextPageToken");
				flag = !ConnectionStringParser2.fS(text);
				if (flag)
				{
					// A nextLink or page token is passed back as "rows@next" in the form
					// "value|count", which Execute splits when resuming. When both are present,
					// the token version is passed last. For example, token "t2" on the 41st record
					// gives "t2|41".
					record.Em("rows@next", string.Concat(new object[]
					{
						text,
						"|",
						this.rowCount
					}));
				}
				flag = !ConnectionStringParser2.fS(this.nextPageToken);
				if (flag)
				{
					record.Em("rows@next", string.Concat(new object[]
					{
						this.nextPageToken,
						"|",
						this.rowCount
					}));
				}
				flag = this.isV3;
				if (flag)
				{
					// Both lists are split on commas and paired by position. A dimensions value
					// "US,mobile" with selected columns "country,devicecategory" passes "US" under
					// "country" and "mobile" under "devicecategory".
					string[] array = ConnectionStringParser2.yc(this.dimensionColumns.ToString(), ",");
					string[] array2 = ConnectionStringParser2.yc(record.mP("dimensions"), ",");
					flag = array2 != null;
					if (flag)
					{
						// Each response value is indexed by the position of a selected column. If
						// the response holds fewer values than there are selected columns, only
						// the values present are copied.
						for (int i = 0; i < array.Length && i < array2.Length; i = checked(i + 1))
						{
							record.Em(array[i], (string)array2[i]);
						}
					}
					array = ConnectionStringParser2.yc(this.metricColumns.ToString(), ",");
					array2 = ConnectionStringParser2.yc(record.mP("metrics"), ",");
					flag = array2 != null;
					if (flag)
					{
						for (int j = 0; j < array.Length && j < array2.Length; j = checked(j + 1))
						{
							record.Em(array[j], (string)array2[j]);
						}
					}
				}
				else
				{
					// Each internal-name key's value in the record is passed again under the
					// mapped column name.
					EntryIterator iterator = this.columnNameMap.y();
					while (iterator.sY())
					{
						string key = (string)iterator.sC();
						record.Em((string)this.columnNameMap.p(key), record.mP(key));
					}
				}
				// Every mirrored WHERE filter is passed to B.Vx for each record before B.mU is
				// called.
				string[] array3 = ConnectionStringParser2.fN(this.mirroredFilters);
				foreach (string name in array3)
				{
					this.B.Vx(name, (string)this.mirroredFilters.p(name));
				}
				this.B.mU();
			}
		}
	}
}
