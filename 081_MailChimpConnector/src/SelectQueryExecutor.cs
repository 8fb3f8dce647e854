/*
 * Runs one statement against the MailChimp REST API for a single table, using the mailchimpQuery,
 * mailchimpAdd, mailchimpUpdate and mailchimpDelete operations. Execute reads the parsed statement
 * and builds the column metadata and filters. It then fills the resource path in BuildResource and
 * lists the JSON fields to fetch in AppendColumnFields. After that it passes the request to an
 * operation class, with itself as the row handler. For queries, HandleRow adds the placeholder
 * values kept in resolvedValues to each row, counts the rows and sets rows@next when a page fills.
 * For other operations, HandleRow keeps the row in pendingRow, and ReportAffectedRows turns it
 * into the affected-row result.
 */
namespace MailChimpConnector {
	using System;
	using EvdeFen.Sql;
	using System.Linq;
	
	internal class SelectQueryExecutor : MailChimpRequestBase, IRequest, IResponseHandler {
		/// <summary>
		/// Rows per request: the pagesize connection property, which must not exceed 1000, lowered
		/// further by a smaller LIMIT on queries; HandleRow uses it to decide when a page is full.
		/// </summary>
		private int pageSize = 1000;
		private int rowCount = 0;
		/// <summary>
		/// Offset of this page's first row, taken from rows@next, so that offsets continue across
		/// pages.
		/// </summary>
		private int startOffset = 0;
		/// <summary>
		/// Placeholder values resolved in BuildResource, keyed by column name; HandleRow writes
		/// each of them into every query row, so columns that only appear in the resource path
		/// still get values.
		/// </summary>
		private ColumnValueMap resolvedValues = new ColumnValueMap();
		/// <summary>
		/// The row returned to a non-query operation; ReportAffectedRows emits it when it is set.
		/// </summary>
		private RequestParameters pendingRow = null;
		private TableColumnMetadata columns;
		private MailChimpConnection activeConnection;
		private bool isMemberTagsTable;
		/// <summary>
		/// ListMemberId of the previous row, so that ListMemberTags_ rows are counted per member
		/// rather than per tag.
		/// </summary>
		private string lastMemberId;
		private bool isListMemberTags;
		private bool isQuery;
		
		/// <summary>
		/// Set only for the two transactional tables; it decides the resource lookup, the post body
		/// and whether paging applies.
		/// </summary>
		private bool useTransactionalApi;
		private EvdeFen.Sql.SqlParser parser;
		
