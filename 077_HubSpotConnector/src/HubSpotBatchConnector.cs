/*
 * Turns the rows of SQL INSERT, UPDATE, UPSERT and DELETE statements into batched JSON requests
 * for the HubSpot API, and turns the outcomes of the sub requests back into result rows. Prepare
 * and DetermineWriteTracing decide for each statement whether results are keyed by object write
 * trace id. WriteBatchRows or ExecuteBatchWrite then pass each input row to AddRowToBatch, which
 * captures the row's values, writes them at slot BatchRowIndex % BatchSize and sends the batch
 * once the slots fill. SendBatchRequest hands the request to a BatchRunner, ProcessResponseRecord
 * sorts response records into success or error rows, and WriteRows emits them, ordered by trace id
 * when tracing is on. BatchRowIndex, BatchValuesByIndex, ResultsByTraceId and
 * AssociationObjectType carry state between these calls.
 */
using EvdeFen.Sql;
using HubSpotConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace HubSpotConnector
{
	/// <summary>
	///	Builds batch requests to the HubSpot API for INSERT, UPDATE, UPSERT and DELETE operations
	/// and gathers the results of the sub requests.
	/// </summary>
	internal class HubSpotBatchConnector : ConnectorBase
	{
		/// <summary>
		/// Table names grouped by the kind of property data they expose; these four arrays are
		/// public and static, so they are shared by every instance.
		/// </summary>
		public static System.String[] StandardPropertyNames = {"CompanyProperties", "ContactProperties", "DealProperties", "TicketProperties", "QuoteProperties", "ProductProperties", "LineItemProperties", "FeedbackSubmissionProperties", "TaskProperties", "EmailProperties", "MeetingProperties", "CallProperties", "NoteProperties", "PostalMailProperties", "CommunicationProperties", "LeadProperties", "OrderProperties"};

		public static System.String[] GoalPropertyNames = {"GoalProperties"};

		public static System.String[] PropertyGroupNames = {"CompanyPropertyGroups", "ContactPropertyGroups", "DealPropertyGroups", "TicketPropertyGroups", "LeadPropertyGroups", "OrderPropertyGroups"};

		public static System.String[] HistoryPropertyNames = {"ContactPropertiesHistory", "CompanyPropertiesHistory", "DealPropertiesHistory", "TicketPropertiesHistory", "LeadPropertiesHistory", "OrderPropertiesHistory"};

		/// Maps result columns to their paths in the association responses.
		public static LookupDictionary<System.String, System.String> ResponsePathMap = new LookupDictionary<System.String, System.String>();

		protected internal System.Boolean ExpandAssociations = false;
		/// <summary>
		/// When true, every input carries an objectWriteTraceId equal to its BatchRowIndex, and
		/// results are collected in ResultsByTraceId rather than appended directly. Only
		/// DetermineWriteTracing sets it.
		/// </summary>
		protected internal System.Boolean TrackWriteTrace = false;
		/// <summary>
		/// Set by ConfigureAssociations. When true, WriteColumnValues routes every column through
		/// the association builder instead of the statement-type branches.
		/// </summary>
		protected internal System.Boolean IsAssociationTable = false;
		/// <summary>
		/// Set in Prepare from the other:hubspottabletype extra info. When true,
		/// WriteColumnProperty writes values directly under the input rather than under a
		/// properties/ segment.
		/// </summary>
		protected internal System.Boolean IsPropertiesTable = false;

		/// <summary>
		/// Read from other:isObjectsApiTable in Prepare. Outside the Contacts UPSERT case, write
		/// tracing stays off unless this is true.
		/// </summary>
		protected internal System.Boolean IsObjectsApiTable = false;
		/// <summary>
		/// When true, rows are grouped by their listid value, and SendBatchRequest puts
		/// CurrentListId into the URL for each group.
		/// </summary>
		protected internal System.Boolean IsListMembershipTable = false;

		/// Keeps track of whether the Lists table is being accessed.
		protected internal System.Boolean IsListTable = false;

		/// The number of sub requests to send per batch.
		protected internal System.Int16 BatchSize;

		/// Mapping from object write trace id to the result row for atomic batches.
		protected internal LookupDictionary<System.Int32, ResultRow> ResultsByTraceId = new LookupDictionary<System.Int32, ResultRow>();

		/// A map from batch identifier to the input rows of that batch.
		private LookupDictionary<System.String, ItemList<ResultRow>> RowsByBatchKey = new LookupDictionary<System.String, ItemList<ResultRow>>();

		/// Used to save sub request identifier and values of the columns for all the inputs.
		protected internal LookupDictionary<System.Int32, LookupDictionary<System.String, System.String>> BatchValuesByIndex = new LookupDictionary<System.Int32, LookupDictionary<System.String, System.String>>();

		/// <summary>
		/// Running count of rows added since the last reset. Its value modulo BatchSize is the
		/// input slot, so with BatchSize 10 the row with index 23 goes to inputs[3], and the batch
		/// is sent after the increment to 30.
		/// </summary>
		protected internal System.Int32 BatchRowIndex;

		/// The type of HubSpot object in the URL being sent
		private System.String AssociationObjectType = null;

		/// The XPaths of the error messages in the batch results.
		private System.String[] MessagePaths;

		/// Keeps track of the name of the repeatXPath used in the sample results.
		protected internal System.String RepeatPath;

		/// The list id in the URL being sent
		protected internal System.String CurrentListId = null;


		/// <summary>
		/// Puts uiDomain and portalId into settings so that BuildRecordUrl can build links. The
		/// values cached in the connection properties are used when the `known` test passes.
		/// Otherwise the account-info details endpoint is called with the token, and a usable reply
		/// is written back into the connection properties so later calls skip the request. If the
		/// reply has neither value, the method returns without touching settings.
		/// </summary>
		protected internal void LoadPortalDetails(DataConnection connection, ActionContext context, ResultRow settings)
		{
			global::ConnectionProperties properties = connection.Wj();
			System.String uiDomain = (System.String) ColumnLookup.rH(properties, "uiDomain");
			System.String portalId = (System.String) ColumnLookup.rH(properties, "portalId");

			bool known = !StringHelper.Qj(uiDomain) || !StringHelper.Qj(portalId) || StringHelper.Qj(settings.Oc("token"));
			if (!known) 
			{
				HttpRequestBuilder2 request = new HttpRequestBuilder2(context);
				request.t("GET");
				request.IJ("https://api.hubapi.com/account-info/v3/details");
				request.OF(settings.Oc("token"));
				request.V("/json/");

				ResultRow requestSettings = context.WK();
				StringHelper.qC(settings, requestSettings, false);
				// The request copies the caller's settings so that the response path and token
				// apply only to this lookup.
				ResultRow[] details = this.C(new RestRequestHandler(context), requestSettings, request);
				context.Rb("OPSETTINGS", null);
				known = details.Length != 0 && (!StringHelper.Qj(details[0].Oc("uiDomain")) || !StringHelper.Qj(details[0].Oc("portalId")));
				if (!known)
				{
					return;
				}

				uiDomain = details[0].Oc("uiDomain");
				portalId = details[0].Oc("portalId");
				ColumnLookup.vb(properties, "uiDomain", uiDomain);
				ColumnLookup.vb(properties, "portalId", portalId);
			}

			settings.KK("uiDomain", uiDomain);
			settings.KK("portalId", portalId);
		}

		/// <summary>
		/// Base configuration runs first, then the batch size is fixed before the error paths are
		/// registered with the settings.
		/// </summary>
		public override void Configure(ActionContext context)
		{
			base.Configure(context);
			ConfigureBatchSize(context);

			StringHelper.L(e, MessagePaths, ConnectorBase.d, ConnectorBase.x, ConnectorBase.m, ConnectorBase.O, ConnectorBase.v, ConnectorBase.Y, ConnectorBase.J);
		}

		/// <summary>
		/// Sets BatchSize, the number of inputs per request. When useDefault is false the size is
		/// 10. Otherwise the BatchSize property is used only when it lies between 1 and 99, so 50
		/// stays 50 while 0, 100 and 250 all become 100.
		/// </summary>
		private void ConfigureBatchSize(ActionContext context)
		{
			System.Boolean useDefault;

			useDefault = !ColumnLookup.tm(context) || StringHelper.Qj(base.n.GetConnectionProperty("__MaxRowsInBatch"));
			if (!useDefault) 
			{
				BatchSize = 10;
			}
			else 
			{
				System.Int32 size = base.n.GetIntProperty("BatchSize", 0);
				BatchSize = (System.Int16)((size > 0 && size < 100) ? size : 100);
			}
		}

		/// <summary>
		/// Reads the table flags, decides write tracing, and builds the list of XPaths searched for
		/// error messages. It also creates the OAuth connection, the request handler in dgz and the
		/// query builder that later steps cast to HubSpotQueryBuilder.
		/// </summary>
		public override void Prepare()
		{
			System.Boolean condition;

			condition = base.B != null && !base.B.IsStoredProcedure();

			if (condition) 
			{
				dgw = ColumnLookup.m((EvdeFen.Sql.IDataConnection) base.n, base.n.GetCatalogName(), base.n.GetSchemaName(), dgv, true, true);

				IsObjectsApiTable = StringHelper.ob(dgw.GetExtraInfo("other:isObjectsApiTable"), false);

				IsPropertiesTable = StringHelper.oE(dgw.GetExtraInfo("other:hubspottabletype"), "properties");

				IsListTable = StringHelper.oE(dgw.GetTableName(), "Lists");
				IsListMembershipTable = StringHelper.oE(dgw.GetTableName(), "ListMemberships");
				// Runs after IsObjectsApiTable is set, because DetermineWriteTracing reads that
				// flag.
				DetermineWriteTracing();
			}

			ItemList<System.String> paths = new ItemList<System.String>();
			paths.Add("/json/message");
			paths.Add("/json/validationResults/*/message");

			System.Boolean isInsertSelect = false;
			condition = base.B != null;
			if (condition)
			{
				EvdeFen.Sql.StatementType statementType = base.B.GetStatementType();
				isInsertSelect = ColumnLookup.tr(base.B.GetStatement()) && statementType == EvdeFen.Sql.StatementType.INSERT;
			}

			// TrackWriteTrace must already be decided here. The per-sub-request error path is
			// registered only when tracing is off and the statement is not an INSERT for which
			// ColumnLookup.tr holds.
			condition = TrackWriteTrace || isInsertSelect;
			if (!condition)
			{
				/// This XPath holds the error messages for each sub request.
				paths.Add("/json/errors/");
			}

			paths.Add("/json/context/properties");
			MessagePaths = StringHelper.kg(paths);

			// Error codes are looked up at these three paths; the assignment goes to a static
			// field shared by all connectors.
			ConnectorBase.d = new System.String[] {"/json/error/code", "/json/errorType", "/json/category"};
			dgy = new HubSpotOAuthConnection();
			dgz = new RestRequestHandler(dgu);

			base.t = new HubSpotQueryBuilder();
		}


		/// <summary>
		/// Sets TrackWriteTrace according to the statement. For a Contacts UPSERT meeting the
		/// ColumnLookup.tr check, the source rows of the SELECT are scanned, and tracing is off if
		/// any ExternalIdColumn equals "email" or atomic batches are enabled. Otherwise INSERT and
		/// UPSERT trace unless batches are atomic, UPDATE traces, DELETE keeps the current value,
		/// and the result also requires ColumnLookup.tr and IsObjectsApiTable.
		/// </summary>
		private void DetermineWriteTracing()
		{
			EvdeFen.Sql.StatementType statementType = base.B.GetStatementType();
			EvdeFen.Sql.SqlStatement statement = base.B.GetStatement();

			System.Boolean atomicBatches = StringHelper.ob(base.n.GetConnectionProperty("EnableAtomicBatches"), false);

			if (StringHelper.oE("Contacts", base.B.GetStatement().GetTableName()) && statementType == EvdeFen.Sql.StatementType.UPSERT && ColumnLookup.tr(statement)) 
			{
				DataReader rows = null;
				EvdeFen.Sql.SqlQueryStatement select = null;
				select = base.B.GetUpsert().GetSelect();
				System.String tableName = select.GetTableName();
				try
				{
					RecordParser catalog = base.n.GetCatalogAccessor();
					rows = catalog.Y(EvdeFen.Sql.SqlTable.CreateBuilder(tableName).Build());
				}
				catch (System.Exception ex)
				{
					// Catalog failures are rethrown through ErrorHelper.Y rather than leaving rows
					// null.
					throw ErrorHelper.Y(ex);
				}
				System.Boolean skipTrace = UsesExternalIdColumn(rows, "email") || atomicBatches;
				this.TrackWriteTrace = !skipTrace;
			}
			else 
			{
				System.Boolean condition = statementType == EvdeFen.Sql.StatementType.INSERT || statementType == EvdeFen.Sql.StatementType.UPSERT;
				if (condition) 
				{
					this.TrackWriteTrace = !atomicBatches;
				}
				else 
				{
					condition = statementType == EvdeFen.Sql.StatementType.UPDATE;
					if (condition) 
					{
						this.TrackWriteTrace = true;
					}
				}

				this.TrackWriteTrace = this.TrackWriteTrace && ColumnLookup.tr(base.B.GetStatement());
				this.TrackWriteTrace = this.TrackWriteTrace && IsObjectsApiTable;
			}
		}

		/// Checks whether the ExternalIdColumn of any row holds the given value.
		private System.Boolean UsesExternalIdColumn(DataReader reader, System.String value)
		{
			// A null reader, or a table without an ExternalIdColumn, counts as no match.
			if (reader == null)
			{
				return false;
			}

			ColumnMap columns = new ColumnMap(reader, base.B, (EvdeFen.Sql.IDataConnection) base.n);

			/// Find the position of the external id column in the table.
			System.Int32 externalIdIndex = -1;
			System.Int32 i = 0;
			for (; i < columns.buk.Length; i++)
			{
				if (StringHelper.oE(columns.buk[i].GetColumnName(), "ExternalIdColumn"))
				{
					externalIdIndex = i;
					break;
				}
			}

			if (externalIdIndex == -1)
			{
				return false;
			}

			// The first row whose ExternalIdColumn equals value ends the scan; rows the reader
			// skips past are not revisited.
			while (reader.hf())
			{
				System.Int32 position = reader.IE(columns.J[externalIdIndex]);
				if (position >= 0 && reader.IM(position))
				{
					System.String columnValue = reader.IR(position);
					if (StringHelper.oE(columnValue, value))
					{
						return true;
					}
				}
			}

			return false;
		}

		
		/// <summary>
		/// Reloads the table metadata, then copies the association maps, the singular-name map and
		/// the schema into e. ConfigureAssociations later parses the two association maps from e,
		/// so this must run first.
		/// </summary>
		public override void LoadTableAndMetadata()
		{
			base.LoadTableAndMetadata();

			dgw = ColumnLookup.m((EvdeFen.Sql.IDataConnection) base.n, base.n.GetCatalogName(), base.n.GetSchemaName(), dgv, true, true);
			base.t.SetTable(dgw);

			e.KK("customAssociationNameMaps", dgw.GetExtraInfo("customAssociationNameMaps"));
			e.KK("customAssociationMaps", dgw.GetExtraInfo("customAssociationMaps"));
			e.KK("objectTypeSingularMap", dgw.GetExtraInfo("objectTypeSingularMap"));
			e.KK("schema", base.n.GetSchemaName());
		}

		/// <summary>
		/// Registers BatchCache and AssociationTable as singletons on dgz. Nothing is registered
		/// when dgz is still null, which is the case before Prepare creates it.
		/// </summary>
		protected internal override void RegisterTypes()
		{
			if (dgz != null)
			{
				dgz.C(typeof(BatchCache), ExecutionMode.GM.Singleton);
				dgz.C(typeof(AssociationTable), ExecutionMode.GM.Singleton);
			}
		}

		/// <summary>
		/// Reads ExpandAssociations, and for association tables sets the response paths and passes
		/// the parsed custom association maps to the query builder. ResponsePathMap is static, so
		/// its entries are shared across instances.
		/// </summary>
		protected internal void ConfigureAssociations()
		{
			this.ExpandAssociations = base.n.GetBoolProperty("ExpandAssociations", false);
			this.IsAssociationTable = AssociationTable.IsAssociationTable(dgw);
			if (this.IsAssociationTable)
			{
				ResponsePathMap.t("id", "/from/id");
				ResponsePathMap.t("associationid", "/to/id");
				ResponsePathMap.t("type", "/type");

				((HubSpotQueryBuilder) base.t).SetUsingAssociations(this.ExpandAssociations);
				((HubSpotQueryBuilder) base.t).SetAssociationCache(ParseMap(e.Oc("customAssociationNameMaps")));
				((HubSpotQueryBuilder) base.t).SetColumnMap(ParseMap(e.Oc("customAssociationMaps")));

				// For association tables, id and associationid are read from the from and to sides
				// of the results, in that order.
				base.F.L("id", "/json/results/from/id");
				base.F.L("associationid", "/json/results/to/id");
			}
		}

		/// Restores the object type placeholder in the URL after a batch was sent.
		private void ResetObjectType(RequestClient request)
		{
			// Clears the request, and for unexpanded association tables calls StringHelper.bR with
			// the same two strings as SendBatchRequest in swapped order, then forgets the object
			// type so the next batch's first type row sets it again. For list memberships the URL
			// is taken fresh from the query builder output instead.
			request.T();
			System.Boolean keep = !this.IsAssociationTable || this.ExpandAssociations || StringHelper.Qj(this.AssociationObjectType);
			if (!keep)
			{
				dgx = StringHelper.bR(dgx, AssociationObjectType, "@type");
				AssociationObjectType = null;
			}
			else 
			{
				keep = this.IsListMembershipTable;
				if (keep)
				{
					dgx = base.t.GetOutput();
				}
			}
		}

		/// Packages all the inputs available into sub requests and forwards to make the 
		/// batch API call, processes the results and updates the results.
		protected internal virtual void WriteBatchRows(DataReader reader, ColumnMap columns, RequestClient request, IDefinitionReader handler)
		{
			// Each traced input gets an objectWriteTraceId equal to its overall row index, not its
			// slot, so ids stay unique across batches: with BatchSize 10, row 12 is written to
			// inputs[2] with trace id 12.
			BatchRowIndex = 0;
			while (reader.hf())
			{
				System.Boolean trace = TrackWriteTrace;
				if (trace)
				{
					request.C("/json/inputs[" + (BatchRowIndex % BatchSize) + "]/objectWriteTraceId", StringHelper.jm(BatchRowIndex), JsonFieldTypes<RequestMethod>.K);
				}
				AddRowToBatch(reader, columns, request, handler);
			}
		}

		/// Groups the input rows by batch identifier and sends the batches
		/// one group at a time.
		protected internal void ExecuteBatchWrite(RecordParser parser, ColumnMap columns, RequestClient request, IDefinitionReader handler)
		{
			// Rows are grouped first so that each request carries a single association type or a
			// single list id, both of which SendBatchRequest writes into the URL.
			try
			{
				System.String tableName = ColumnLookup.tW(base.B.GetStatement());

				/// Build all the batches.    
				GroupRowsByBatchKey(parser, tableName);

				System.String[] keys = StringHelper.B<System.String, ItemList<ResultRow>>(RowsByBatchKey);
				foreach(System.String key in keys) 
				{
					if (IsListMembershipTable)
					{
						CurrentListId = key;
					}
					// For each group the parser's table named tableName is refilled with only that
					// group's rows and read back, and BatchRowIndex restarts at 0. The final batch
					// of a group is therefore sent when the index reaches the value from
					// reader.hE(), before the next group begins.
					parser.X(tableName);
					BatchRowIndex = 0;
					foreach(ResultRow row in this.RowsByBatchKey.C(key)) 
					{
						parser.F(tableName, row);
					}
					DataReader reader = parser.Y(EvdeFen.Sql.SqlTable.CreateBuilder(tableName).Build());
					while (reader.hf())
					{
						/// Add the input to the batch and execute it if the batch 
						/// size was reached.
						AddRowToBatch(reader, columns, request, handler);
					}
				}
				// The groups are cleared only after all of them were sent; any failure is rethrown
				// as a data source error.
				this.RowsByBatchKey.Clear();
			}
			catch (System.Exception ex)
			{
				throw ErrorHelper.ww(ex, EvdeFen.Sql.ErrorSource.DATA_SOURCE);
			}
		}

		/// Maps inputs from input document to output document.
		protected internal virtual void AddRowToBatch(DataReader reader, ColumnMap columns, RequestClient request, IDefinitionReader handler)
		{
			// Values are captured under the current BatchRowIndex before it is incremented, so
			// CaptureRowValues, WriteColumnValues and the trace id all refer to the same index.
			CaptureRowValues(reader);

			WriteColumnValues(request, reader, columns, BatchRowIndex % BatchSize);

			// The batch is sent when the new count is a multiple of BatchSize, or when
			// BatchRowIndex equals reader.hE(). For example, with BatchSize 10 and hE() returning
			// 23, requests go out at 10, 20 and 23.
			System.Int32 count = (BatchRowIndex = BatchRowIndex + 1);
			if ((count % BatchSize) == 0 || BatchRowIndex == reader.hE())
			{
				try
				{
					this.SendBatchRequest(request, handler);

					CompleteBatch(null);
				}
				catch (ApiException error)
				{
					// An API failure goes to CompleteBatch, which runs the error hook and
					// rethrows, so later rows are not sent.
					CompleteBatch(error);
				}
			}
		}

		/// <summary>
		/// Fills the URL placeholder in dgx: the association object type for unexpanded association
		/// tables, or CurrentListId for list memberships. It also stores the result as the url
		/// setting, attaches the request body and runs the batch. The finally block restores the
		/// URL state even when the batch fails.
		/// </summary>
		protected internal void SendBatchRequest(RequestClient request, IDefinitionReader handler)
		{
			if (this.IsAssociationTable && !this.ExpandAssociations)
			{
				dgx = StringHelper.bR(dgx, "@type", AssociationObjectType);
				e.KK("url", dgx);
			}
			else if (this.IsListMembershipTable)
			{
				dgx = StringHelper.Sk(dgx, CurrentListId);
				e.KK("url", dgx);
			}

			base.F.B(request.ToString());
			base.F.IJ(dgx);

			try
			{
				BatchRunner runner = new BatchRunner(dgu, dgz, e, handler, base.F);
				runner.Execute();
			}
			finally
			{
				/// Reset the object type for further sub requests.
				ResetObjectType(request);
			}
		}

		/// <summary>
		/// On success the captured input values are dropped. On failure OnBatchError runs while
		/// they are still present, so an override can use BuildErrorResults, and the error is then
		/// rethrown.
		/// </summary>
		protected internal virtual void CompleteBatch(ApiException error)
		{
			if (error != null)
			{
				OnBatchError(error);
				throw error;
			}

			/// Clean up the keys that were captured which are 
			/// used to do writeback as they are not needed anymore.
			BatchValuesByIndex.Clear();
		}
		
		/// <summary>
		/// Empty hook that subclasses override to react to a failed batch before the error
		/// propagates.
		/// </summary>
		protected internal virtual void OnBatchError(ApiException error)
		{

		}

		/// <summary>
		/// When tracing, the collected results are appended in ascending trace id order, which is
		/// the order the inputs were read, and the map is emptied for the next statement. The rows
		/// are then written through ColumnLookup.q.
		/// </summary>
		protected internal virtual void WriteRows(RecordParser parser, RowCollection<ResultRow> results, EvdeFen.Sql.ColumnInfo[] columns)
		{
			if (TrackWriteTrace)
			{
				System.Int32[] traceIds = GetSortedTraceIds();

				/// Add any results from before.   
				for (System.Int32 i=0; i < traceIds.Length; i++)
				{
					System.Int32 traceId = traceIds[i];
					ResultRow result = ResultsByTraceId.C(traceId);
					results.Add(result);
				}

				/// Clean up inputs that were processed so that we can be ready for the next batch.
				ResultsByTraceId.Clear();
			}

			ColumnLookup.q(columns, parser, results);
		}
		

		/// Add input to a batch to prepare a request.
		protected internal virtual void WriteColumnValues(RequestClient request, DataReader reader, ColumnMap columns, System.Int32 index)
		{
			// Set once the type has been written, so that for expanded associations only the first
			// column of each row writes the input's type.
			System.Boolean typeWritten = false;

			// Columns without a usable position, or for which reader.IM(position) is false, are
			// skipped, so they add nothing to the input.
			EvdeFen.Sql.StatementType statementType = base.B.GetStatementType();
			for (System.Int32 i=0; i < columns.buk.Length; i++)
			{
				EvdeFen.Sql.ColumnInfo column = columns.buk[i];
				System.Int32 position = reader.IE(columns.J[i]);
				System.String value;
				if (position < 0 || !reader.IM(position))
				{
					continue;
				}

				value = reader.IR(position);
				if (this.IsAssociationTable)
				{
					if (StringHelper.oE(column.GetColumnName(), "type"))
					{
						// Only the first type value seen since the last ResetObjectType fixes
						// AssociationObjectType; later rows reuse it for the URL, and only their
						// value is mapped.
						if (AssociationObjectType == null)
						{
							AssociationObjectType = ((HubSpotQueryBuilder) base.t).MapPropertyName(value).ToLower();
						}
						value = ((HubSpotQueryBuilder) base.t).GetAssociationName(dgw, value, AssociationObjectType);
					}

					((HubSpotQueryBuilder) base.t).AddAssociationInput(request, column.GetColumnName(), value, column.GetExtraInfo("other:insertXPath"), index);

					if (!typeWritten && ExpandAssociations)
					{
						System.String associations = dgw.GetExtraInfo("other:associations");

						typeWritten = true;
						request.C("/json/inputs[" + index + "]/type", ((HubSpotQueryBuilder) base.t).GetAssociationName(dgw, associations, associations), JsonFieldTypes<RequestMethod>.K);
					}
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					WriteColumnProperty(request, column, value, index);
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					this.WriteUpdateValue(request, columns, index, column, value);
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPSERT)
				{
					this.WriteUpsertValue(request, index, column, value);
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					WritePropertyValue(request, index, column, value);
				}
			}
		}

		/// <summary>
		/// For UPSERT, ExternalIdColumn must match the builder's upsert key and is otherwise not
		/// written. The column named by that key becomes the idProperty/id pair, and all other
		/// columns become properties.
		/// </summary>
		private void WriteUpsertValue(RequestClient request, System.Int32 index, EvdeFen.Sql.ColumnInfo column, System.String value)
		{
			System.String upsertKey = ((HubSpotQueryBuilder) base.t).GetUpsertKey();
			if (StringHelper.oE(column.GetColumnName(), "ExternalIdColumn"))
			{
				if (!StringHelper.oE(value, upsertKey))
				{
					// A mismatch fails the whole statement before anything is sent for this row.
					throw ErrorFactory2.CreateSqlFailure("The value specified for the 'ExternalIdColumn' column must be the same in all the UPSERT rows of the statement.");
				}
			}
			else if (StringHelper.oE(column.GetColumnName(), upsertKey))
			{
				this.WriteIdProperty(request, index, column, value);
			}
			else
			{
				WriteColumnProperty(request, column, value, index);
			}
		}

		/// <summary>
		/// Columns listed in columns.buj identify the object: a key column is written by name, a
		/// column flagged other:hasUniqueValue is written as idProperty/id, and any other listed
		/// column is not written. Columns not in the list become properties.
		/// </summary>
		private void WriteUpdateValue(RequestClient request, ColumnMap columns, System.Int32 index, EvdeFen.Sql.ColumnInfo column, System.String value)
		{
			if (StringHelper.bY(columns.buj, column.GetColumnName(), true))
			{
				if (column.GetIsKey())
				{
					WritePropertyValue(request, index, column, value);
				}
				else if (StringHelper.ob(column.GetExtraInfo("other:hasUniqueValue"), false)) 
				{
					/// Unique values can be treated like keys as they can be considered primary keys.
					this.WriteIdProperty(request, index, column, value);
				}
			}
			else
			{
				WriteColumnProperty(request, column, value, index);
			}
		}

		/// <summary>
		/// Writes the value at inputs[index] under a name chosen by StringHelper.ov from
		/// other:internalname and the lower-cased column name. DELETE inputs and UPDATE key columns
		/// are written this way.
		/// </summary>
		protected internal virtual void WritePropertyValue(RequestClient request, System.Int32 index, EvdeFen.Sql.ColumnInfo column, System.String value)
		{
			request.C("/json/inputs[" + index + "]/" + StringHelper.ov(column.GetExtraInfo("other:internalname"), column.GetColumnName().ToLower()), value, JsonFieldTypes<RequestMethod>.K);
		}

		/// <summary>
		/// Writes idProperty as the column's internal name and id as the value, with the JSON field
		/// type chosen by ColumnLookup.rV from the column's data type.
		/// </summary>
		protected internal virtual void WriteIdProperty(RequestClient request, System.Int32 index, EvdeFen.Sql.ColumnInfo column, System.String value)
		{
			request.C("/json/inputs[" + index + "]/idProperty", column.GetExtraInfo("other:internalname"), JsonFieldTypes<RequestMethod>.K);
			request.C("/json/inputs[" + index + "]/id", value, ColumnLookup.rV(column.GetDataType(), JsonFieldTypes<RequestMethod>.K));
		}

		/// Writes the value of a column as a property of the input.
		protected internal virtual void WriteColumnProperty(RequestClient request, EvdeFen.Sql.ColumnInfo column, System.String value, System.Int32 index)
		{
			// For index 2 on a table that is not a properties table, the path begins
			// "/json/inputs[2]/properties/" followed by the internal name passed through
			// StringHelper.bR.
			System.String path = "/json/inputs[" + index + "]/";
			path += IsPropertiesTable ? "" : "properties/";
			path += StringHelper.bR(column.GetExtraInfo("other:internalname"), ".", "/");

			System.Int32 dataType = column.GetDataType();
			// Values of data types 6 and 17 are converted through DateValue and StringHelper.ju.
			// Type 5 values are reduced to their yyyy-MM-dd day and read as midnight at offset
			// +00:00 before the same conversion. Type 3 values become the literal true or false.
			// Values that meet the StringHelper.Qj test are sent as "".
			if (StringHelper.Qj(value))
			{
				value = "";
			}
			else if (dataType == 6 || dataType == 17)
			{
				value = StringHelper.ju(DateValue.q(value).vU());
			}
			else if (dataType == 5)
			{
				System.String day = DateValue.L(value, true, true).w("yyyy-MM-dd", true);
				DateValue date = DateValue.q(day + "T00:00:00+00:00");
				value = StringHelper.ju(date.vU());
			}
			else if (dataType == 3) 
			{
				value = StringHelper.ob(value, false) ? "true" : "false";
			}

			System.Int32 fieldType = JsonFieldTypes<RequestMethod>.K;
			// Columns flagged other:isaggregate are written with field type u instead of K.
			if (StringHelper.ob(column.GetExtraInfo("other:isaggregate"), false))
			{
				fieldType = JsonFieldTypes<RequestMethod>.u;
			}
			request.C(path, value, fieldType);
		}

		/// Processes sub request results.
		protected internal void ProcessResponseRecord(ResultRow row, RowCollection<ResultRow> results)
		{
			// Rows from the success repeat path become success results; every other row is treated
			// as an error record.
			System.String repeatPath = row.Oc("_repeatPath");
			if (StringHelper.oE(this.RepeatPath, repeatPath))
			{
				AddSuccessResult(row, results);
			}
			else
			{
				this.AddErrorResults(row, results);
			}
		}

		/// Implements the gathering of results. Executed when the sub request
		/// is successful.
		protected internal virtual void AddSuccessResult(ResultRow row, RowCollection<ResultRow> results)
		{
			// Each success reports exactly one affected row and the returned Id. OnSuccessRecord
			// may add columns before the result is stored.
			ResultRow result = RecordFactory.V();
			result.KK("Success", "true");
			result.KK("AffectedRows", "1");
			result.KK("Id", row.Oc("Id"));

			OnSuccessRecord(row, result);
			
			if (TrackWriteTrace)
			{
				// With tracing on, the result is keyed by its trace id, so WriteRows can later
				// restore input order.
				System.Int32 traceId = StringHelper.jo(row.Oc("objectWriteTraceId"));
				ResultsByTraceId.t(traceId, result);
			}
			else
			{
				results.Add(result);
			}
		}

		protected internal virtual void OnSuccessRecord(ResultRow row, ResultRow result)
		{

		}

		/// Implements the gathering of results. Executed when the sub request
		/// fails.
		protected internal virtual void AddErrorResults(ResultRow row, RowCollection<ResultRow> results)
		{
			// One error record can name several inputs: the trace ids in
			// context.objectWriteTraceId are separated by commas, and each gets its own failed
			// result with the shared category and message.
			System.String category = row.Oc("category");
			System.String message = row.Oc("message");
			System.String[] traceIds = StringHelper.ml(row.Oc("context.objectWriteTraceId"), ",");

			foreach(System.String traceIdText in traceIds) 
			{
				row.KK("objectWriteTraceId", traceIdText);

				System.Int32 traceId = StringHelper.jo(traceIdText);
				// An id that already has a result keeps it, so a duplicate id, or one already
				// reported, produces no second row.
				if (ResultsByTraceId.ContainsKey(traceId))
				{
					continue;
				}

				ResultRow result = RecordFactory.V();
				result.KK("Success", "false");
				result.KK("AffectedRows", "0");
				result.KK("ErrorStatusCode", category);
				result.KK("ErrorMessage", message);

				// The row's objectWriteTraceId was set to the current id above, so OnErrorRecord
				// sees the id of the result it is filling.
				this.OnErrorRecord(row, result);
				
				ResultsByTraceId.t(traceId, result);
			}
		}

		protected internal virtual void OnErrorRecord(ResultRow row, ResultRow result)
		{

		}

		/// The URL of an object is constructed from the UIDomain, the PortalId and the id of a row.
		/// This enables us to navigate directly from a SELECT query result row to HubSpot.
		protected internal System.String BuildRecordUrl(ResultRow row)
		{
			System.String uiDomain = e.Oc("uiDomain");
			System.String portalId = e.Oc("portalId");
			System.String id = row.Oc("id");
			System.String url;
			if (!StringHelper.Qj(uiDomain) && !StringHelper.Qj(portalId))
			{
				System.String template = HubSpotQueries.k(dgv);
				url = StringHelper.ST(template, new System.String[] { uiDomain, portalId, id });
			}
			else
			{
				url = "";
			}
			return url;
		}



		/// <exclude />
		public override System.Boolean IsSupportedStatement(EvdeFen.Sql.StatementType type)
		{
			System.Boolean supported = type == EvdeFen.Sql.StatementType.SELECT
						   || type == EvdeFen.Sql.StatementType.INSERT
						   || (type == EvdeFen.Sql.StatementType.UPSERT || type == EvdeFen.Sql.StatementType.UPDATE)
						   || type == EvdeFen.Sql.StatementType.DELETE;

			return supported;
		}

		#region "Private methods"
		/// <summary>
		/// Collects the keys of ResultsByTraceId and sorts them ascending, so results stored as ids
		/// 2, 0, 1 are emitted as 0, 1, 2.
		/// </summary>
		private System.Int32[] GetSortedTraceIds()
		{
			MapEntryEnumerator entries = this.ResultsByTraceId.C();
			System.Int32[] traceIds = new System.Int32[ResultsByTraceId.j()];
			System.Int32 count = 0;
			while (entries.SU())
			{
				System.Int32 traceId = (System.Int32) entries.Sf();
				traceIds[count++] = traceId;
			}

			if (traceIds.Length > 0)
			{
				System.Array.Sort(traceIds);
			}

			return traceIds;
		}

		/// <summary>
		/// Copies the non-key columns of table into an array, keeping their order.
		/// </summary>
		protected internal virtual EvdeFen.Sql.ColumnInfo[] GetWritableColumns(PropertyGroup table)
		{
			ItemList<EvdeFen.Sql.ColumnInfo> selected = SelectNonKeyColumns(table);
			EvdeFen.Sql.ColumnInfo[] columns = new EvdeFen.Sql.ColumnInfo[selected.Eh()];
			for (System.Int32 i=0; i < columns.Length; i++) 
			{
				columns[i] = selected.IQ(i);
			}
			return columns;
		}
		#endregion

		#region "Static helpers"
		/// <summary>
		/// Keeps each column whose GetIsKey is false, in table order.
		/// </summary>
		protected internal static ItemList<EvdeFen.Sql.ColumnInfo> SelectNonKeyColumns(PropertyGroup table)
		{
			ItemList<EvdeFen.Sql.ColumnInfo> selected = new ItemList<EvdeFen.Sql.ColumnInfo>();
			for (System.Int32 i=0; i < table.r(); i++) 
			{
				EvdeFen.Sql.ColumnInfo column = table.C(i);
				if (!column.GetIsKey())
				{
					selected.Add(column);
				}
			}

			return selected;
		}

		/// Returns the fully qualified table name.
		public static System.String GetFullyQualifiedName(ActionContext context)
		{
			System.String fullyQualifiedName = context.Dl("FullyQualifiedName");
			System.String objectFullyQualifiedName = context.Dl("ObjectFullyQualifiedName");
			System.String tableName = context.Dl("TableName");
			System.String name = "";
			// Either qualified name is used when present. Otherwise the internal name of
			// TableName is preferred, then TableName itself, and the result is empty when neither
			// is given.
			if (!StringHelper.Qj(fullyQualifiedName) || !StringHelper.Qj(objectFullyQualifiedName))
			{
				name = StringHelper.ov(fullyQualifiedName, objectFullyQualifiedName);
			}
			else if (!StringHelper.Qj(tableName))
			{
				name = StringHelper.ov(GetInternalTableName(ColumnLookup.C(context, tableName, false)), tableName);
			}

			return name;
		}

		/// Converts a custom property to a human readable column name.
		public static System.String ToPropertyName(System.String name, System.Boolean normalize, System.Boolean isCustom)
		{
			if (normalize) 
			{
				name = StringHelper.Qw(name);
			}

			if (isCustom)
			{
				return name + "__c";
			}

			/// 1) Replace the separators with underscores.
			System.String result = name.Replace(":", "_");
			result = result.Replace("-", "_");

			if (result.IndexOf("_") > 0) 
			{
				/// 2) Convert to pascal case.
				System.String[] parts = StringHelper.ml(result, "_");
				result = "";
				for (System.Int32 i=0; i < parts.Length; i++)
				{
					if (StringHelper.Qj(parts[i])) { continue; }

					result += parts[i].Substring(0, 1).ToUpper() + parts[i].Substring(1);
				}
			}

			return result;
		}

		/// <summary>
		/// PropertyName is used as given when present. Otherwise the connection's tables are
		/// searched for the one whose internal name equals internalTableName, and that table's
		/// column metadata supplies other:internalname. If no table matches, the lookup uses an
		/// empty table name.
		/// </summary>
		public static System.String GetColumnInternalName(ActionContext context, System.String internalTableName)
		{
			System.String internalName = "";

			if (!StringHelper.Qj(context.Dl("PropertyName")))
			{
				/// Prefer the property name over column name within the connection.
				internalName = context.Dl("PropertyName");
			}
			else if (!StringHelper.Qj(context.Dl("ColumnName")))
			{
				/// Find the TableName.
				System.String tableName = "";
				foreach (EvdeFen.Sql.TableInfo table in ((DataConnection)context.OU("connection")).F(null, null, null, false).F())
				{
					if (StringHelper.oE(GetInternalTableName(table), internalTableName)) { tableName = table.GetTableName(); break; }
				}

				internalName = ColumnLookup.A(context, tableName).t(context.Dl("ColumnName")).GetExtraInfo("other:internalname");
			}
			else
			{
				throw ErrorFactory2.CreateSqlError("At least the (ObjectFullyQualifiedName or TableName), and (PropertyName or ColumnName) parameters are required when updating or deleting a custom property.");
			}

			return internalName;
		}

		/// <summary>
		/// Only the attributes PropertyType and PropertyFieldType are checked, each against its own
		/// list of allowed values in HubSpotQueries; any other name passes.
		/// </summary>
		public static void ValidateAttribute(System.String name, ResultRow row)
		{
			if (StringHelper.oE(name, "PropertyType"))
			{ 
				if (!StringHelper.op(HubSpotQueries.T, row.Oc(name)))
				{
					throw ErrorFactory2.CreateSqlError("Please specify one of the supported types: [{0}] for the attribute {1}", StringHelper.mu(", ", HubSpotQueries.T), name);
				}
			}
			if (StringHelper.oE(name, "PropertyFieldType"))
			{
				if (!StringHelper.op(HubSpotQueries.x, row.Oc(name)))
				{
					throw ErrorFactory2.CreateSqlError("Please specify one of the supported types: [{0}] for the attribute {1}", StringHelper.mu(", ", HubSpotQueries.x), name);
				}
			}
		}

		/// <summary>
		/// Produces key:value pairs joined by commas, the same shape that ParseMap reads back.
		/// </summary>
		public static System.String SerializeMap(ConnectionProperties map)
		{
			JoinBuilder builder = new JoinBuilder();
			System.String [] keys = StringHelper.m(map);
			for (System.Int32 i=0; i < keys.Length; i++)
			{
				System.String key = keys[i];
				System.String value = (System.String) map.k(key);
				builder.Tf((builder.r() == 0) ? "" : ",");
				builder.Tf(key).Tf(":").Tf(value);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Items within a group are joined by commas and groups by colons, matching what
		/// ParseNested reads back. An empty list gives an empty string.
		/// </summary>
		public static System.String SerializeNested(ItemList<System.String[]> groups)
		{
			JoinBuilder builder = new JoinBuilder();
			for (System.Int32 i=0; i < groups.Eh(); i++)
			{
				System.String[] group = groups.IQ(i);
				builder.Tf((builder.r() == 0) ? "" : ":");
				JoinBuilder groupBuilder = new JoinBuilder();
				foreach(System.String item in group) 
				{
					groupBuilder.Tf((groupBuilder.r() == 0) ? "" : ",");
					groupBuilder.Tf(item);
				}
				builder.Tf(groupBuilder);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Expects comma-separated source:targetType entries. When text meets the StringHelper.Qj
		/// test, an empty map is returned.
		/// </summary>
		public static ConnectionProperties ParseMap(System.String text)
		{
			ConnectionProperties map = new ConnectionProperties();
			if (StringHelper.Qj(text))
			{
				return map;
			}

			System.String[] entries = StringHelper.ml(text, ",");
			foreach(System.String entry in entries) 
			{
				System.String[] parts = StringHelper.ml(entry, ":");

				/// source:targetType
				map.o(parts[0], parts[1]);
			}

			return map;
		}

		/// <summary>
		/// Splits on ":" into groups, then each group on "," into its items. When text meets the
		/// StringHelper.Qj test, an empty list is returned.
		/// </summary>
		public static ItemList<System.String[]> ParseNested(System.String text)
		{
			ItemList<System.String[]> groups = new ItemList<System.String[]>();
			if (StringHelper.Qj(text))
			{
				return groups;
			}

			System.String[] parts = StringHelper.ml(text, ":");
			foreach(System.String part in parts) 
			{
				groups.Add(StringHelper.ml(part, ","));
			}
			return groups;
		}

		/// <summary>
		/// other:internalName and InternalTableName are both given to StringHelper.ov to choose the
		/// name.
		/// </summary>
		public static System.String GetInternalTableName(EvdeFen.Sql.TableInfo table)
		{
			System.String name = StringHelper.ov(table.GetExtraInfo("other:internalName"), table.GetExtraInfo("InternalTableName"));

			return name;
		}

		/// <summary>
		/// Returns null rather than an empty set when text meets the StringHelper.Qj test.
		/// Otherwise StringHelper.g is applied first when StringHelper.t(text) holds, and the
		/// comma-separated parts are added, so duplicate parts collapse into one entry.
		/// </summary>
		public static System.Collections.Generic.HashSet<System.String> ParseSet(System.String text)
		{
			if (!StringHelper.Qj(text))
			{
				var values = new System.Collections.Generic.HashSet<System.String>();
				if (StringHelper.t(text))
				{
					text = StringHelper.g(text);
				}

				System.String[] parts = StringHelper.ml(text, ",");
				foreach (System.String part in parts)
				{
					values.Add(part);
				}
				return values;
			}
			return null;
		}

		/// Checks the table type and the table name against the tables that are not supported here.
		public static System.Boolean IsSupportedTable(EvdeFen.Sql.TableInfo table)
		{
			System.String tableType = table.GetExtraInfo("other:hubspottabletype");
			System.String tableName = table.GetTableName();

			// A table is supported only when its type is absent from HubSpotQueries.P and its name
			// is absent from HubSpotQueries.dpc.
			System.Boolean supported = !StringHelper.op(HubSpotQueries.P, tableType) && !StringHelper.op(HubSpotQueries.dpc, tableName);
			return supported;
		}
		#endregion

		/// Traverse the input to gather all the column values.
		/// The values are used to writeback the results to the input document.
		protected internal void CaptureRowValues(DataReader reader)
		{
			// When tracing, the row's trace id is stored with its column values so that the input
			// can later be matched to a result.
			LookupDictionary<System.String, System.String> values = new LookupDictionary<System.String, System.String>();

			if (TrackWriteTrace)
			{
				values.t("objectWriteTraceId", StringHelper.jm(BatchRowIndex));
			}

			for(System.Int32 i=0; i < T.Length; i++) 
			{
				System.String columnName = T[i].GetColumnName();
				System.Int32 position = reader.IE(columnName);
				System.String value = reader.IR(position);

				values.t(columnName, value);
			}

			// Keyed by the current BatchRowIndex. The entries accumulate until CompleteBatch
			// clears them after a successful batch.
			this.BatchValuesByIndex.t(BatchRowIndex, values);
		}

		/// Traverse the result set and add anything from before into the result set.
		protected internal virtual void ApplyBatchResults(RowCollection<ResultRow> results, ResultRow result, System.String columnName, System.String value)
		{
			// Scans the captured inputs for the first whose columnName value equals value and
			// files result for it. Only one input is matched per call, even when several hold the
			// same value.
			MapEntryEnumerator entries = StringHelper.ed<System.Int32, LookupDictionary<System.String, System.String>>(BatchValuesByIndex);
			while(entries.SU())
			{
				System.Int32 index = (System.Int32) entries.Sf();
				LookupDictionary<System.String, System.String> values = BatchValuesByIndex.C(index);
				if (StringHelper.oE(values.C(columnName), value))
				{
					if (TrackWriteTrace)
					{
						/// Find the object write trace id and set the result in there.
						System.Int32 traceId = StringHelper.jo(value);
						ResultsByTraceId.t(traceId, result);
					}
					else
					{
						results.Add(result);
					}
					BatchValuesByIndex.t(index);
					break;
				}
			}
		}

		/// <summary>
		/// Rows with the same key, the listid for list memberships and the type otherwise, end up
		/// in one list, in the order the parser returned them.
		/// </summary>
		private void GroupRowsByBatchKey(RecordParser parser, System.String tableName)
		{
			ResultRow[] rows = parser.p(tableName);
			foreach(ResultRow row in rows) 
			{
				System.String key = IsListMembershipTable ? row.Oc("listid") : row.Oc("type");
				if (!RowsByBatchKey.ContainsKey(key))
				{
					RowsByBatchKey.t(key, new ItemList<ResultRow>());
				}
				RowsByBatchKey.C(key).Add(row);
			}
		}

		/// Report inputs that were not handed off.
		protected internal virtual void BuildErrorResults(ApiException error, RowCollection<ResultRow> results)
		{
			// Builds one failed row, with zero affected rows and the error's status and message,
			// for each captured input that has values, copying the input's columns so the caller
			// can see which rows failed.
			MapEntryEnumerator entries = StringHelper.ed<System.Int32, LookupDictionary<System.String, System.String>>(BatchValuesByIndex);
			while(entries.SU())
			{
				System.Int32 index = (System.Int32) entries.Sf();
				LookupDictionary<System.String, System.String> values = BatchValuesByIndex.C(index);
				if (values == null)
				{
					continue;
				}

				ResultRow result = dgu.WK();
				result.KK("Success", "false");
				result.KK("ErrorStatusCode", ErrorHelper.JY(error));
				result.KK("ErrorMessage", StringHelper.kP(error));
				result.KK("AffectedRows", "0");

				for (System.Int32 i=0; i < T.Length; i++)
				{
					System.String columnName = T[i].GetColumnName();
					result.KK(columnName, values.C(columnName));
				}

				results.Add(result);
			}
		}

		public HubSpotBatchConnector() {}
		/// <summary>
		/// Runs one batch through BatchExecutor and supplies the callbacks it uses to prepare the
		/// request.
		/// </summary>
		private sealed class BatchRunner : BatchCallback
		{
			#region "Fields"
			private readonly ActionContext context;
			private readonly IRequestHandler handler;
			private readonly ResultRow settings;
			private readonly IDefinitionReader recordHandler;
			private readonly HttpRequestBuilder2 requestBuilder;
			/// <summary>
			/// Read from the context's connection entry in the constructor; it supplies the OAuth
			/// token on each SetupRequest.
			/// </summary>
			private readonly EvdeFen.Sql.IDataConnection connection;
			#endregion

			#region "Constructors"
			public BatchRunner(ActionContext context, IRequestHandler handler, ResultRow settings, IDefinitionReader recordHandler, HttpRequestBuilder2 requestBuilder)
			{
				this.context = context;
				this.handler = handler;
				this.settings = settings;
				this.recordHandler = recordHandler;	
				this.requestBuilder = requestBuilder;
				this.connection = (EvdeFen.Sql.IDataConnection) context.OU("connection");
			}
			#endregion

			#region "Public methods"
			/// <summary>
			/// Executes the batch. If the executor reports errors, only the last one is rethrown.
			/// Every exception, including that one, is wrapped as a data source error whose message
			/// begins "Batch operation unsuccessful.".
			/// </summary>
			public void Execute()
			{
				try
				{
					BatchExecutor executor = new BatchExecutor(connection, this);
					executor.hR();

					ItemList<ApiException> errors = executor.B();
					if (errors.Eh() > 0)
					{
						throw ErrorHelper.JU(errors.IQ(errors.Eh() - 1));
					}
				}
				catch(System.Exception ex)
				{
					throw ErrorHelper.wR(ex, new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.DATA_SOURCE, "Batch operation unsuccessful. " + StringHelper.kP(ex)));
				}
			}
			#endregion

			#region "BatchCallback Members"
			/// <summary>
			/// Reads the token from oauthaccesstoken on every call rather than once, then passes
			/// the request builder and settings to the context before the request is made.
			/// </summary>
			public void SetupRequest()
			{
				this.settings.KK("token", connection.GetConnectionProperty("oauthaccesstoken"));

				context.Rb("OpSettings", requestBuilder);
				context.fZ(handler, this.settings, recordHandler);
			}

			/// <summary>
			/// Always returns null.
			/// </summary>
			public ItemList<ResultRow> EmptyRecords()
			{
				ItemList<ResultRow> records = null;
				return records;
			}
			#endregion
		}
	}

}
