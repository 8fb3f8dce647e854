/*
 * Prepares a request from its context and builds the JSON and metafield calls for the Shopify REST
 * API. Initialize copies the context data into Request, configures the error and throttle paths,
 * starts a ShopifyOAuthConnector, then parses the SQL statement into TableName, TableInfo,
 * ColumnSet and StatementKind, which every later method reads. GetWritableProperties chooses a
 * value for each column and BuildJsonPayload writes those values as JSON paths, with special cases
 * per table. For metafields, MatchMetafieldColumns must run first: it sorts columns into existing
 * and new entries, which UpdateMetafields sends as PUT requests and CreateMetafields as POST
 * requests.
 */
using System;
using EvdeFen;
using EvdeFen.Sql;

namespace ShopifyConnector
{
	internal class MetafieldRequestBase : ConnectionBase
	{
		public override void Initialize(IRequestContext context)
		{
			Context = context;
			Request = Context.WH();
			StringUtil.Le(Context.Wr(), Request, false);
			// The static path arrays set in the static constructor are passed here together with
			// the "json" format.
			StringUtil.K(Request, errorPaths, extraPaths, retryErrorPaths, throttleMessages, null, null, null, "json");
			Connection = (ConnectionInfo)Context.Wr("connection");
			Writer = new ShopifyOAuthConnector();
			Writer.BeginExecution(Context, Connection, Request);
			// ParseStatement needs Context and Connection, both assigned above. HasVariants then
			// reads TableName, which is set only when a supported statement is parsed.
			ParseStatement();
			base.Initialize(context);
			this.HasVariants = StringUtil.xy(this.TableName, "ProductVariants");
		}

		private void ParseStatement()
		{
			this.Parser = (EvdeFen.Sql.SqlParser)Context.Wr("query");
			// With no parser, or with a stored procedure, only TableInfo is loaded, from the
			// context's "tableName" value. TableName, ColumnSet and StatementKind keep their
			// defaults.
			if (this.Parser != null && !this.Parser.IsStoredProcedure())
			{
				this.StatementKind = this.Parser.GetStatementType();
				// Only SELECT, INSERT, DELETE and UPDATE are accepted; any other statement kind
				// throws an ApiException.
				if (this.StatementKind == StatementType.SELECT || this.StatementKind == StatementType.INSERT || this.StatementKind == StatementType.DELETE || this.StatementKind == StatementType.UPDATE)
				{
					this.TableName = this.Parser.GetStatement().GetTableName();
					TableInfo = ColumnInfoHelper.K(Context, this.TableName, true);
					this.ColumnSet = ColumnInfoHelper.Z(Context, this.TableName);
					M = new ShopifySqlBuilder();
					this.isRefunds = StringUtil.xy(this.TableName, "refunds");
					// This is an exact match after lower-casing, so "Orders" counts and
					// "orders_archive" does not.
					IsOrdersTable = this.TableName.ToLower().Equals("orders");
				}
				else 
				{
					throw new ApiException("Invalid Statement", "The SQL statement '{0}' is not supported.", this.StatementKind.ToString());
				}
			}
			else
			{
				string tableName = Context.Wv("tableName");
				if (!StringUtil.wy(tableName))
				{
					TableInfo = ColumnInfoHelper.X((EvdeFen.Sql.IDataConnection)Connection, Connection.GetCatalogName(), Connection.GetSchemaName(), tableName, true, false);
				}
			}
		}

		protected internal int GetColumnTypeCode(string typeName)
		{
			// Any type name not matched by the first two checks gets 16.
			if (StringUtil.xy(typeName, "integer"))
			{
				return 11;
			}
			else if (StringUtil.xy(typeName, "double"))
			{
				return 8;
			}
			else
			{
				return 16;
			}
		}

