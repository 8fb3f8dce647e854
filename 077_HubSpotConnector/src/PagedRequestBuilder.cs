/*
 * Turns a parsed SQL statement into a paged HTTP request description for the HubSpot API, runs it
 * through PagedQueryExecutor and processes each returned row. For SELECT, ProcessRequest has the
 * QueryTranslator produce an endpoint path, endpoint kind and criteria, then adds the repeat
 * element, name/value parameters, paging token and limit, and passes this instance to the executor
 * so that HandleRow is the row callback. HandleRow renames columns, applies table-specific
 * adjustments and records where the next page starts, in nextOffset, in rows@next or with the page
 * provider. ProcessRequest keeps re-requesting while a nextOffset is set and no row has been
 * counted. Row counters, the endpoint kind and the column lists are instance state shared by all
 * of these calls, so one instance serves one request.
 */
namespace HubSpotConnector
{
	using System;
	internal class PagedRequestBuilder : QueryCommandBase, IRequestHandler, IDefinitionReader
	{
		/// <summary>
		/// Columns chosen by the translator. For properties-history tables,
		/// PreparePropertiesHistory rebuilds this list from the parent table's property columns.
		/// </summary>
		private ItemList<EvdeFen.Sql.ColumnInfo> selectedColumns;
		/// <summary>
		/// Name-to-index map of the row being renamed in HandleRow; entries keyed by a path-derived
		/// name are moved to the column name.
		/// </summary>
		private ConnectionProperties rowMap;
		/// <summary>
		/// Output column that receives each row's 'breakdown' value. It is set only by
		/// BuildAnalyticsUrl, and while it is null HandleRow skips the breakdown step.
		/// </summary>
		private string dimensionColumn;
		/// <summary>
		/// True when the analytics granularity starts with 'summarize/', ignoring case; the
		/// breakdown is then also written to 'breakdowndate'.
		/// </summary>
		private bool isSummarize;
		/// <summary>
		/// Read from the context in ProcessRequest before any request runs, because HandleRow and
		/// ExecutePropertyBatches queue continuation entries with it.
		/// </summary>
		private PageProvider2 pageProvider;
		/// <summary>
		/// Last non-empty dealId seen; later properties-history rows that lack one reuse it.
		/// </summary>
		private string lastDealId;
		private string lastCompanyId;
		/// <summary>
		/// Criteria returned by the translator, keyed by names such as ExtraUrlParameters,
		/// granularity, start, end and the drilldown keys.
		/// </summary>
		private LookupDictionary<string, FilterEntry> filters;
		/// <summary>
		/// Entry point for one command. A non-SELECT statement is acted on only when it is a stored
		/// procedure; a SELECT is translated, turned into a request and paged until continuation
		/// stops.
		/// </summary>
		public void ProcessRequest(ActionContext context)
		{
			Initialize(context);
			
			RequireOAuth();
			
			pageProvider = (PageProvider2)context.OU("pageprovider");
			
			global::ConnectionProperties properties;
			System.Nullable<bool> useSinceFilter;
			bool showListMemberships;
			string pagingParameter, repeatElement;
			EvdeFen.Sql.ColumnInfo column;
			string relativePath, propertiesKey, parameter;
			int separator;
			string pageToken;
			string[] parts;
			string limitParameter, resourceSuffix, previousOffset;
			bool replaced;
			int index;
			string tableName, url;
			HubSpotEndpoints.EndpointKind kind;
			ResultRow[] results;
			ResultRow first;
			// Any statement other than SELECT takes this branch, and nothing happens unless it is
			// a stored procedure.
			if(!(Parser.GetStatementType() == EvdeFen.Sql.StatementType.SELECT))
			{
				
				if(Parser.IsStoredProcedure())
				{
					
					base.Request.KK("subrepeatpath", context.Dl("subrepeatpath"));
					tableName = context.Dl("tablename");
					
					// A stored procedure with no table name is rejected before any request is
					// built.
					if(StringHelper.Qj(tableName))
					{
						
						throw ErrorFactory3.CreateSqlError("There is a problem with the stored procedure. Expected a table name to be specified but instead found none for stored procedure [{0}].", Parser.GetOriginal());
					}
					
					repeatElement = "";
					url = "";
					kind = (HubSpotEndpoints.EndpointKind)0;
					
					// ContactStatistics is the only table name that selects an endpoint here; any
					// other name leaves kind at 0 and raises the error below.
					if(TextHelper.r(tableName, "ContactStatistics"))
					{
						
						kind = (HubSpotEndpoints.EndpointKind)101;
						url = HubSpotEndpoints.GetEndpointUrl(kind);
					}
					
					if(kind == (HubSpotEndpoints.EndpointKind)0)
					{
						throw ErrorFactory3.CreateSqlError("Unable to execute the stored procedure {0}. There is a problem with the defined table name.", Parser.GetOriginal());
					}
					
					repeatElement = HubSpotEndpoints.GetJsonRootPath(kind);
					
					base.Request.KK("url", url);
					
					base.Request.KK("repeatelement", repeatElement);
					
					// The stored-procedure request returns its rows as an array instead of going
					// through HandleRow.
					results = context.Ua(new PagedQueryExecutor(), base.Request, context.WK());
					
					// Only the first result row is used, and an empty result writes nothing.
					if(results.Length > 0)
					{
						
						first = results[0];
						
						// The lastnewcontactat value passes through ToUnixMillis before it is
						// stored in the output.
						base.Context.RJ("lastnewcontactat", this.ToUnixMillis(first.Oc("lastnewcontactat")));
						
						base.Context.RJ("contacts", first.Oc("contacts"));
						
						base.Context.WI();
					}
				}
			}
			else
			{
				// These flags are read later by HandleRow, so they are set before any request
				// runs.
				isPropertiesHistory = StringHelper.bq(TableName, "PropertiesHistory", true);
				
				isEmailCampaigns = StringHelper.oE(TableName, "EmailCampaigns");
				
				PrepareRequest();
				
				properties = ColumnLookup.tv(context);
				
				// A null USE_SINCE_FILTER value means the decision has not been made yet; the
				// record-count probe in IsWithinRecordLimit then decides it and the result is
				// stored under the same key.
				useSinceFilter = (System.Nullable<bool>)ColumnLookup.rH(properties, "USE_SINCE_FILTER");
				
				if(useSinceFilter == null)
				{
					
					useSinceFilter = new System.Nullable<bool>(IsWithinRecordLimit());
					
					ColumnLookup.vb(properties, "USE_SINCE_FILTER", useSinceFilter);
				}
				
				PrepareRequest();
				
				if(!StringHelper.Qj(context.Dl("rows@next")))
				{
					
					base.RequestBuilder.H(context.Dl("rows@next"));
				}
				
				showListMemberships = Connection.GetBoolProperty("ShowListMemberships", true);
				
				base.RequestBuilder.u(showListMemberships);
				
				((QueryTranslator)base.RequestBuilder).SetAlias(TableName);
				
				base.RequestBuilder.w(useSinceFilter.Value);
				
				base.RequestBuilder.o(base.Statement);
				
				// Translation yields the endpoint path, the endpoint kind and the criteria. A kind
				// of 0 means no endpoint matched, and then no request is made.
				EndpointPath = ((QueryTranslator)base.RequestBuilder).GetOutput();
				
				endpointKind = base.RequestBuilder.L();
				
				filters = ((QueryTranslator)base.RequestBuilder).GetCriteria();
				
				if(endpointKind != (HubSpotEndpoints.EndpointKind)0)
				{
					
					// Kinds 73 and 125 with no query string in the path go to ResultWriter instead
					// of the paged request below.
					if(IsFilterableQuery(endpointKind, EndpointPath, Parser.GetStatement()))
					{
						
						new ResultWriter().t(endpointKind, base.Context, base.Request, TableName, TableMetadata, base.RequestBuilder.B());
					}
					else
					{
						
						pagingParameter = HubSpotEndpoints.GetPagingParameter(endpointKind);
						
						ApplyFormSubmissionMode(TableName, Connection, base.Request, base.RequestBuilder.n());
						
						repeatElement = HubSpotEndpoints.GetJsonRootPath(endpointKind);
						
						// The selected-column list must be captured before
						// PreparePropertiesHistory, which clears and refills it.
						this.selectedColumns = base.RequestBuilder.F();
						
						if(isPropertiesHistory)
						{
							
							this.PreparePropertiesHistory(repeatElement);
						}
						else
						{
							
							base.Request.KK("repeatelement", repeatElement);
						}
						
						// When no propertyrepeatelement entry was recorded, no property column
						// qualified, so the method ends without a request.
						if(isPropertiesHistory && base.Request.OJ("propertyrepeatelement") == 0)
						{
							
							return;
						}
						
						// Table columns are kept for HandleRow, which uses them for renaming and
						// for Contacts option labels.
						tableColumns = ColumnLookup.F(context, TableName);
						
						using(ItemEnumerator<EvdeFen.Sql.ColumnInfo> scope = this.selectedColumns.Y())
						{
							
							while(scope.MoveNext())
							{
								
								column = scope.Current;
								
								// Kind 103 reads the alternative relative path and every other
								// kind reads the normal one, matching the path choice that
								// HandleRow makes for kind 103.
								relativePath = endpointKind == (HubSpotEndpoints.EndpointKind)103 ? column.GetExtraInfo("other:alternativerelativexpath") : column.GetExtraInfo("other:relativexpath");
								
								// Aggregate columns are recorded with their full path, the repeat
								// element followed by the relative path; for example '/json' and
								// '/total' give '/json/total'. The path and the column name are
								// written in the same order so they pair up.
								if(StringHelper.ob(column.GetExtraInfo("other:isaggregate"), false))
								{
									base.Request.KI("aggregatexpaths", string.Concat(repeatElement, relativePath));
									base.Request.KI("aggregatenames", column.GetColumnName());
								}
							}
						}
						
						// DealStages always asks for dealstage history without associations. Each
						// paramnames entry is followed by its paramvalues entry so that names and
						// values line up by index.
						if(StringHelper.oE(TableName, "DealStages"))
						{
							
							base.Request.KI("paramnames", "includeAssociations");
							base.Request.KI("paramvalues", "false");
							base.Request.KI("paramnames", "propertiesWithHistory");
							base.Request.KI("paramvalues", "dealstage");
							base.Request.KI("paramnames", "property");
							base.Request.KI("paramvalues", "dealstage");
						}
						else if(endpointKind == (HubSpotEndpoints.EndpointKind)68 || endpointKind == (HubSpotEndpoints.EndpointKind)54 || endpointKind == (HubSpotEndpoints.EndpointKind)97 || endpointKind == (HubSpotEndpoints.EndpointKind)95 || endpointKind == (HubSpotEndpoints.EndpointKind)102 || endpointKind == (HubSpotEndpoints.EndpointKind)63 || endpointKind == (HubSpotEndpoints.EndpointKind)72 || endpointKind == (HubSpotEndpoints.EndpointKind)61 || endpointKind == (HubSpotEndpoints.EndpointKind)131 || endpointKind == (HubSpotEndpoints.EndpointKind)132 || endpointKind == (HubSpotEndpoints.EndpointKind)103 || endpointKind == (HubSpotEndpoints.EndpointKind)133 || endpointKind == (HubSpotEndpoints.EndpointKind)139 || endpointKind == (HubSpotEndpoints.EndpointKind)140 || endpointKind == (HubSpotEndpoints.EndpointKind)136 || endpointKind == (HubSpotEndpoints.EndpointKind)84 || endpointKind == (HubSpotEndpoints.EndpointKind)146 || endpointKind == (HubSpotEndpoints.EndpointKind)147)
						{
							
							propertiesKey = HubSpotEndpoints.GetPropertiesKey(endpointKind);
							
							// Properties-history tables run as URL-length-limited batches in
							// ExecutePropertyBatches instead of the single request below.
							if(isPropertiesHistory)
							{
								
								this.ExecutePropertyBatches(context, EndpointPath, this.selectedColumns, propertiesKey);
								
								return;
							}
							
							if(endpointKind == (HubSpotEndpoints.EndpointKind)72 || endpointKind == (HubSpotEndpoints.EndpointKind)84 || endpointKind == (HubSpotEndpoints.EndpointKind)146 || endpointKind == (HubSpotEndpoints.EndpointKind)147)
							{
								
								base.Request.KI("paramnames", "includeAssociations");
								base.Request.KI("paramvalues", "true");
							}
							
							if(base.RequestBuilder.Y())
							{
								
								base.Request.KI("paramnames", "showListMemberships");
								base.Request.KI("paramvalues", "true");
							}
							
							// Kind 103 gets the sink and matchProperties settings and no property
							// list. Kind 97, when as many columns are selected as the table has,
							// also gets no property list. In every other case, each selected
							// column with a selectname adds one properties parameter.
							if(endpointKind == (HubSpotEndpoints.EndpointKind)103)
							{
								
								base.Request.KK("setUseSink", "true");
								base.Request.KK("matchProperties", "true");
							}
							else if(!(tableColumns.Length == this.selectedColumns.Eh() && endpointKind == (HubSpotEndpoints.EndpointKind)97))
							{
								
								using(ItemEnumerator<EvdeFen.Sql.ColumnInfo> scope = this.selectedColumns.Y())
								{
									
									while(scope.MoveNext())
									{
										
										column = scope.Current;
										
										if(!StringHelper.Qj(column.GetExtraInfo("other:selectname")))
										{
											
											base.Request.KI("paramnames", propertiesKey);
											base.Request.KI("paramvalues", column.GetExtraInfo("other:selectname"));
										}
									}
								}
							}
						}
						else if(endpointKind == (HubSpotEndpoints.EndpointKind)110)
						{
							
							base.Request.KI("paramnames", "includeProperties");
							base.Request.KI("paramvalues", "true");
						}
						else if(endpointKind == (HubSpotEndpoints.EndpointKind)163)
						{
							
							EndpointPath = BuildAnalyticsUrl(Parser, EndpointPath);
						}
						
						// ExtraUrlParameters holds name=value pairs separated by ','; for example
						// 'a=1,b=2' adds a=1 and b=2. A pair with no '=', or with '=' first or
						// last such as '=1' or 'a=', raises a data-source error. Only the first
						// '=' splits a pair, so 'a=b=c' gives name 'a' and value 'b=c'.
						if(filters.ContainsKey("ExtraUrlParameters"))
						{
							
							parts = StringHelper.mv(filters.C("ExtraUrlParameters").GetValue(), ',');
							
							for(int paramIndex = 0; paramIndex < parts.Length; paramIndex++)
							{
								parameter = parts[paramIndex];
								
								separator = parameter.IndexOf('=');
								
								if(separator == -1 || separator == parameter.Length - 1 || separator == 0)
								{
									
									throw ErrorFactory3.CreateDataSourceError("The input for ExtraUrlParameters is incorrect. The input '{0}' is not a valid name=value pair.", parameter);
								}
								
								base.Request.KI("paramnames", TextHelper.q(parameter, 0, separator));
								base.Request.KI("paramvalues", TextHelper.F(parameter, separator + 1));
							}
						}
						
						pageToken = base.RequestBuilder.j();
						
						// A continued query carries rows@next as 'rowNumber|token'. For example
						// '200|abc' restores rowNumber 200 so numbering continues, and replaces
						// the translator's token with 'abc'. The value must contain '|'.
						if(!StringHelper.Qj(context.Dl("rows@next")))
						{
							
							parts = StringHelper.ml(context.Dl("rows@next"), "|");
							
							this.rowNumber = StringHelper.jo(parts[0]);
							
							pageToken = parts[1];
						}
						
						// The paging parameter is sent only when both a token and a parameter name
						// exist.
						if(!(StringHelper.Qj(pageToken) || StringHelper.Qj(pagingParameter)))
						{
							
							base.Request.KI("paramnames", pagingParameter);
							base.Request.KI("paramvalues", pageToken);
						}
						
						// pageSize is also read by HandleRow, which starts offset paging once a
						// page holds exactly this many rows.
						this.pageSize = HubSpotEndpoints.GetPageSize(endpointKind);
						
						limitParameter = HubSpotEndpoints.GetLimitParameter(endpointKind);
						
						if(limitParameter != null)
						{
							
							base.Request.KI("paramnames", limitParameter);
							base.Request.KI("paramvalues", StringHelper.jm(this.pageSize));
						}
						
						base.Request.KK("url", EndpointPath);
						
						if(!StringHelper.Qj(context.Dl("subrepeatpath")))
						{
							
							base.Request.KK("subrepeatpath", string.Concat(repeatElement, context.Dl("subrepeatpath")));
						}
						
						// When both apply, the resource-suffix subrepeatpath is written after the
						// one from the context. Both paths are prefixed with the repeat element.
						resourceSuffix = HubSpotEndpoints.GetResourceSuffix(endpointKind);
						
						if(!StringHelper.Qj(resourceSuffix))
						{
							
							base.Request.KK("subrepeatpath", string.Concat(repeatElement, resourceSuffix));
						}
						
						// Kind 147 is sent as POST, with a body produced by the request builder.
						if(endpointKind == (HubSpotEndpoints.EndpointKind)147)
						{
							
							base.Request.KK("requesttype", "POST");
							base.Request.KK("postdata", base.RequestBuilder.X());
						}
						
						// This instance goes to the executor with the request, so its HandleRow
						// receives each row.
						context.GZ(new PagedQueryExecutor(), base.Request, this, context.WK());
						
						previousOffset = null;
						
						// A re-request happens only while HandleRow has left an offset and no row
						// has been counted, for example when a page carried only a childpagingrow
						// marker. If the same offset comes back twice, the method returns instead
						// of fetching the same page again.
						while(!StringHelper.Qj(nextOffset) && this.rowCount == 0)
						{
							
							if(StringHelper.oE(previousOffset, nextOffset))
							{
								
								return;
							}
							
							previousOffset = nextOffset;
							
							replaced = false;
							
							// The paging parameter is overwritten at its own index in paramvalues,
							// or appended if it is absent, so the request never carries two
							// tokens.
							for(index = 0; index < base.Request.OJ("paramnames"); index++)
							{
								
								if(StringHelper.oE(base.Request.KR("paramnames", index), pagingParameter))
								{
									
									base.Request.UU("paramvalues", nextOffset, index);
									
									replaced = true;
									
									break;
								}
							}
							
							if(!replaced)
							{
								
								base.Request.KI("paramnames", pagingParameter);
								base.Request.KI("paramvalues", nextOffset);
							}
							
							// The offset is cleared before the request so that the loop continues
							// only when this page supplies a new one.
							nextOffset = null;
							
							context.GZ(new PagedQueryExecutor(), base.Request, this, context.WK());
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Runs a properties-history request. On a continued page (the builder check is non-empty),
		/// rows@next is read as 'url|token' and gives the URL and the paging token. Otherwise the
		/// property selection is split into query-string chunks by BuildSelectChunks: the first
		/// chunk is appended to the URL and requested now, and each further chunk is queued with
		/// the page provider as the base URL plus the chunk, followed by '| 0'.
		/// </summary>
		private void ExecutePropertyBatches(ActionContext context, string baseUrl, ItemList<EvdeFen.Sql.ColumnInfo> columns, string propertiesKey)
		{
			string url = baseUrl;
			
			if(!StringHelper.Qj(base.RequestBuilder.o()))
			{
				
				string[] parts = StringHelper.ml(context.Dl("rows@next"), "|");
				
				url = parts[0];
				
				base.Request.KI("paramnames", HubSpotEndpoints.GetPagingParameter(endpointKind));
				base.Request.KI("paramvalues", parts[1]);
			}
			else
			{
				
				string[] chunks = StringHelper.kg(BuildSelectChunks(columns, maxUrlLength, maxPropertiesPerRequest, propertiesKey));
				
				url += chunks[0];
				
				for(int chunk = 1; chunk < chunks.Length; chunk++)
				{
					
					pageProvider.EZ(baseUrl + chunks[chunk] + "| 0");
				}
			}
			
			base.Request.KK("url", url);
			
			context.GZ(new PagedQueryExecutor(), base.Request, this, context.WK());
		}
		
		/// <summary>
		/// Rebuilds selectedColumns from the parent table's columns. Only columns whose relative
		/// path starts with '/properties/' and that pass the excluded and included name lists are
		/// kept. Each kept column records a propertyrepeatelement path under the repeat element,
		/// and its selectname is stored against its column name in mergeMap, which MapPropertyNames
		/// uses later. Afterwards each id from the builder is recorded as an idlist entry.
		/// </summary>
		private void PreparePropertiesHistory(string repeatElement)
		{
			PropertyGroup parent;
			EvdeFen.Sql.TableInfo table = ColumnLookup.C(base.Context, TableName, true);
			
			parent = ColumnLookup.A(base.Context, table.GetExtraInfo("other:parent"));
			
			base.Request.KK("setUseSink", "true");
			
			ItemList<string> excluded = base.RequestBuilder.s();
			
			ItemList<string> included = base.RequestBuilder.A();
			
			this.selectedColumns.Clear();
			
			EvdeFen.Sql.ColumnInfo[] columns = parent.j();
			
			for(int index = 0; index < columns.Length; index++)
			{
				
				EvdeFen.Sql.ColumnInfo column = columns[index];
				string path = column.GetExtraInfo("other:relativexpath");
				string selectName = column.GetExtraInfo("other:selectname");
				string name = column.GetColumnName();
				
				if(!StringHelper.Qj(path) && path.StartsWith("/properties/"))
				{
					
					// The included list restricts the selection only when its count is above zero;
					// an excluded name is dropped in every case.
					if(!excluded.Contains(name) && (included.Eh() <= 0 || included.Contains(name)))
					{
						
						if(!StringHelper.Qj(selectName))
						{
							mergeMap.t(selectName, name);
						}
						
						path = string.Concat(repeatElement, StringHelper.bR(path, "/value", "/versions"));
						
						this.selectedColumns.Add(column);
						
						base.Request.KK("propertyrepeatelement#", path);
					}
				}
			}
			
			using(ItemEnumerator<string> ids = base.RequestBuilder.m().Y())
			{
				
				while(ids.MoveNext())
				{
					
					string id = ids.Current;
					
					base.Request.KK("idlist#", id);
				}
			}
		}
		
		/// <summary>
		/// Always returns an empty string.
		/// </summary>
		public string GetBlankToken()
		{
			
			string token = "";
			return token;
		}
		
		/// <summary>
		/// True only for kinds 73 and 125 when the URL has no query string, meaning it has no '?'
		/// or its only '?' is the last character. Kind 73 is still false when the statement selects
		/// exactly one plain column that compares equal to 'id'. For example, kind 125 with 'x?'
		/// gives true, and with 'x?a=1' gives false.
		/// </summary>
		public static bool IsFilterableQuery(HubSpotEndpoints.EndpointKind kind, string url, EvdeFen.Sql.SqlStatement statement)
		{
			bool result = false;
			
			if(url.IndexOf('?') == -1 || url.IndexOf('?') == url.Length - 1)
			{
				
				if(kind == (HubSpotEndpoints.EndpointKind)73 && statement.GetColumns().Size() == 1 && statement.GetColumns().Get(0) is EvdeFen.Sql.SqlGeneralColumn && StringHelper.oE(statement.GetColumns().Get(0).GetColumnName(), "id"))
				{
					
					result = false;
				}
				else if(kind == (HubSpotEndpoints.EndpointKind)73 || kind == (HubSpotEndpoints.EndpointKind)125)
				{
					
					result = true;
				}
			}
			
			return result;
		}

		/// <summary>
		/// Decides whether the since filter is used. Kinds missing from countCheckedKinds return
		/// true without a request. For the others, a probe with count=1 reads '/json/total' and
		/// returns true when the total is at most 10000. For example, 10000 gives true and 10001
		/// gives false. An ApiException makes it return false.
		/// </summary>
		public bool IsWithinRecordLimit()
		{
			((QueryTranslator)base.RequestBuilder).SetAlias(TableName);
			
			base.RequestBuilder.o(base.Statement);
			
			string url = ((QueryTranslator)base.RequestBuilder).GetOutput();
			
			HubSpotEndpoints.EndpointKind kind = base.RequestBuilder.L();
			
			if(!StringHelper.bY(countCheckedKinds, kind.ToString(), true))
			{
				
				return true;
			}
			
			try
			{
				
				// The probe is sent with its own row from the context, not with base.Request, and
				// TotalCountReader collects its total instead of HandleRow.
				ResultRow request = base.Context.WK();
				
				StringHelper.qC(base.Request, request, false);
				
				request.KK("url", url);
				
				request.KK("requestType", "GET");
				
				request.KK("repeatElement", "/json/total");
				
				request.KK("paramNames#", "count");
				
				request.KK("paramValues#", "1");
				
				TotalCountReader reader = new TotalCountReader();
				
				base.Context.fZ(new PagedQueryExecutor(), request, reader);
				
				// The total is parsed with 0 as the fallback argument.
				int total = StringHelper.ok(reader.GetTotal(), 0);
				
				return total <= 10000;
			}
			catch(ApiException)
			{
				
				return false;
			}
		}
		
		/// <summary>
		/// Reads the has-more flag under either spelling, 'has-more' or 'hasMore'. When more data
		/// exists and an offset is present, the offset goes to nextOffset, which WriteAssociations
		/// puts into rows@next. Company ids are written before contact ids.
		/// </summary>
		private void HandleDealAssociations(ResultRow row)
		{
			string companyIds = row.Oc("associations_AssociatedCompanyIds");
			
			string contactIds = row.Oc("associations_AssociatedVids");
			
			string dealId = row.Oc("dealid");
			
			bool hasMore = !StringHelper.Qj(row.Oc("has-more")) && StringHelper.ob(row.Oc("has-more"), false);
			
			if(!hasMore)
			{
				
				hasMore = !StringHelper.Qj(row.Oc("hasMore")) && StringHelper.ob(row.Oc("hasMore"), false);
			}
			
			if(hasMore)
			{
				
				if(!StringHelper.Qj(row.Oc("offset")))
				{
					
					nextOffset = row.Oc("offset");
				}
			}
			
			if(!StringHelper.Qj(companyIds))
			{
				
				WriteAssociations(companyIds, dealId, hasMore, "COMPANY");
			}
			
			if(!StringHelper.Qj(contactIds))
			{
				
				WriteAssociations(contactIds, dealId, hasMore, "CONTACT");
			}
		}
		
		/// <summary>
		/// Writes one output row for each value in the id list, with the deal id and the
		/// association type. rowNumber and rowCount each advance once per id. When more pages
		/// exist, each row carries rows@next as 'rowNumber|nextOffset', for example '51|abc'.
		/// </summary>
		private void WriteAssociations(string ids, string dealId, bool hasMore, string associationType)
		{
			string id;
			
			string[] values = StringHelper.mj(ids, true);
			
			for(int index = 0; index < values.Length; index++)
			{
				
				id = values[index];
				
				base.Context.RJ("dealid", dealId);
				
				base.Context.RJ("AssociatedId", id);
				
				base.Context.RJ("AssociationType", associationType);
				
				this.rowNumber++;
				
				this.rowCount++;
				
				if(hasMore)
				{
					
					base.Context.RJ("rows@next", string.Concat(this.rowNumber, "|", nextOffset));
				}
				
				base.Context.WI();
			}
		}
		
		/// <summary>
		/// Row callback from the executor. A row with childpagingrow is only a paging marker: its
		/// value becomes nextOffset, for properties history it is also queued as 'url|token', and
		/// nothing is written. Any other row is renamed if needed, adjusted for its table, counted,
		/// and given continuation data.
		/// </summary>
		public void HandleRow(ResultRow row)
		{
			string childPaging = row.Oc("childpagingrow");
			
			if(!StringHelper.Qj(childPaging))
			{
				
				nextOffset = childPaging;
				
				if(isPropertiesHistory)
				{
					
					pageProvider.EZ(base.Request.Oc("url") + "|" + childPaging);
				}
			}
			else
			{
				
				// Renaming runs on the first data row only, because renameColumns is cleared
				// afterwards, except for kind 103, which renames every row.
				if(renameColumns || endpointKind == (HubSpotEndpoints.EndpointKind)103)
				{
					
					EvdeFen.Sql.ColumnInfo column;
					
					rowMap = (ConnectionProperties)row.Wb();
					
					if(tableColumns != null)
					{
						
						EvdeFen.Sql.ColumnInfo[] columns = tableColumns;
						
						for(int index = 0; index < columns.Length; index++)
						{
							column = columns[index];
							
							string path = column.GetExtraInfo("other:relativexpath");
							
							// For kind 103, a path outside '/properties/' is replaced by the
							// alternative path, as in ProcessRequest's aggregate handling.
							if(endpointKind == (HubSpotEndpoints.EndpointKind)103 && !StringHelper.Qj(path) && !path.StartsWith("/properties/"))
							{
								
								path = column.GetExtraInfo("other:alternativerelativexpath");
							}

							// Aggregate columns are not renamed.
							if(StringHelper.ob(column.GetExtraInfo("other:isaggregate"), false))
							{
							}
							else if(!StringHelper.Qj(path))
							{
								
								// The map key is derived from the lowercased path with '/' turned
								// into '_'. An entry is moved only when that key differs from the
								// lowercased column name and is present in the map.
								string name = column.GetColumnName().ToLower();
								
								string key = path.ToLower();
								
								key = TextHelper.F(key, 1);
								
								key = key.Replace("/", "_");
								
								if(StringHelper.oE(name, key) || !rowMap.ContainsKey(key))
								{
									
									continue;
								}
								
								rowMap.o(name, rowMap.k(key));
								
								rowMap.Remove(key);
							}
						}
					}

					renameColumns = false;
				}
				
				// DealAssociations rows are written entirely by HandleDealAssociations.
				if(TextHelper.r(TableName, "DealAssociations"))
				{
					
					HandleDealAssociations(row);
					
					return;
				}
				else if(TextHelper.r(TableName, "ContactPropertiesHistory") || TextHelper.r(TableName, "dealpropertieshistory"))
				{
					
					// Properties-history rows without an id inherit the last id seen, so every row
					// carries the owning record's id.
					if(!StringHelper.Qj(row.Oc("dealId")))
					{
						
						lastDealId = row.Oc("dealId");
					}
					
					row.KK("dealId", lastDealId);
					
					MapPropertyNames(row, mergeMap);
				}
				else if(TextHelper.r(TableName, "CompanyPropertiesHistory"))
				{
					
					if(!StringHelper.Qj(row.Oc("companyId")))
					{
						
						lastCompanyId = row.Oc("companyId");
					}
					
					row.KK("companyId", lastCompanyId);
					
					MapPropertyNames(row, mergeMap);
				}
				
				base.Context.WM().ON(true);
				
				base.Context.WM().OD(row.WD());
				
				base.Context.WM().Ob(row.Wb());
				
				// On Pages, a DeletedAt value of "0" is written as null.
				if(StringHelper.oE(TableName, "Pages") && "0".Equals(row.Oc("DeletedAt")))
				{
					
					base.Context.RJ("DeletedAt", null);
				}
				else if(TextHelper.r(TableName, "CrmAssociations"))
				{
					
					WriteAssociationResults(row);
					
					bool hasMore = StringHelper.ob(row.Oc("has-more"), false);
					
					if(hasMore && !StringHelper.Qj(row.Oc("offset")))
					{
						
						pageProvider.EZ(string.Concat(this.rowNumber, "|", row.Oc("offset")));
					}
					
					return;
				}
				
				// On Contacts, each non-empty value of a column that has option values is replaced
				// by the label from ResolveOptionLabel.
				if(StringHelper.oE(TableName, "Contacts"))
				{
					
					if(tableColumns != null)
					{
						
						EvdeFen.Sql.ColumnInfo[] columns = tableColumns;
						
						for(int index = 0; index < columns.Length; index++)
						{
							EvdeFen.Sql.ColumnInfo column = columns[index];
							
							string field = StringHelper.js(column.GetColumnName());
							
							if(!StringHelper.Qj(row.Oc(field)) && !StringHelper.Qj(column.GetExtraInfo("other:optionvalues")))
							{
								
								base.Context.RJ(field, ResolveOptionLabel(row.Oc(field), column, true));
							}
						}
					}
				}
				
				// Analytics rows copy 'breakdown' into the dimension column, and also into
				// breakdowndate when summarizing. The drilldown filter values are echoed into
				// FirstDrilldown and SecondDrilldown.
				if(dimensionColumn != null)
				{
					
					string breakdown = row.Oc("breakdown");
					
					base.Context.RJ(dimensionColumn, breakdown);
					
					if(isSummarize)
					{
						
						base.Context.RJ("breakdowndate", breakdown);
					}
					
					if(filters.ContainsKey("firstdrilldown"))
					{
						
						base.Context.RJ("FirstDrilldown", filters.C("firstdrilldown").GetValue());
					}
					
					if(filters.ContainsKey("seconddrilldown"))
					{
						
						base.Context.RJ("SecondDrilldown", filters.C("seconddrilldown").GetValue());
					}
				}
				
				// The column index map is built once, from the first written row, and reused for
				// every later row.
				if(columnIndexMap == null)
				{
					
					columnIndexMap = new ConnectionProperties();
					
					ColumnLookup.X((ConnectionProperties)base.Context.WM().Wb(), TableMetadata, Parser.GetStatement(), columnIndexMap);
				}
				
				ColumnLookup.F((ConnectionProperties)base.Context.WM().Wb(), (ValueList)base.Context.WM().WD(), columnIndexMap);
				
				this.rowCount++;
				
				this.rowNumber++;
				
				// The first row that carries a non-empty total fixes totalCount for the rest of
				// the request.
				if(totalCount == 0)
				{
					
					if(!StringHelper.Qj(row.Oc("total")))
					{
						
						totalCount = StringHelper.ok(row.Oc("total"), 0);
					}
				}
				
				// There are three continuation modes. With has-more and an offset, properties
				// history queues 'url|offset' and other tables set rows@next to
				// 'rowNumber|offset'. With a known total and a full page, the next offset is
				// queued; for example offset 100 and page size 100 at rowNumber 100 give
				// '100|200'. Otherwise, SocialMediaMessages pages by counting rows.
				if(StringHelper.ob(row.Oc("has-more"), false))
				{
					
					if(!StringHelper.Qj(row.Oc("offset")))
					{
						
						if(isPropertiesHistory)
						{
							
							pageProvider.EZ(base.Request.Oc("url") + "|" + row.Oc("offset"));
						}
						else
						{
							
							base.Context.RJ("rows@next", string.Concat(this.rowNumber, "|", row.Oc("offset")));
						}
					}
				}
				else if(totalCount > 0)
				{
					
					if(this.pageSize == this.rowCount)
					{
						
						pageProvider.EZ(string.Concat(this.rowNumber, "|", StringHelper.ok(row.Oc("offset"), 0) + this.pageSize));
					}
				}
				else if(StringHelper.oE(TableName, "SocialMediaMessages") && endpointKind == (HubSpotEndpoints.EndpointKind)82 && this.rowNumber % HubSpotEndpoints.GetPageSize(endpointKind) == 0)
				{
					
					int step = HubSpotEndpoints.GetPageSize(endpointKind);
					
					int offset = 100;
					
					if(!StringHelper.Qj(base.Context.Dl("rows@next")))
					{
						
						offset = StringHelper.jo(StringHelper.ml(base.Context.Dl("rows@next"), "|")[1]) + step;
					}
					
					base.Context.RJ("rows@next", string.Concat(step, "|", offset));
				}
				
				if(StringHelper.oE(TableName, "FormSubmissions"))
				{
					
					if(!StringHelper.Qj(row.Oc("offset")))
					{
						
						base.Context.RJ("rows@next", string.Concat(this.rowNumber, "|", row.Oc("offset")));
					}
				}
				else if(StringHelper.oE(TableName, "Tasks"))
				{
					
					// Tasks continue once rowNumber reaches the page size, using the row's
					// eventDate plus one. For example, eventDate 5000 gives
					// 'rowNumber|5001|false'.
					if(this.rowNumber == HubSpotEndpoints.GetPageSize(endpointKind))
					{
						
						base.Context.RJ("rows@next", string.Concat((object)this.rowNumber, "|", StringHelper.ox(row.Oc("eventDate"), 0L) + 1L, "|false"));
					}
				}
				
				// A DealID row with an empty timestamp is counted above but not written.
				if(StringHelper.oE(TableName, "DealPropertiesHistory") && StringHelper.oE(row.Oc("propertyname"), "DealID") && StringHelper.Qj(row.Oc("timestamp")))
				{
					
					return;
				}
				
				if(isEmailCampaigns)
				{
					
					base.Context.RJ("NumberSent", row.Oc("numbermtadropped"));
				}
				
				base.Context.WI();
			}
		}
		
		/// <summary>
		/// Replaces the row's propertyname value with its mapped name. The row is left unchanged
		/// when it has no propertyname column, when the index is beyond the values, when the name
		/// is empty, or when no mapping exists.
		/// </summary>
		public static void MapPropertyNames(ResultRow row, LookupDictionary<string, string> names)
		{
			ConnectionProperties map = (ConnectionProperties)row.Wb();
			
			ValueList values = (ValueList)row.WD();
			
			int index;
			
			string name;
			
			if(map.ContainsKey("propertyname"))
			{
				
				index = (int)map.k("propertyname");
				
				if(values.C() > index)
				{
					
					name = (string)values.H(index);
					
					if(!StringHelper.Qj(name) && names.ContainsKey(name))
					{
						
						values.B(index, names.C(name));
					}
				}
			}
		}
		
		/// <summary>
		/// FormSubmissionMode is read with 'TableSpecific' as the fallback argument. Contacts sends
		/// 'none' when submissions are not included; otherwise it sends the configured mode, with
		/// TableSpecific turned into 'newest'. ContactFormSubmissions turns TableSpecific into
		/// 'all'. Other tables get no parameter.
		/// </summary>
		public static void ApplyFormSubmissionMode(string tableName, DataConnection connection, ResultRow request, bool includeSubmissions)
		{
			string tableSpecific = "TableSpecific";
			
			string mode = StringHelper.ov(connection.GetConnectionProperty("FormSubmissionMode"), tableSpecific);
			
			if(TextHelper.r(tableName, "Contacts"))
			{
				
				if(!includeSubmissions)
				{
					
					request.KI("paramnames", "formSubmissionMode");
					request.KI("paramvalues", "none");
				}
				else
				{
					
					if(StringHelper.oE(mode, tableSpecific))
					{
						
						mode = "newest";
					}
					
					request.KI("paramnames", "formSubmissionMode");
					request.KI("paramvalues", mode);
				}
			}
			else if(TextHelper.r(tableName, "ContactFormSubmissions"))
			{
				
				if(StringHelper.oE(mode, tableSpecific))
				{
					
					mode = "all";
				}
				
				request.KI("paramnames", "formSubmissionMode");
				request.KI("paramvalues", mode);
			}
		}
		
		/// <summary>
		/// Groups '&amp;key=selectname' parts into query-string chunks, each starting with the
		/// kind-133 limit prefix. A new chunk begins when adding the next part would push the text
		/// past maxLength, or when count has passed maxCount. For example, with key 'properties'
		/// and 20-character names, each part is 32 characters, so about 234 fit in 7500 characters.
		/// Length then ends a chunk before the 250-property count does.
		/// </summary>
		private ItemList<string> BuildSelectChunks(ItemList<EvdeFen.Sql.ColumnInfo> columns, int maxLength, int maxCount, string propertiesKey)
		{
			ItemList<string> chunks = new ItemList<string>();
			
			string part = "";
			
			JoinBuilder builder = new JoinBuilder();
			
			this.AppendLimitParameter(builder);
			
			int count = 0;
			
			for(int index = 0; index < columns.Eh(); index++)
			{
				EvdeFen.Sql.ColumnInfo column = columns.IQ(index);
				
				part = "&" + propertiesKey + "=" + column.GetExtraInfo("other:selectname");
				
				if(count > maxCount || (string.Concat(builder, part).Length > maxLength))
				{
					
					chunks.Add(builder.ToString());
					
					builder.F(0);
					
					this.AppendLimitParameter(builder);
					
					count = 1;
				}
				
				builder.Tf(part);
				
				count++;
			}
			
			// The last partial chunk is kept when it has content; with no columns and no prefix,
			// the list is empty.
			if(builder.r() > 0)
			{
				
				chunks.Add(builder.ToString());
			}
			
			return chunks;
		}
		
		/// <summary>
		/// Only kind 133 gets a prefix: '&amp;', the limit parameter name, '=' and the page size.
		/// </summary>
		private void AppendLimitParameter(JoinBuilder builder)
		{
			
			if(endpointKind == (HubSpotEndpoints.EndpointKind)133)
			{
				
				builder.Tf("&").Tf(HubSpotEndpoints.GetLimitParameter(endpointKind)).Tf("=").Tf((object)HubSpotEndpoints.GetPageSize(endpointKind));
			}
		}
		
		/// <summary>
		/// Builds the analytics URL. It takes at most one selected dimension column, stopping the
		/// scan at a wildcard, or a table-specific default. Granularity comes from the filters and
		/// is 'total' when absent. It then prepares AnalyticsState, formats the URL, and adds sort
		/// and start/end parameters.
		/// </summary>
		private string BuildAnalyticsUrl(EvdeFen.Sql.SqlParser parser, string url)
		{
			string dimension = "";
			
			int objectType = -1;
			
			PropertyGroup table = ColumnLookup.A(base.Context, TableName);
			
			bool hasWildcard = false;
			
			int dimensionCount = 0;
			
			foreach(EvdeFen.Sql.SqlColumn column in parser.GetSelect().GetColumns())
			{
				
				if(column is EvdeFen.Sql.SqlWildcardColumn)
				{
					
					hasWildcard = true;
					
					break;
				}
				else if(StringHelper.ob(table.Uy(column.GetColumnName(), "other:isdimension"), false))
				{
					
					// A second column flagged as a dimension raises an error.
					if(dimensionCount++ > 0)
					{
						
						throw ErrorFactory3.CreateDataSourceError("You have to specify only one dimension.");
					}
					
					dimensionColumn = column.GetColumnName();
					
					dimension = table.Uy(column.GetColumnName(), "other:dimensionname");
				}
			}
			
			string granularity = "total";
			
			if(filters.ContainsKey("granularity"))
			{
				
				granularity = filters.C("granularity").GetValue();
			}
			
			ItemList<string> keys = new ItemList<string>();
			
			MapEntryEnumerator entries = filters.C();
			
			while(entries.SU())
			{
				
				keys.Add(entries.Sf().ToString());
			}
			
			// Any granularity other than 'total' reads every child of '/json' and pushes each
			// element name as breakdown when summarizing, or as breakdowndate otherwise.
			if(!StringHelper.oE(granularity, "total"))
			{
				
				isSummarize = granularity.ToLower().StartsWith("summarize/");
				
				base.Request.KK("repeatelement", "/json/*");
				
				base.Request.KK("pushrepeatelementname", isSummarize ? "breakdown" : "breakdowndate");
			}
			
			// Breakdowns and Contents use their default dimension only when no dimension column
			// was chosen or a wildcard was selected; the other four tables always use a fixed
			// dimension.
			if(TextHelper.r(TableName, "AnalyticsBreakdowns"))
			{
				
				objectType = 1;
				
				if(dimensionCount == 0 || hasWildcard)
				{
					
					dimension = "totals";
					
					dimensionColumn = "Totals";
				}
			}
			else if(TextHelper.r(TableName, "AnalyticsContents"))
			{
				
				objectType = 0;
				
				if(dimensionCount == 0 || hasWildcard)
				{
					
					dimension = "standard-pages";
					
					dimensionColumn = "StandardPages";
				}
			}
			else if(TextHelper.r(TableName, "AnalyticsSessions"))
			{
				
				objectType = 2;
				
				dimension = "sessions";
				
				dimensionColumn = "Sessions";
			}
			else if(TextHelper.r(TableName, "AnalyticsEventCompletions"))
			{
				
				objectType = 3;
				
				dimension = "event-completions";
				
				dimensionColumn = "EventCompletions";
			}
			else if(TextHelper.r(TableName, "AnalyticsForms"))
			{
				
				objectType = 4;
				
				dimension = "forms";
				
				dimensionColumn = "Forms";
			}
			else if(TextHelper.r(TableName, "AnalyticsSocialAssists"))
			{
				
				objectType = 5;
				
				dimension = "social-assists";
				
				dimensionColumn = "SocialAssists";
			}
			
			// A table outside these six that selects no dimension column ends here with an error.
			if(StringHelper.Qj(dimension))
			{
				
				throw ErrorFactory3.CreateDataSourceError("You have to specify the dimension.");
			}
			
			AnalyticsState.e();
			
			int granularityIndex = AnalyticsState.i(granularity);
			
			AnalyticsState.B(objectType, dimension);
			
			AnalyticsState.g(objectType, granularityIndex, keys);
			
			string result = StringHelper.ST(url, dimension, granularity);
			
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlOrderSpec> orderBy = parser.GetSelect().GetOrderBy();
			
			// Sorting is sent only for a single ORDER BY column: its relative path with '/'
			// removed, for example '/visits' becomes 'visits'. Order value 0 is sent as ASC and
			// anything else as DESC.
			if(orderBy.Size() == 1)
			{
				
				base.Request.KI("paramnames", "sort");
				
				EvdeFen.Sql.SqlOrderSpec order = orderBy.Get(0);
				
				base.Request.KI("paramvalues", table.Uy(order.GetResolvedColumnName(), "other:relativexpath").Replace("/", ""));
				
				base.Request.KI("paramnames", "sortDir");
				
				base.Request.KI("paramvalues", (int)order.GetOrder() == 0 ? "ASC" : "DESC");
			}
			
			// The same date object feeds both defaults. Without start, it comes from the end
			// filter (or DateValue.p() when end is missing too), is moved by m(-1) and sent as
			// start. Without end, that object is moved by m(1) and sent as end. Dates are sent as
			// yyyyMMdd.
			bool noStart = !filters.ContainsKey("start");
			
			bool noEnd = !filters.ContainsKey("end");
			
			DateValue date = null;
			
			if(noStart)
			{
				
				date = noEnd ? DateValue.p() : DateValue.Y(filters.C("end").GetValue(), "yyyyMMdd");
				
				date.m(-1);
				
				base.Request.KI("paramnames", "start");
				
				base.Request.KI("paramvalues", DateValue.L(date.ToString(), false, true).Ey("yyyyMMdd"));
			}
			else
			{
				
				date = DateValue.L(filters.C("start").GetValue(), false, true);
			}
			
			if(noEnd)
			{
				
				date.m(1);
				
				base.Request.KI("paramnames", "end");
				
				base.Request.KI("paramvalues", date.Ey("yyyyMMdd"));
			}
			
			return result;
		}
		
		/// <summary>
		/// Writes one row for each comma-separated value of 'results', putting the value in both
		/// results and ToObjectId. A null results value writes nothing.
		/// </summary>
		private void WriteAssociationResults(ResultRow row)
		{
			string value;
			
			if(row.Oc("results") != null)
			{
				
				string[] values = StringHelper.ml(row.Oc("results"), ",");
				
				for(int index = 0; index < values.Length; index++)
				{
					
					value = values[index];
					
					base.Context.RJ("results", value);
					
					base.Context.RJ("ToObjectId", value);
					
					if(columnIndexMap == null)
					{
						
						columnIndexMap = new ConnectionProperties();
						
						ColumnLookup.X((ConnectionProperties)base.Context.WM().Wb(), TableMetadata, Parser.GetStatement(), columnIndexMap);
					}
					
					ColumnLookup.F((ConnectionProperties)base.Context.WM().Wb(), (ValueList)base.Context.WM().WD(), columnIndexMap);
					
					base.Context.WI();
				}
			}
		}
		
		/// <summary>
		/// Cleared after the first renaming pass in HandleRow.
		/// </summary>
		private bool renameColumns = true;
		
		/// <summary>
		/// Built lazily by whichever output path runs first, then shared by HandleRow and
		/// WriteAssociationResults.
		/// </summary>
		private ConnectionProperties columnIndexMap = null;
		
		/// <summary>
		/// Rows counted by this instance; ProcessRequest's offset loop stops once it is non-zero.
		/// </summary>
		private int rowCount = 0;
		
		/// <summary>
		/// Running row number written into rows@next tokens, restored from rows@next when a query
		/// continues.
		/// </summary>
		private int rowNumber = 0;
		
		private int totalCount = 0;
		
		private int pageSize = 0;
		
		/// <summary>
		/// Starts empty, so the offset loop in ProcessRequest runs only after HandleRow stores an
		/// offset.
		/// </summary>
		private string nextOffset = "";
		
		private HubSpotEndpoints.EndpointKind endpointKind = (HubSpotEndpoints.EndpointKind)0;
		
		/// <summary>
		/// Stays null until ProcessRequest loads the table columns; HandleRow skips renaming and
		/// option labels while it is null.
		/// </summary>
		private EvdeFen.Sql.ColumnInfo[] tableColumns = null;
		
		protected internal LookupDictionary<string, string> mergeMap = new LookupDictionary<string, string>();
		
		/// <summary>
		/// URL-length and per-request property limits that ExecutePropertyBatches passes to
		/// BuildSelectChunks.
		/// </summary>
		private int maxUrlLength = 7500;
		
		private int maxPropertiesPerRequest = 250;
		
		private bool isPropertiesHistory = false;
		
		private bool isEmailCampaigns = false;
		
		/// <summary>
		/// Stored as enum names because IsWithinRecordLimit compares kind.ToString() against them.
		/// </summary>
		private static readonly string[] countCheckedKinds = new string[]{((HubSpotEndpoints.EndpointKind)57).ToString(), ((HubSpotEndpoints.EndpointKind)58).ToString(), ((HubSpotEndpoints.EndpointKind)55).ToString(), ((HubSpotEndpoints.EndpointKind)56).ToString(), ((HubSpotEndpoints.EndpointKind)59).ToString()};
		
		public PagedRequestBuilder()
		{
		}
		
		/// <summary>
		/// Row handler for the count probe. It keeps the first non-empty total and ignores later
		/// rows.
		/// </summary>
		private sealed class TotalCountReader : QueryCommandBase, IDefinitionReader
		{
			private string total;
			
			public void HandleRow(ResultRow row)
			{
				if(StringHelper.Qj(this.total))
				{
					
					this.total = row.Oc("total");
				}
			}
			
			public string GetTotal()
			{
				
				string result = this.total;
				return result;
			}
			public TotalCountReader()
			{
			}
		}
	}
}