		// IRequest
		public void Execute(ExecutionContext executionContext) {
			Initialize(executionContext);
			activeConnection = (MailChimpConnection)executionContext.gK("connection");
			bool supportEnhancedSql = StringUtil.YY(activeConnection.GetConnectionProperty("SupportEnhancedSQL"), true);
			bool includeCustomFields = StringUtil.YY(activeConnection.GetConnectionProperty("IncludeCustomFields"), false);
			
			try {
				pageSize = StringUtil.q(activeConnection.GetConnectionProperty("pagesize"), 1000);
				// The MailChimpException thrown here is caught by the catch below, so a value over
				// 1000 surfaces as the Invalid Pagesize message showing the raw property.
				bool isValid = pageSize <= 1000;
				if (!isValid) {
					throw new MailChimpException("MailChimpError", "Page size must be 1000 or less.");
				}
			} catch (MailChimpException) {
				throw new MailChimpException("MailChimpError", "Invalid Pagesize: ["
					 + activeConnection.GetConnectionProperty("pagesize") + "]");
			}
			
			parser = (EvdeFen.Sql.SqlParser)executionContext.gK("query");
			string tableName = parser.GetStatement().GetTableName();
			isMemberTagsTable = StringUtil.G(tableName, "ListMemberTags_", true);
			isListMemberTags = StringUtil.Yb(tableName, "ListMemberTags");
			string operation = base.request.gg("operation");
			this.isQuery = StringUtil.Yb(operation, "mailchimpQuery");
			rowCount = 0;
			// A continuation call carries rows@next, whose value becomes both the request offset
			// and startOffset.
			bool check = StringUtil.oN(executionContext.HZ("rows@next"));
			if (!check) {
				String nextOffset = executionContext.HZ("rows@next");
				base.request.og("offset", nextOffset);
				startOffset = StringUtil.q(nextOffset, 0);
			}
			check = !this.isQuery;
			if (!check) {
				// A positive LIMIT below pageSize shrinks the page, and once startOffset reaches
				// LIMIT nothing is requested. Example: LIMIT 50 with pagesize 1000 sets pageSize
				// to 50, the first page sets rows@next to 50, and the call with offset 50 returns
				// at once.
				int limit = parser.GetSelect().GetLimit();
				check = limit <= 0 || !(limit < pageSize);
				if (!check) {
					pageSize = limit;
				}
				check = limit <= 0 || startOffset < limit;
				if (!check) {
					return;
				}
			}
			// A listid in the WHERE clause is handed to StateStore.j for this connection; the
			// listmembers branch further down reads it back with StateStore.t.
			check = StringUtil.oN(CriteriaHelper.z(this.parser.GetStatement().GetCriteria(), "listid"));
			if (!check) {
				StateStore.j(connection, "listid", CriteriaHelper.z(this.parser.GetStatement().GetCriteria(), "listid"));
			}
			
			// Build the column information
			try {
				// A metadata failure is rethrown as a MailChimpException with an empty code and
				// ErrorFormatter's text; GetViews and GetTables failures are wrapped the same way.
				columns = CriteriaHelper.w(executionContext, tableName);
			} catch (Exception metadataError) {
				throw new MailChimpException("", ErrorFormatter.S(metadataError));
			}
			MailChimpRequestBuilder builder = new MailChimpRequestBuilder(columns, null, supportEnhancedSql);
			
			check = !StringUtil.oN(tableName);
			if (!check) {
				throw new MailChimpException("MailChimpError", "No table specified");
			}
			check = !StringUtil.oN(operation);
			if (!check) {
				throw new MailChimpException("MailChimpError", "No operation specified");
			}
			// The repeat and sub-repeat paths are chosen by table name before the resource is
			// built; BuildResource may still replace xpath for transactional views.
			String xpath = GetRepeatXPath(tableName);
			base.request.og("xpath", xpath);
			base.request.og("subRepeatElementXPaths", this.GetSubRepeatXPaths());
			base.request.og("query:table", tableName);
			base.request.og("tablename", tableName);
			base.request.og("connectionobject", activeConnection.GetConnectionProperty("connectionobject"));
			// The template is read here because BuildResource's result overwrites the resource key
			// later on.
			String resourceTemplate = base.request.gg("resource");
			builder.BuildFilter(parser);
			FilterDictionary<String, FilterCondition> filters = builder.GetFilters();
			// Only TransactionalMessages and TransactionalMessageContent use the transactional
			// API, and both throw early unless transactionalapikey has a value.
			check = !StringUtil.Yb(tableName, "TransactionalMessages") && !StringUtil.Yb(tableName, "TransactionalMessageContent");
			if (!check) {
				check = !StringUtil.oN(base.request.gg("transactionalapikey"));
				if (!check) {
					throw new MailChimpException("MailChimp", "Set Connection property TransactionalAPIKey to retrieve results from this table.");
				}
				useTransactionalApi = true;
			}
			// String.Concat on a bool yields True or False.
			base.request.og("usetransactionalapi", String.Concat(this.useTransactionalApi));
			check = !this.useTransactionalApi;
			if (!check) {
				// Transactional requests carry the key in a JSON body, and their error text is
				// read from /json/message.
				JsonBuilder postData = new JsonBuilder();
				base.request.og("errormessagepath", "/json/message");
				postData.t("json/key", base.request.gg("transactionalapikey"), JsonFields<JsonValueKind>.L);
				
				check = !StringUtil.Yb(tableName, "TransactionalMessages");
				if (!check) {
					// Default range: both ends come from DateParser.t(), with q(-2) applied to the
					// start. When only DateTo is given, the start is DateTo with the same q(-2).
					// An explicit DateFrom always replaces the start.
					DateParser dateFrom = DateParser.t();
					dateFrom.q(-2);
					DateParser dateTo = DateParser.t();
					
					check = !filters.ContainsKey((object)"dateto");
					if (!check) {
						dateTo = DateParser.c(filters.w("dateto").A(), false, true);
						check = filters.ContainsKey((object)"datefrom");
						
						if (!check) {
							dateFrom = DateParser.c(filters.w("dateto").A(), false, true);
							dateFrom.q(-2);
						}
					}
					check = !filters.ContainsKey((object)"datefrom");
					if (!check) {
						dateFrom = DateParser.c(filters.w("datefrom").A(), false, true);
					}
					// A range whose start, compared by jL, lies after its end is rejected before
					// any request is sent.
					check = dateFrom.jL() <= dateTo.jL();
					if (!check) {
						throw new MailChimpException("MailChimp", "Column: DateFrom value should  be less than DateTo.");
					}
					
					postData.t("json/date_from", dateFrom.CJ("yyyy-MM-dd"), JsonFields<JsonValueKind>.L);
					postData.t("json/date_to", dateTo.CJ("yyyy-MM-dd"), JsonFields<JsonValueKind>.L);
					// The dates are written with type L and the page size with type U.
					postData.t("json/limit", String.Concat(this.pageSize), JsonFields<JsonValueKind>.U);
				} else {
					check = !StringUtil.Yb(tableName, "TransactionalMessageContent");
					if (!check) {
						// TransactionalMessageContent needs an id filter, and the query fails
						// without one.
						check = !filters.ContainsKey((object)"id");
						if (!check) {
							postData.t("json/id", filters.w("id").A(), JsonFields<JsonValueKind>.L);
						} else {
							throw new MailChimpException("MailChimp", "Column: Id is required.");
						}
					}
				}
				base.request.og("postdata", postData.ToString());
			}
			
			// For listmembers with no filters, a listid saved earlier in StateStore becomes an
			// EQUAL filter. The finally block calls KL with listid even when the lookup or cast
			// throws.
			check = !StringUtil.Yb(tableName, "listmembers") || filters.b() != 0;
			if (!check) {
				try {
					String listId = (string)StateStore.t(connection, "listid");
					check = StringUtil.oN(listId);
					if (!check) {
						filters.G("listid", new FilterCondition("listid", listId, EvdeFen.Sql.ComparisonType.EQUAL, new EvdeFen.Sql.ColumnInfo("listid", "listid")));
					}
				} finally {
					StateStore.YC(executionContext).KL("listid");
				}
			}
			
			// BuildResource returns null when RecordIdResolver finds no parent id; Execute then
			// returns if oN flags the result, and nothing is sent.
			String resource = BuildResource(resourceTemplate, tableName, filters, this.isQuery);
			check = !StringUtil.oN(resource);
			if (!check) {
				return;
			}
			base.request.og("resource", resource);
			
			StringAccumulator fields = new StringAccumulator();
			StringAccumulator columnNames = new StringAccumulator();
			StringAccumulator columnXPaths = new StringAccumulator();
			StringAccumulator aggregates = new StringAccumulator();
			StringAccumulator aggregateXPaths = new StringAccumulator();
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns = parser.GetStatement().GetColumns();
			String id = "";
			// ListMergeFields tables key their rows by mergeid, and every other table by id.
			String idColumn = tableName.StartsWith("ListMergeFields") ? "mergeid" : "id";
			FilterCondition idFilter = filters.w(idColumn);
			// The Id of a ListMemberTags_ view is a tag's, no member's: a query applies it to the rows that come back.
			check = idFilter == null || isMemberTagsTable && this.isQuery;
			if (!check) {
				id = idFilter.A();
			}
			base.request.og("id", id);
			check = !this.isQuery;
			if (!check) {
				// multiItem follows oN(id). Without an id, each field gets the repeat xpath prefix
				// and HandleRow may set rows@next. With an id, the response is read as a single
				// item.
				bool multiItem = StringUtil.oN(id);
				// All columns are requested when the select list is null or starts with *, and
				// always for ListMemberTags_ views; otherwise each named column is matched in
				// turn.
				check = selectColumns != null && (selectColumns.Size() <= 0 || !selectColumns.Get(0).GetColumnName().Equals("*")) && !isMemberTagsTable;
				if (!check) {
					AppendColumnFields(fields, columnNames, columnXPaths, aggregates, aggregateXPaths, xpath, "*", multiItem);
				} else {
					foreach (EvdeFen.Sql.SqlColumn selectColumn in selectColumns) {
						String columnName = selectColumn.GetColumnName();
						AppendColumnFields(fields, columnNames, columnXPaths, aggregates, aggregateXPaths, xpath, columnName, multiItem);
					}
				}
				// With IncludeCustomFields on, listmembers also asks for members.merge_fields.
				// fields and aggregates are sent in lowercase, and column names as written.
				check = !includeCustomFields || !StringUtil.Yb(tableName, "listmembers");
				if (!check) {
					fields.JT(",members.merge_fields");
				}
				
				base.request.og("fields", fields.ToString().ToLower());
				base.request.og("columns", columnNames.ToString());
				base.request.og("columnxpaths", columnXPaths.ToString());
				base.request.og("aggregates", aggregates.ToString().ToLower());
				base.request.og("aggregatexpaths", aggregateXPaths.ToString());
				base.request.og("multiitemresponse", multiItem ? "true" : "false");
				base.request.og("offset", startOffset + "");
				base.request.og("count", pageSize + "");
				// Passing this object as the handler makes HandleRow run for each returned row. A
				// 404 Not Found is dropped when SupportEnhancedSQL is on; any other error, or a
				// 404 with it off, is rethrown.
				try {
					executionContext.Ro((IRequest)new SelectRecordsOperation(), base.request, this);
				} catch (MailChimpException error) {
					check = !StringUtil.RS(error).Contains("404 Not Found") || !supportEnhancedSql;
					if (!check) {
					} else {
						throw error;
					}
				}
			} else {
				// An insert requests every column that has a JSON path, sends builder's post data,
				// and then reports through ReportAffectedRows whatever row HandleRow stored.
				check = !operation.Equals("mailchimpAdd");
				if (!check) {
					base.request.og("multiitemresponse", "false");
					AppendColumnFields(fields, columnNames, columnXPaths, aggregates, aggregateXPaths, xpath, "*", false);
					base.request.og("fields", fields.ToString().ToLower());
					base.request.og("columns", columnNames.ToString());
					base.request.og("columnxpaths", columnXPaths.ToString());
					base.request.og("aggregates", aggregates.ToString().ToLower());
					base.request.og("aggregatexpaths", aggregateXPaths.ToString());
					String insertData = builder.BuildInsertPostData(parser);
					check = !StringUtil.oN(insertData);
					if (!check) {
						throw new MailChimpException("MailChimp", "Failed to generate post data for INSERT.");
					}
					
					base.request.og("postdata", insertData);
					executionContext.Ro((IRequest)new CreateRecordOperation(), base.request, this);
					// Update row count and output the returned row if available
					ReportAffectedRows();
				} else {
					check = !operation.Equals("mailchimpUpdate");
					if (!check) {
						try {
							base.request.og("multiitemresponse", "false");
							AppendColumnFields(fields, columnNames, columnXPaths, aggregates, aggregateXPaths, xpath, "*", false);
							builder.CollectUpdateValues(parser);
							StringAccumulator criteria = new StringAccumulator();
							
							// Key columns that carry a request value form the WHERE clause of a
							// lookup, with single quotes doubled. For example, id a'b and listid 7
							// give [id]='a''b' AND [listid]='7' .
							for (int index=0; index < columns.l(); index++) {
								EvdeFen.Sql.ColumnInfo column = columns.w(index);
								check = column.GetIsKey();
								if (!check) {
									continue;
								}
								String columnName = column.GetColumnName();
								
								String keyValue = base.request.gg(columnName);
								check = StringUtil.oN(keyValue);
								if (!check) {
									check = criteria.O() <= 0;
									if (!check) {
										criteria.JT("AND ");
									}
									criteria.JT("[").JT(columnName).JT("]='").JT(keyValue.Replace("'", "''")).JT("' ");
								}
							}
							// The current record is read back with a SELECT on this connection, so
							// that columns the statement does not set can be resent with their
							// stored values.
							ResultQuery lookupQuery = new QueryFactory().CF(activeConnection, 1, "SELECT * FROM [" + tableName
								 + "] WHERE " + criteria.ToString());
							IResultSet resultSet = lookupQuery.Ri(new EvdeFen.Sql.QueryParameterCollection());
							EvdeFen.Sql.ColumnInfo[] metadata = resultSet.GetMetadata();
							ColumnValueMap columnIndexes = new ColumnValueMap();
							// No matching record yields 0 affected rows when SupportEnhancedSQL is
							// on, and an error otherwise.
							check = resultSet.Next();
							if (!check) {
								check = !supportEnhancedSql;
								if (!check) {
									executionContext.gJ().gM("*");
									executionContext.gJ().og("@isnonquery", "true");
									executionContext.gJ().og("@affectedrows", "0");
									executionContext.gu();
									return;
								}
								throw new MailChimpException("MailChimp", StringUtil.xN("No record found with id '{0}' on the table '{1}'.", new string[2] {
									id,tableName
								} ));
							}
							// Maps each lowercased result column name to its position, for the
							// value lookups below.
							for (int position=0; position < resultSet.GetColumnCount(); position++) {
								columnIndexes.e(metadata[position].GetColumnName().ToLower(), position);
							}
							JsonBuilder updateData = new JsonBuilder();
							// Names of the columns the statement sets, lowercased for the
							// membership test further down.
							String[] updatedColumns = StringUtil.xd(builder.CollectUpdateValues(parser.GetStatement()), true);
							LowerNameSet updatedColumnSet = new LowerNameSet();
							foreach(String name in updatedColumns) {
								updatedColumnSet.Add(name.ToLower());
							}
							// The update body is built column by column, skipping key and
							// read-only columns. The new value comes from filters, and a column
							// whose name contains * takes its current value.
							for (int index=0; index < columns.l(); index++) {
								EvdeFen.Sql.ColumnInfo column = columns.w(index);
								check = !column.GetIsKey() && !column.GetIsReadonly();
								if (!check) {
									continue;
								}
								String columnName = column.GetColumnName();
								
								object currentObject = columnIndexes.ContainsKey((object)columnName.ToLower()) ? resultSet.GetValue(StringUtil.q(columnIndexes.S(columnName.ToLower()).ToString(), 0)) : null;
								string currentValue = currentObject == null ? null : currentObject.ToString();
								string newValue = null;
								check = filters.w(columnName) == null;
								if (!check) {
									newValue = filters.w(columnName).A();
								}
								check = !columnName.Contains("*");
								if (!check) {
									newValue = currentValue;
								}
								bool isAggregate = StringUtil.YY(column.GetExtraInfo("other:aggregate"), false);
								
								int dataType = column.GetDataType();
								// For types 5 and 6, a stored value starting with 0001-01-01 is
								// left out when oN flags newValue, so that value is not sent back.
								check = dataType != 5 && dataType != 6 || (!StringUtil.oN(newValue) || currentValue
									 == null) || !currentValue.StartsWith("0001-01-01");
								if (!check) {
									continue;
								}
								
								check = !(dataType == 8);
								if (!check) {
									// Type 8 current values are parsed with Double.Parse and
									// rewritten with InvariantCulture, which uses a dot as the
									// decimal separator.
									currentValue = Double.Parse(currentValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
								} else {
									check = dataType != 5 && !(dataType == 6);
									if (!check) {
										// Have to convert it back to yyyy-MM-dd
										check = StringUtil.oN(currentValue);
										if (!check) {
											currentValue = DateParser.c(currentValue, false, true).CJ("yyyy-MM-dd");
										}
										check = StringUtil.oN(newValue);
										if (!check) {
											newValue = DateParser.c(newValue, false, false).CJ("yyyy-MM-dd");
										}
									}
								}
								// Outside campaigns, a column whose required extra info reads true
								// must keep a value: the update throws when oN flags both the
								// current and the new value.
								check = StringUtil.Yb(tableName, "campaigns") || !StringUtil.YY(column.GetExtraInfo("required"), false)
									 || !StringUtil.oN(currentValue) || !StringUtil.oN(newValue);
								if (!check) {
									throw new MailChimpException("MailChimp", StringUtil.xN("A value for the column [{0}] is required to update {1}.", new string[2] {
										columnName,tableName
									} ));
								}
								// Value choice: a column in updatedColumnSet that has a current
								// value is sent as an empty string; otherwise newValue wins when
								// present, else currentValue. Example: current x and filter y, for
								// a column not in the set, give y.
								check = currentValue == null && newValue == null;
								if (!check) {
									string value;
									check = currentValue == null || !updatedColumnSet.Contains((object)columnName.ToLower());
									if (!check) {
										value = "";
									} else {
										check = newValue == null;
										if (!check) {
											value = newValue;
										} else {
											value = currentValue;
										}
									}
									// A column left with nothing in both value and currentValue,
									// as judged by oN, is kept out of the body.
									check = !StringUtil.oN(value) || !StringUtil.oN(currentValue);
									if (!check) {
										continue;
									}
									// JSON type: aggregate columns use ajk, type 3 uses ajl with
									// the value lowercased, types 8, 11 and 12 use U, and every
									// other column stays L.
									int jsonType = JsonFields<JsonValueKind>.L;
									check = !isAggregate;
									if (!check) {
										jsonType = JsonFields<JsonValueKind>.ajk;
									} else {
										check = !(dataType == 3);
										if (!check) {
											jsonType = JsonFields<JsonValueKind>.ajl;
											value = value.ToLower();
										} else {
											check = dataType != 11 && dataType != 8 && !(dataType == 12);
											if (!check) {
												jsonType = JsonFields<JsonValueKind>.U;
											}
										}
									}
									// The value is written under /json/ followed by the column's
									// other:jsonpath.
									updateData.t("/json/" + column.GetExtraInfo("other:jsonpath"), value, jsonType);
								}
							}
							
							base.request.og("fields", fields.ToString().ToLower());
							base.request.og("columns", columnNames.ToString());
							base.request.og("columnxpaths", columnXPaths.ToString());
							base.request.og("aggregates", aggregates.ToString().ToLower());
							base.request.og("aggregatexpaths", aggregateXPaths.ToString());
							base.request.og("postdata", updateData.ToString());
							
							try {
								executionContext.Ro((IRequest)new UpdateRequest(), base.request, this);
								// Update row count and output the returned row if available
								ReportAffectedRows();
							} catch (MailChimpException error) {
								// With SupportEnhancedSQL on, a 404 Not Found is answered through
								// gJ() with @isnonquery true and @affectedrows 0 instead of being
								// rethrown.
								check = !StringUtil.RS(error).Contains("404 Not Found") || !supportEnhancedSql;
								if (!check) {
									executionContext.gJ().gM("*");
									executionContext.gJ().og("@isnonquery", "true");
									executionContext.gJ().og("@affectedrows", "0");
									executionContext.gu();
								} else {
									throw error;
								}
							}
						} catch (Exception updateError) {
							throw new MailChimpException("", ErrorFormatter.S(updateError));
						}
					} else {
						check = !operation.Equals("mailchimpDelete");
						if (!check) {
							// A DELETE needs the id from the WHERE clause.
							check = !StringUtil.oN(id);
							if (!check) {
								throw new MailChimpException("MailChimp", "The id must be specified to perform a DELETE");
							}
							
							try {
								// affectedRows starts at 1 and drops to 0 only on
								// NotFoundException; a MailChimpException carrying 404 is handled
								// as in the update case.
								String affectedRows = "1"; // Assume success
								try {
									executionContext.ni((IRequest)new DeleteRecordOperation(), (RequestParameters)base.request);
								} catch (NotFoundException) {
									// Rely on exception here to indicate failed delete
									// Don't want to propagate error, just want to report as 0
									affectedRows = "0";
								}
								executionContext.nM("@affectedrows", affectedRows);
								executionContext.gu();
							} catch (MailChimpException error) {
								check = !StringUtil.RS(error).Contains("404 Not Found") || !supportEnhancedSql;
								if (!check) {
									executionContext.gJ().gM("*");
									executionContext.gJ().og("@isnonquery", "true");
									executionContext.gJ().og("@affectedrows", "0");
									executionContext.gu();
								} else {
									throw error;
								}
							}
						} else {
							throw new MailChimpException("MailChimp", "Invalid operation [" + operation + "]");
						}
					}
				}
			}
		}

		private string GetSubRepeatXPaths() {
			string xpaths;
			// ListMemberTags_ views repeat over each member's tags array; other tables have no
			// sub-repeat path.
			bool check = !isMemberTagsTable;
			if (!check) {
				xpaths = "/json/members/tags";
			} else {
				xpaths = null;
			}
			return xpaths;
		}
		private void AppendColumnFields(StringAccumulator fields, StringAccumulator columnNames, StringAccumulator columnXPaths, StringAccumulator aggregates, StringAccumulator aggregateXPaths, string xpath, string columnName,
			bool multiItem) {
			// Adds each column that matches columnName, ignoring case, or every column for *,
			// provided it has an other:jsonpath. In the field, slashes become dots, and multi-item
			// responses get the xpath prefix: xpath lists with path stats/member_count gives
			// lists.stats.member_count. Aggregate columns go to aggregates and aggregateXPaths,
			// all others to columnNames and columnXPaths, each list comma-joined.
			for (int index=0; index < columns.l(); index++) {
				EvdeFen.Sql.ColumnInfo column = columns.w(index);
				bool check = !columnName.Equals("*") && !columnName.ToLower().Equals(column.GetColumnName().ToLower()) || StringUtil.oN(column.GetExtraInfo("other:jsonpath"));
				if (!check) {
					check = fields.O() <= 0;
					if (!check) {
						fields.JT(",");
					}
					fields.JT(multiItem ? xpath + "." : "").JT(column.GetExtraInfo("other:jsonpath").Replace('/', '.'));
					check = !StringUtil.YY(column.GetExtraInfo("other:aggregate"), false);
					if (!check) {
						check = aggregates.O() <= 0;
						if (!check) {
							aggregates.JT(",");
						}
						check = aggregateXPaths.O() <= 0;
						if (!check) {
							aggregateXPaths.JT(",");
						}
						aggregates.JT(column.GetColumnName());
						aggregateXPaths.JT(column.GetExtraInfo("other:jsonpath"));
					} else {
						check = columnNames.O() <= 0;
						if (!check) {
							columnNames.JT(",");
						}
						check = columnXPaths.O() <= 0;
						if (!check) {
							columnXPaths.JT(",");
						}
						columnNames.JT(column.GetColumnName());
						columnXPaths.JT(column.GetExtraInfo("other:jsonpath"));
					}
				}
			}
		}
		private string BuildResource(string resourceTemplate, string tableName, FilterDictionary<string, FilterCondition> filters,
			bool isQueryOperation) {
			// Works out the REST path in one of three ways. ListMemberTags_ and transactional
			// tables read it from their view. listmembers_ and listmergefields_ tables take the
			// matching table's ListId. Every other table fills the brace placeholders in the
			// template.
			string resource = resourceTemplate == null ? "" : resourceTemplate;
			string lowerName = tableName.ToLower();
			
			bool check = !isMemberTagsTable && !useTransactionalApi;
			if (!check) {
				TableInfo[] views = null;
				try {
					views = activeConnection.GetViews(null, null, tableName);
				} catch (Exception error) {
					throw new MailChimpException("", ErrorFormatter.S(error));
				}
				// A name that GetViews does not return throws Table not found; a transactional
				// view also supplies the xpath, replacing the one set earlier.
				check = views.Length >= 1;
				if (!check) {
					throw new MailChimpException("", StringUtil.xN("Table [{0}] not found.", new string[] { tableName }));
				}
				check = !useTransactionalApi;
				if (!check) {
					resource = views[0].GetExtraInfo("resource");
					base.request.og("xpath", views[0].GetExtraInfo("xpath"));
				} else {
					// Member tag views read from lists/, then the view's ListId, then /members.
					resource = StringUtil.xN("lists/{0}", new string[] { views[0].GetExtraInfo("ListId") });
					resource += "/members";
				}
			} else {
				// The first table that StringHelper.b pairs with tableName gives the ListId;
				// listmembers_ then appends /members and listmergefields_ appends /merge-fields.
				// With no match, the template is returned unchanged.
				check = !lowerName.StartsWith("listmembers_") && !lowerName.StartsWith("listmergefields_");
				if (!check) {
					EvdeFen.Sql.TableInfo[] tables = null;
					try {
						tables = activeConnection.GetTables(null, null, null);
					} catch (Exception error) {
						throw new MailChimpException("", ErrorFormatter.S(error));
					}
					foreach (EvdeFen.Sql.TableInfo table in tables) {
						String name = table.GetTableName();
						check = !StringHelper.b(name, tableName);
						if (!check) {
							resource = StringUtil.xN("lists/{0}", new string[] { table.GetExtraInfo("ListId") });
							check = !lowerName.StartsWith("listmembers_");
							if (!check) {
								resource += "/members";
							} else {
								check = !lowerName.StartsWith("listmergefields_");
								if (!check) {
									resource += "/merge-fields";
								}
							}
							break;
						}
					}
				} else {
					// Each placeholder is matched against the columns' other:jsonpath, ignoring
					// case. Example: lists/{list_id}/members, with a column ListId whose path is
					// list_id and a filter listid = 'abc', becomes lists/abc/members, and ListId
					// maps to abc in resolvedValues.
					while (resource.IndexOf("{") > 0) {
						int start = resource.IndexOf("{");
						string placeholder = StringHelper.j(resource, start + 1, resource.IndexOf("}", start));
						string columnName = "";
						string jsonPath = "";
						for (int index=0; index < columns.l(); index++) {
							EvdeFen.Sql.ColumnInfo column = columns.w(index);
							jsonPath = column.GetExtraInfo("other:jsonpath");
							check = !jsonPath.ToLower().Equals(placeholder.ToLower());
							if (!check) {
								columnName = column.GetColumnName();
								break;
							}
						}
						check = !columnName.Equals("");
						if (!check) {
							throw new MailChimpException("MailChimp Error", "Failed to build resource from inputs");
						}
						// Queries must give a required placeholder column in the WHERE clause;
						// other operations fall through to the lookups below.
						check = !isQueryOperation || filters.ContainsKey((object)columnName.ToLower()) || !StringUtil.YY(columns.P(columnName).GetExtraInfo("required"), false);
						if (!check) {
							throw new MailChimpException("MailChimp Error", "Column "
								 + columnName + " is required when querying "
								+ tableName + " table.");
						}
						string value;
						// Value order: filters, then CriteriaHelper.z on the criteria, then
						// CriteriaHelper.dl on the select columns, then the context's gK, and last
						// the first id that RecordIdResolver fetches. Values from the criteria,
						// the select list and the fetch are passed to context.nX.
						check = !filters.ContainsKey((object)columnName.ToLower());
						if (!check) {
							value = filters.w(columnName.ToLower()).A();
						} else {
							check = CriteriaHelper.z(parser.GetStatement().GetCriteria(), columnName) == null;
							if (!check) {
								value = CriteriaHelper.z(parser.GetStatement().GetCriteria(), columnName);
								this.context.nX(columnName, value);
							} else {
								check = CriteriaHelper.dl(parser.GetStatement().GetColumns(), columnName) == null;
								if (!check) {
									value = CriteriaHelper.dl(parser.GetStatement().GetColumns(), columnName);
									this.context.nX(columnName, value);
								} else {
									check = this.context.gK(columnName) == null;
									if (!check) {
										value = (string)this.context.gK(columnName);
									} else {
										RecordIdResolver resolver = new RecordIdResolver();
										value = resolver.FetchFirstId(this.context, base.request, columnName, jsonPath, tableName, activeConnection.GetConnectionProperty("logfile"), filters);
										check = !StringUtil.oN(value);
										if (!check) {
											// With no id found, resource building stops and
											// returns null.
											return null;
										}
										base.request.og(columnName, value);
										this.context.nX(columnName, value);
									}
								}
							}
						}
						resource = resource.Replace("{" + placeholder + "}", value);
						resolvedValues.e(columnName, value);
					}
				}
			}
			return resource;
		}
		private string GetRepeatXPath(string tableName) {
			// listmembers_ tables and ListMemberTags_ views repeat on members, listmergefields_
			// tables on merge_fields, and any other table keeps the xpath already in the request.
			string lowerName = tableName.ToLower();
			string xpath;
			bool check = !lowerName.StartsWith("listmembers_") && !isMemberTagsTable;
			if (!check) {
				xpath = "members";
			} else {
				check = !lowerName.StartsWith("listmergefields_");
				if (!check) {
					xpath = "merge_fields";
				} else {
					xpath = base.request.gg("xpath");
				}
			}
			return xpath;
		}

		private void ReportAffectedRows() {
			// pendingRow, set by HandleRow for non-query operations, decides the result. With a
			// row, @affectedrows 1 goes out, and the row is then given to tw with gJ() before a
			// second gu. Without one, ListMemberTags counts 1 and other tables 0.
			bool check = !(pendingRow == null);
			if (!check) {
				check = !isListMemberTags;
				if (!check) {
					this.context.nM("@affectedrows", String.Concat(1));
					this.context.gu();
				} else {
					this.context.nM("@affectedrows", String.Concat(0));
					this.context.gu();
				}
			} else {
				this.context.nM("@affectedrows", String.Concat(1));
				this.context.gu();
				StringUtil.tw(pendingRow, this.context.gJ(), false);
				this.context.gu();
			}
		}

		public string GetEmptyValue() {
			string value = "";
			return value;
		}

		/// <summary>
		/// The method is called by the driver for each row returned by the request.
		/// </summary>
		public void HandleRow(RequestParameters row) {
			// Only query rows are counted and passed on; for other operations the row is just kept
			// in pendingRow.
			bool check = !this.isQuery;
			if (!check) {
				RowEnumerator keys = resolvedValues.h();
				while (keys.Jp()) {
					string key = (string)keys.Js();
					row.og(key, String.Concat(resolvedValues.S(key)));
				}
				// A member of ListMemberTags_ gives a row per tag: its page counts members.
				if (!isMemberTagsTable || !StringUtil.Yb(row.gg("ListMemberId"), lastMemberId)) {
					rowCount ++;
				}
				lastMemberId = row.gg("ListMemberId");
				// A single record (by id) or a transactional search has no next page.
				check = !(rowCount % pageSize == 0) || useTransactionalApi || !StringUtil.oN(base.request.gg("id"));
				if (!check) {
					// Example: startOffset 2000 and pageSize 1000 set rows@next to 3000 on the
					// 1000th counted row.
					this.context.nM("rows@next", String.Concat(startOffset + rowCount));
				}
				
				// Values of types 5 and 6 that are empty or start with -001-11-30 are set to null.
				for (int index=0; index < columns.l(); index++) {
					EvdeFen.Sql.ColumnInfo column = columns.w(index);
					string columnName = column.GetColumnName();
					string value = row.gg(columnName);
					check = column.GetDataType() != 5 && column.GetDataType() != 6 || value
						 == null;
					if (!check) {
						check = !value.Equals("") && !value.StartsWith("-001-11-30");
						if (!check) {
							row.og(columnName, null);
						}
					}
				}
				
				// For ListMemberTags_ views, gu runs only for rows whose name oN does not flag;
				// rows from other tables are all passed on.
				check = !this.isMemberTagsTable;
				if (!check) {
					check = StringUtil.oN(row.gg("name"));
					if (!check) {
						this.context.gu();
					} else if (row.gg("rows@next") != null) {
						// A member without tags that ends a page still passes the next page's offset on, in a row of its own.
						string next = row.gg("rows@next");
						row.gM("*");
						this.context.nM("rows@next", next);
						this.context.gu();
					}
				} else {
					this.context.gu();
				}
			} else {
				pendingRow = row;
			}
		}
	}
}