		/// <summary>
		/// A column's value comes from the statement's column list (NULL and '' included), or from its
		/// criteria when the list does not set it. Read-only columns, columns neither sets and
		/// path-parameter columns are left out.
		/// </summary>
		public ItemList<FilterParameters> GetWritableProperties()
		{
			ItemList<FilterParameters> parameters = new ItemList<FilterParameters>();
			ColumnInfo columnInfo;
			string value;
			FilterParameters parameter;
			ColumnInfo[] columns = this.ColumnSet.c();
			for (int i = 0; i < columns.Length; i++)
			{
				columnInfo = columns[i];
				value = ColumnInfoHelper.eb(this.Parser.GetStatement().GetColumns(), columnInfo.GetColumnName());
				bool set = ColumnInfoHelper.Sets(this.Parser.GetStatement().GetColumns(), columnInfo.GetColumnName()) && StringUtil.wy(columnInfo.GetExtraInfo("other:aggregate"));
				if (StringUtil.wy(value) && !set)
				{
					value = ColumnInfoHelper.eN(this.Parser.GetStatement().GetCriteria(), columnInfo.GetColumnName());
				}

				// Read-only and path-parameter columns are excluded even when they have a value.
				// Parameters keep ColumnSet order.
				if (!columnInfo.GetIsReadonly() && (value != null || set) && !StringUtil.xf(columnInfo.GetExtraInfo("other:isPathParameter"), false))
				{
					parameter = new FilterParameters();
					parameter.bfn = columnInfo;
					parameter.A = value;
					parameters.Add(parameter);
				}

			}

			return parameters;
		}

		public string BuildJsonPayload(ItemList<FilterParameters> parameters, string prefix, bool useInternalName)
		{
			JsonBuilder json = new JsonBuilder();
			for (int i = 0; i < parameters.vH(); i++)
			{
				FilterParameters parameter = parameters.CW(i);
				if (!parameter.bfn.GetIsReadonly())
				{
					bool isAggregate = !StringUtil.wy(parameter.Mb().GetExtraInfo("other:aggregate"));
					bool isArray = StringUtil.xf(parameter.Mb().GetExtraInfo("other:isArray"), false);
					string name = parameter.Mb().GetExtraInfo("other:insertName");
					// The JSON name is resolved in order: insertName (swapped for internalName on
					// InventoryLevels when useInternalName is true), then internalName, then the
					// lower-cased column name.
					if (StringUtil.xy(this.TableName, "InventoryLevels") && !StringUtil.wy(name) && useInternalName)
					{
						name = parameter.Mb().GetExtraInfo("other:internalName");
					}

					// This runs inside the loop, so for a productimages UPDATE the "id" entry from
					// the "imageid" criterion is written again for each parameter, always at the
					// same path.
					if (StringUtil.xy(this.TableName, "productimages") && this.StatementKind == StatementType.UPDATE)
					{
						json.A(prefix + "id", ColumnInfoHelper.eN(this.Parser.GetStatement().GetCriteria(), "imageid"));
					}

					if (StringUtil.wy(name))
					{
						name = parameter.Mb().GetExtraInfo("other:internalName");
						if (StringUtil.wy(name))
						{
							name = parameter.Mb().GetColumnName().ToLower();
						}

					}

					if (isAggregate)
					{
						string value = ColumnInfoHelper.eb(this.Parser.GetStatement().GetColumns(), parameter.Mb().GetColumnName());
						// Aggregate columns take their raw value from the statement's column list,
						// not the parameter's value.
						AddAggregateValue(prefix, value, parameter.Mb(), json);
					}
					else if (isArray)
					{
						// Each comma-separated piece is written at an indexed path. For example,
						// "a,b" with name "tags" gives prefix+"tags[0]" = "a" and prefix+"tags[1]"
						// = "b".
						int index = 0;
						string[] items = StringUtil.Pq(parameter.Ma(), ",");
						for (int j = 0; j < items.Length; j++)
						{
							string item = items[j];
							json.u(prefix + name + "[" + index + "]", item, io.C);
							index = (index + 1);
						}

					}
					else
					{
						string dataType = miF.o(parameter.Mb().GetDataType());
						int category = ColumnInfoHelper.ey(dataType, io.C);
						string value = parameter.Ma();
						// A value whose type passes the "bool" check is lower-cased, so "TRUE"
						// becomes "true". A datetime value is re-formatted through DateUtil.
						if (ResourceMatcher.q(dataType, "bool") && !StringUtil.wy(value))
						{
							value = value.ToLower();
						}
						else if (dataType.Equals("datetime") && !StringUtil.wy(value))
						{
							value = DateUtil.e(value, false, true).ToString();
						}

						if (StringUtil.xy(this.TableName, "productimages") && StringUtil.xy(name, "src"))
						{
							// For productimages, a src value that passes StringUtil.I goes under
							// "attachment" after conversion through Tr.m and StringUtil.bA;
							// otherwise it stays under "src".
							if (StringUtil.I(value))
							{
								json.u(prefix + "attachment", StringUtil.bA(Tr.m(Context, value, 2)), JsonFormatter<JsonFormat>.Q);
							}
							else
							{
								json.u(prefix + "src", value, JsonFormatter<JsonFormat>.Q);
							}
						}
						else if (StringUtil.xy(this.TableName, "ProductOptions"))
						{
							// ProductOptions splits the parameter's own value, so the bool and
							// datetime conversions above are not applied. The index comes before
							// the name, and skipped pieces use no index, so indexes stay
							// contiguous.
							int optionIndex = 0;
							string[] options = StringUtil.Pq(parameter.Ma(), ",");
							for (int k = 0; k < options.Length; k++)
							{
								string option = options[k];
								if (!StringUtil.wy(option))
								{
									json.u(prefix + "[" + optionIndex + "]" + name, option, io.C);
									optionIndex = (optionIndex + 1);
								}

							}

						}
						else
						{
							json.u(prefix + name, value, category);
						}
					}
				}
			}

			return json.ToString();
		}

		private void AddAggregateValue(string prefix, string value, ColumnInfo column, JsonBuilder json)
		{
			// Only the first "#TEMP" counts, and it must end the value. For example, "Lines#temp"
			// has length 10 and its match is at index 5 = 10 - 5, so it qualifies.
			bool isTempTable = value.ToUpper().IndexOf("#TEMP") > -1 && value.ToUpper().IndexOf("#TEMP") == value.Length - 5;
			// A literal is any value starting with '<', '[' or '{'. Values that are neither temp
			// tables nor literals throw.
			bool isLiteral = value.IndexOf('<') == 0 || value.IndexOf('[') == 0 || value.IndexOf('{') == 0;
			catalogConnection = Connection.kO();
			DataRecord[] records = null;
			if (isTempTable)
			{
				ColumnSetInfo childColumns = ColumnInfoHelper.eO(Connection, column.GetExtraInfo("other:childtable"));
				try
				{
					records = mKv.r(catalogConnection, value, column.GetColumnName(), column.GetExtraInfo("other:childtable"), true, true);
				}
				catch (global::System.Exception e)
				{
					throw new ApiWrapperException(e);
				}

				if (records != null)
				{
					// Child row i writes each of its columns under insertName[i]/childName. For
					// refunds, the child's insertName2 is used when it passes the check.
					for (int i = 0; i < records.Length; i++)
					{
						string[] names = records[i].WU();
						foreach (string columnName in names)
						{
							ColumnInfo columnInfo = childColumns.f(columnName);
							int format = ColumnInfoHelper.ep(columnInfo.GetDataType(), JsonFormatter<JsonFormat>.Q);
							if (this.isRefunds && !StringUtil.wy(columnInfo.GetExtraInfo("other:insertName2")))
							{
								json.u(prefix + column.GetExtraInfo("other:insertName") + "[" + i + "]/" + columnInfo.GetExtraInfo("other:insertName2"), records[i].WJ(columnName), format);
							}
							else
							{
								json.u(prefix + column.GetExtraInfo("other:insertName") + "[" + i + "]/" + columnInfo.GetExtraInfo("other:insertName"), records[i].WJ(columnName), format);
							}
						}

					}

				}

			}
			else if (isLiteral)
			{
				json.c(true);
				string aggregateName = column.GetExtraInfo("other:aggregate");
				if (!StringUtil.wy(column.GetExtraInfo("other:insertName")))
				{
					// A literal is written whole through json.A, under insertName when present,
					// otherwise under the aggregate name.
					json.A(prefix + column.GetExtraInfo("other:insertName"), value);
				}
				else
				{
					json.A(prefix + aggregateName, value);
				}

			}
			else
			{
				throw new ApiWrapperException("The value inserted for LinesAggregate is not valid");
			}
		}

		protected internal void ApplyAffectedRows()
		{
			// Nothing is written unless a returned id name is set. Then "@affectedrows" = "1" and
			// the id value are each followed by Context.Wx().
			if (!StringUtil.wy(ReturnedIdName))
			{
				Context.CH("@affectedrows", "1");
				Context.Wx();
				Context.CH(ReturnedIdName, ReturnedIdValue);
				Context.Wx();
			}
		}

		protected internal DataRecord[] FetchMetafields(IRequestContext context, string ownerId, string productId, bool includeProduct)
		{
			// An ownerId that fails the check returns null without any request.
			if (!StringUtil.wy(ownerId))
			{
				DataRecord metafieldRequest = context.WH();
				StringUtil.Le(Request, metafieldRequest, true);
				string url = metafieldRequest.WJ("shopUrl");
				ItemList<QueryParameter> queryParameters = new ItemList<QueryParameter>();
				queryParameters.Add(new QueryParameter("id", ownerId));
				if (includeProduct)
				{
					queryParameters.Add(new QueryParameter("product_id", productId));
				}

				// The URL is shopUrl plus the table's "other:mfUrl", and ColumnInfoHelper.eU adds
				// the id (and product_id when includeProduct is true) as query parameters.
				url += TableInfo.GetExtraInfo("other:mfUrl");
				metafieldRequest.vr("repeatElementXPath", "/json/metafields");
				metafieldRequest.vr("requestType", "GET");
				metafieldRequest.vr("url", ColumnInfoHelper.eU(queryParameters, url));
				try
				{
					ChildRequestBatch batch = new ChildRequestBatch(context, metafieldRequest);
					MetafieldRequestRunner runner = new MetafieldRequestRunner(this.n, batch);
					runner.Ms();
					runner.MD();
					ItemList<ThrottleException> errors = runner.L();
					// Only the first collected error is thrown. An ApiException is rethrown as it
					// is; any other exception becomes an ApiException with code "500".
					if (errors.vH() > 0)
					{
						throw errors.CW(0);
					}

					return batch.GetResults();
				}
				catch (global::System.Exception ex)
				{
					if (ex is ApiException)
					{
						throw (ApiException)ex;
					}
					else
					{
						throw new ApiException("500", StringUtil.NV(ex));
					}

				}

			}
			else
			{
				return null;
			}

		}

		protected internal bool IsOrdersTable = false;
		protected internal string ReturnedIdName = null;
		protected internal string ReturnedIdValue = null;
		protected internal bool HasVariants = false;
		private ItemList<MetafieldEntry> existingMetafields = new ItemList<MetafieldEntry>();
		/// <summary>
		/// Entries for metafields that already exist carry the metafield id and value type, and
		/// their namespace stays null. Entries for new metafields carry the value type and
		/// namespace, and their id stays null.
		/// </summary>
		private sealed class MetafieldEntry
		{
			private string metafieldId;
			private SqlColumn column;
			private string valueType;
			private string namespaceName;
			public MetafieldEntry(string metafieldId, SqlColumn column, string valueType)
			{
				this.metafieldId = metafieldId;
				this.column = column;
				this.valueType = valueType;
			}

			public MetafieldEntry(SqlColumn column, string valueType, string namespaceName)
			{
				this.column = column;
				this.valueType = valueType;
				this.namespaceName = namespaceName;
			}

			public string GetValueType()
			{
				return this.valueType;
			}

			public string GetMetafieldId()
			{
				return this.metafieldId;
			}

			public SqlColumn GetColumn()
			{
				return this.column;
			}

			public string GetNamespaceName()
			{
				return this.namespaceName;
			}

		}

		private bool isRefunds = false;
		private ItemList<MetafieldEntry> newMetafields = new ItemList<MetafieldEntry>();
		private static readonly string[] errorPaths;
		private static readonly string[] extraPaths;
		private static readonly string[] retryErrorPaths;
		private static readonly string[] throttleMessages;
		protected internal DataRecord Request;
		protected internal IRequestContext Context;
		protected internal ShopifyOAuthConnector Writer;
		protected internal ColumnSetInfo ColumnSet;
		protected internal string TableName;
		protected internal StatementType StatementKind;
		protected internal SqlParser Parser;
		protected internal ConnectionInfo Connection;
		protected internal EvdeFen.Sql.TableInfo TableInfo;
		private CatalogConnection catalogConnection;
		static MetafieldRequestBase()
		{
			errorPaths = new string[] { "/json/errors" };
			extraPaths = new string[0];
			retryErrorPaths = new string[] { "/json/errors" };
			// errorPaths and retryErrorPaths both point at "/json/errors", and extraPaths is
			// empty; Initialize passes all four arrays to StringUtil.K.
			throttleMessages = new string[] { "Exceeded 2 calls per second for api client. Reduce request rates to resume uninterrupted service." };
		}

		public MetafieldRequestBase()
		{
		}

		protected internal bool MatchMetafieldColumns(string ownerId, string productId)
		{
			EvdeFen.Sql.SqlCollection<SqlColumn> columns = this.Parser.GetStatement().GetColumns();
			// Metafields are fetched only when the statement lists columns. HasVariants decides
			// whether the product id is sent too.
			DataRecord[] metafields = columns.Size() > 0 ? this.FetchMetafields(Context, ownerId, productId, this.HasVariants) : new DataRecord[0];
			bool result = false;
			using (SqlCollectionEnum<SqlColumn> enumerator = columns.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SqlColumn current = enumerator.Current;
					string columnName = current.GetColumnName();
					// A column is standard when ColumnSet knows it and it is not flagged
					// "other:ismetafield". Any other column is matched by "key" against the
					// fetched metafields; the first match goes to existingMetafields.
					bool isStandardColumn = this.ColumnSet.h(columnName, columnName) && !StringUtil.xf(this.ColumnSet.f(columnName).GetExtraInfo("other:ismetafield"), false);
					if (!isStandardColumn)
					{
						bool found = false;
						for (int i = 0; i < metafields.Length; i++)
						{
							DataRecord metafield = metafields[i];
							if (StringUtil.xy(metafield.WJ("key"), columnName))
							{
								this.existingMetafields.Add(new MetafieldEntry(metafield.WJ("id"), current, metafield.WJ("value_type")));
								found = true;
								result = true;
								break;
							}

						}

						if (!found)
						{
							// For a name the ColumnSet does not define, the value type and
							// namespace are left null.
							ColumnInfo columnInfo = this.ColumnSet.f(current.GetColumnName());
							newMetafields.Add(new MetafieldEntry(current, columnInfo != null ? columnInfo.GetExtraInfo("value_type") : null, columnInfo != null ? columnInfo.GetExtraInfo("namespace") : null));
						}

					}

				}
			}

			// The result is true when at least one column matched an existing metafield. Neither
			// list is cleared here, so repeated calls on one instance keep adding to them.
			return result;
		}

		protected internal void UpdateMetafields()
		{
			string urlFormat = "metafields/{0}.json";
			MetafieldEntry entry;
			SqlColumn sqlColumn;
			string metafieldId;
			JsonBuilder json;
			string value;
			string url;
			string postData;
			DataRecord updateRequest;
			using (Enumerator<MetafieldEntry> enumerator = this.existingMetafields.L())
			{
				while (enumerator.MoveNext())
				{
					entry = enumerator.get_Current();
					sqlColumn = entry.GetColumn();
					metafieldId = entry.GetMetafieldId();
					json = new JsonBuilder();
					// Each column's value expression must be a SqlValueExpression for this cast.
					value = ((SqlValueExpression)sqlColumn.GetValueExpr()).GetParameterValueAsString();
					json.u("/json/metafield/value", value, this.GetValueFormat(entry.GetValueType()));
					url = StringUtil.Pa(Request.WJ("shopUrl") + urlFormat, new string[] { metafieldId });
					postData = json.ToString();
					updateRequest = Context.WH();
					StringUtil.Le(Request, updateRequest, false);
					updateRequest.vr("url", url);
					updateRequest.vr("requestType", "PUT");
					updateRequest.vr("postData", postData);
					Context.Cs(new ShopifyRestRequest(), updateRequest);
				}
			}
		}

		protected internal void CreateMetafields(string productId, string variantId)
		{
			string urlFormat;
			// An empty variantId selects the product-level URL. Both ids are still passed to Pv,
			// and the product-only pattern uses just the first.
			if (StringUtil.wy(variantId))
			{
				urlFormat = "products/{0}/metafields.json";
			}
			else
			{
				urlFormat = "products/{0}/variants/{1}/metafields.json";
			}

			using (Enumerator<MetafieldEntry> enumerator = this.newMetafields.L())
			{
				while (enumerator.MoveNext())
				{
					MetafieldEntry entry = enumerator.get_Current();
					SqlColumn sqlColumn = entry.GetColumn();
					JsonBuilder json = new JsonBuilder();
					string value = ((SqlValueExpression)sqlColumn.GetValueExpr()).GetParameterValueAsString();
					// Each new metafield is posted with its namespace, key (the column name),
					// value and value_type, with one POST request per entry.
					json.u("/json/metafield/namespace", entry.GetNamespaceName(), JsonFormatter<JsonFormat>.Q);
					json.u("/json/metafield/key", sqlColumn.GetColumnName(), JsonFormatter<JsonFormat>.Q);
					json.u("/json/metafield/value", value, this.GetValueFormat(entry.GetValueType()));
					json.u("/json/metafield/value_type", entry.GetValueType(), JsonFormatter<JsonFormat>.Q);
					string url = StringUtil.Pv(Request.WJ("shopUrl") + urlFormat, new string[]
					{
						productId,
						variantId
					});
					string postData = json.ToString();
					DataRecord createRequest = Context.WH();
					StringUtil.Le(Request, createRequest, false);
					createRequest.vr("url", url);
					createRequest.vr("requestType", "POST");
					createRequest.vr("postData", postData);
					Context.Cs(new ShopifyRestRequest(), createRequest);
				}

			}

		}

		private int GetValueFormat(string valueType)
		{
			int format = JsonFormatter<JsonFormat>.Q;
			// Only "integer" gets format Y; every other value type, null included, keeps Q.
			if (!StringUtil.xy(valueType, "integer"))
			{
				return format;
			}

			format = JsonFormatter<JsonFormat>.Y;
			return format;
		}

		protected internal string GetInsertReturnedIdName(bool useTableInfo)
		{
			// The id name comes from the request's "insertReturnedId" value, or from TableInfo's
			// when useTableInfo is true.
			if (!useTableInfo)
			{
				return Request.WJ("insertReturnedId");
			}
			else
			{
				return TableInfo.GetExtraInfo("insertReturnedId");
			}

		}

	}

}
