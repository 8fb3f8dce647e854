/*
 * Turns parsed SQL statements into REST or SOAP requests and turns the returned items back into
 * rows. RequestUrlBuilder gets column metadata through i. R then walks a statement's columns and
 * AND-ed criteria into an ordered map of query parameters and a list of path parameters, and picks
 * the endpoint path for the table; b, j, t and h read that state back out. ProviderQuerySlicer
 * splits a SELECT that names several key values into one query per value, and records the split in
 * a "_querysliced" connection property; SelectOperation reads a property of the same name. The
 * operation classes fill request settings such as url, requesttype, limit and postdata and create
 * an ApiRequestRunner, and CreatePayoutsOperation sends its own POST and replaces the row with the
 * batch result.
 */
namespace bp220M {
    using System;
    using System.Data;
    using EvdeFen.Sql;
    
    #region Json Utility Class
    
        // PayPal JSON References
        // Webhook design document: https://developer.paypal.com/docs/api/notifications/v1/#webhooks
        // Webhook Notification Feature document: https://developer.paypal.com/docs/api-basics/notifications/webhooks/notification-messages/
        // Vault/Payments Feature document: http://developer.paypal.com/docs/integration/direct/capture-payment/
        // Invoicing Feature document: https://developer.paypal.com/docs/api/invoicing/
        // Disputes Feature document: https://developer.paypal.com/docs/api/customer-disputes/v1/
        // Reporting Feature document: https://developer.paypal.com/docs/api/transaction-search/v1/
        // Catalog Feature document: https://developer.paypal.com/docs/api/catalog-products/v1/#error-DUPLICATE_PRODUCT-product-in-use
        // Subscription document: https://developer.paypal.com/docs/subscriptions/
        // Orders documentation: https://developer.paypal.com/docs/api/orders/v2/#orders
        // Payments documentation: https://developer.paypal.com/docs/api/payments/v1/#payment
        // Payouts documentation: https://developer.paypal.com/api/payments.payouts-batch/v1/
		internal class RequestUrlBuilder {
			/// <summary>
			/// Call this before R. AddColumns, AddCriteria and AddSelectParameters all look columns
			/// up in this store, and when a limit is set AddSelectParameters reads the schema name
			/// of its first column.
			/// </summary>
			public void i(TableColumns columnStore) {
				columns = columnStore;
			}

			/// <summary>
			/// Gives the path that R built through BuildUrlPath, or the empty string if R has not
			/// run yet.
			/// </summary>
			public string b() {
				string path = urlPath;
				return path;
			}

			/// <summary>
			/// Joins every query parameter in map order as name=value, escaping only the value with
			/// Uri.EscapeDataString. The '&amp;' is left off while builder.w() returns 0. For
			/// example, parameters page_size "10" and q "a b" give "page_size=10&amp;q=a%20b".
			/// </summary>
			public string j() {
				TextBuilder builder = new TextBuilder();
				mHF keys = queryParameters.c();

				while (keys.Do()) {
					RequestUrlBuilder.UrlQueryParameter parameter = (RequestUrlBuilder.UrlQueryParameter)queryParameters.S(keys.DI());
					string pair = parameter.G + "=" + Uri.EscapeDataString(parameter.T);
					builder.DH((builder.w() == 0 ? pair : "&" + pair));
				}

				string result;
				result = builder.ToString();
				return result;
			}

			/// <summary>
			/// After R, this holds only the path parameters that BuildUrlPath kept, meaning those
			/// named as a placeholder in one of the table's paths.
			/// </summary>
			public vbm<PathParameter> h() {
				vbm<PathParameter> parameters = urlParameters;
				return parameters;
			}

			/// <summary>
			/// Copies the query parameters and then appends one parameter per extra pair, taking
			/// index 0 as the name and index 1 as the value, with no column attached. Callers pass
			/// pairs such as {"TransactionClass", value}; an empty list returns just the query
			/// parameters.
			/// </summary>
			public vbm<RequestUrlBuilder.UrlQueryParameter> t(vbm<string[]> extraParameters) {
				vbm<RequestUrlBuilder.UrlQueryParameter> collected = new vbm<RequestUrlBuilder.UrlQueryParameter>();
				mHF keys = queryParameters.c();

				while (keys.Do()) {
					collected.Add((RequestUrlBuilder.UrlQueryParameter)queryParameters.S(keys.DI()));
				}

				for (int index = 0; (index < extraParameters.mP()); index++) {
					collected.Add(new RequestUrlBuilder.UrlQueryParameter(extraParameters.sH(index)[0], ((EvdeFen.Sql.ColumnInfo)null), extraParameters.sH(index)[1]));
				}

				vbm<RequestUrlBuilder.UrlQueryParameter> result;
				result = collected;
				return result;
			}

			/// <summary>
			/// Adds a default StartDate only when the criteria did not already supply one, so R
			/// must run first for a user-given StartDate to win.
			/// </summary>
			public void K() {
				if (queryParameters.ContainsKey("StartDate").Equals(false)) {
					dateValue = ServiceDateTime.j("");
					queryParameters.b("StartDate", new RequestUrlBuilder.UrlQueryParameter("StartDate", ((EvdeFen.Sql.ColumnInfo)null), dateValue.Tn(RequestOperationBase.b)));
				}
			}

			/// <summary>
			/// Fills start_time and end_time only where the criteria left them unset. end_time is
			/// formatted before startTime.ns(-1) is applied, so the two bounds are that one step
			/// apart.
			/// </summary>
			public void O() {
				ServiceDateTime startTime = ServiceDateTime.w().V();
				string endTime = startTime.Tn(RequestOperationBase.b);
				startTime.ns(-1);
				if (queryParameters.ContainsKey("start_time").Equals(false)) {
					queryParameters.b("start_time", new RequestUrlBuilder.UrlQueryParameter("start_time", ((EvdeFen.Sql.ColumnInfo)null), startTime.Tn(RequestOperationBase.b)));
				}

				if (queryParameters.ContainsKey("end_time").Equals(false)) {
					queryParameters.b("end_time", new RequestUrlBuilder.UrlQueryParameter("end_time", ((EvdeFen.Sql.ColumnInfo)null), endTime));
				}
			}

			/// <summary>
			/// Returns the store given to i, or null if i was never called.
			/// </summary>
			public TableColumns U() {
				TableColumns result = columns;
				return result;
			}

			// For the SOAP schema the relative path is kept as it is; otherwise it is placed under the JSON directory
			public string mZ(string relativePath, string schemaName) {
				string result;
				if (Ad.su(schemaName, "soap").Equals(true)) {
					result = relativePath;
				} else {
					// hasKey is set by AddCriteria when a key column is filtered. In that case the
					// result is "/json/" on its own and relativePath is dropped.
					result = (hasKey.Equals(true) ? "/json/" : "/json/" + relativePath);
				}

				return result;
			}

			// Collects the columns and criteria of the statement into the request parameters and builds the URL path for its table
			public void R(EvdeFen.Sql.SqlStatement statement) {
				// Each statement kind feeds a different part of the request. A select gives its
				// limit and criteria, an insert gives its column values, an update gives both
				// column values and criteria, and a delete gives criteria only. Any other kind
				// throws the "500" error.
				if ((statement is EvdeFen.Sql.SqlQueryStatement)) {
					this.AddSelectParameters(((EvdeFen.Sql.SqlSelectStatement)statement));
				} else if ((statement is EvdeFen.Sql.SqlInsertStatement)) {
					this.AddColumns(statement.GetColumns());
				} else if ((statement is EvdeFen.Sql.SqlUpdateStatement)) {
					this.AddColumns(statement.GetColumns());
					AddCriteria(statement.GetCriteria(), new TextBuilder());
                } else if ((statement is EvdeFen.Sql.SqlDeleteStatement)) {
					AddCriteria(statement.GetCriteria(), new TextBuilder());
                } else {
					throw ErrorMessageCatalog.K("500", "The SQL statement '{0}' is not supported.");
				}

				// This must come after the criteria pass, because BuildUrlPath filters and then
				// replaces the urlParameters that AddCriteria filled.
				urlPath = BuildUrlPath(statement.GetTableName());
				tableName = statement.GetTableName();
			}

			/// <summary>
			/// Turns each assigned column value into a query parameter, keyed by the name h gives
			/// for its column. The enumerator is disposed in the finally block even when a lookup
			/// or a date parse throws.
			/// </summary>
			private void AddColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columnList) {
				EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columnList.GetEnumerator();

				try {
					while (enumerator.MoveNext()) {
						EvdeFen.Sql.SqlColumn column = enumerator.Current;
						ComparisonOperand value = new ComparisonOperand();
						StatementReader.t((EvdeFen.Sql.SqlValueExpression)column.GetValueExpr(), value);
						if (Ad.dw(value.a).Equals(false)) {
							RequestUrlBuilder.UrlQueryParameter parameter = new RequestUrlBuilder.UrlQueryParameter();
							parameter.L = columns.N(column.GetColumnName());
							parameter.G = h(parameter.L);
							// Values for data types 5 and 6 are parsed again with
							// ServiceDateTime.v and rewritten in the RequestOperationBase.b format
							// before being sent. The shared dateValue field is overwritten each
							// time.
							if ((parameter.L.GetDataType() == 5 || parameter.L.GetDataType() == 6)) {
								dateValue = ServiceDateTime.v(value.a, false, true);
								value.a = dateValue.Tn(RequestOperationBase.b);
							}

							parameter.T = value.a;
							queryParameters.b(parameter.G, parameter);
						}
					}
				} finally {
					if ((enumerator != null)) {
						((System.IDisposable)enumerator).Dispose();
					}
				}
			}
            
			/// <summary>
			/// The returned string is always empty; the work done here is what gets added to
			/// queryParameters.
			/// </summary>
			private string AddSelectParameters(EvdeFen.Sql.SqlSelectStatement statement) {
				string table = statement.GetTableName();
                // Invoices and disputes take the limit as page_size, all other REST tables as count, where the service's rows are the statement's rows
                if (RequestOperationBase.Limit(statement) > 0) {
					if ((Ad.su(table, "invoices") || Ad.su(table, "disputes"))) {
						queryParameters.b("page_size", new RequestUrlBuilder.UrlQueryParameter("page_size", ((EvdeFen.Sql.ColumnInfo)null), (statement.GetLimit() + "")));
					} else if (!Ad.su(columns.qB()[0].GetSchemaName(), "SOAP")) {
						queryParameters.b("count", new RequestUrlBuilder.UrlQueryParameter("count", ((EvdeFen.Sql.ColumnInfo)null), (statement.GetLimit() + "")));
					}
				}

				if ((statement.GetCriteria() != null)) {
					AddCriteria(statement.GetCriteria(), new TextBuilder());
				}

				string result;
				result = "";
				return result;
			}

			/// <summary>
			/// Walks the criteria tree, descending only through AND conditions. An OR, or any other
			/// logical operator, adds nothing from either side, so those conditions reach no
			/// request parameter.
			/// </summary>
			private void AddCriteria(EvdeFen.Sql.SqlExpression expression, TextBuilder builder) {
				if ((expression is EvdeFen.Sql.SqlCondition)) {
					EvdeFen.Sql.SqlCondition condition = ((EvdeFen.Sql.SqlCondition)expression);
					EvdeFen.Sql.SqlLogicalOperator logicalOperator = condition.GetLogicOp();
					if ((logicalOperator == EvdeFen.Sql.SqlLogicalOperator.And)) {
						AddCriteria(condition.GetLeft(), builder);
						AddCriteria(condition.GetRight(), builder);
                    }
                } else if ((expression is EvdeFen.Sql.SqlCriteria)) {
					EvdeFen.Sql.SqlCriteria criteria = ((EvdeFen.Sql.SqlCriteria)expression);
					EvdeFen.Sql.ComparisonType comparison = criteria.GetOperator();
					// Operators outside the five in IsSupportedOperator, such as LIKE or IN, are
					// skipped here.
					if (IsSupportedOperator(comparison).Equals(true)) {
						ComparisonOperand left = new ComparisonOperand();
						ComparisonOperand right = new ComparisonOperand();
						StatementReader.U(criteria, left, right, columns, comparison, "other:internalname");
						// A range goes out only as a date's start or end field (with the column on the left, as its operator reads); other conditions are applied to the rows
						if ((left.uT() != StatementReader.fL.Unknown && right.uT() != StatementReader.fL.Unknown && (comparison == EvdeFen.Sql.ComparisonType.EQUAL || (criteria.GetLeft() is EvdeFen.Sql.SqlColumn && left.d.GetExtraInfo("other:endfield") != null && (left.d.GetDataType() == 5 || left.d.GetDataType() == 6))))) {
							if (Ad.dw(right.a).Equals(false)) {
								if ((left.d != null)) {
									RequestUrlBuilder.UrlQueryParameter parameter = new RequestUrlBuilder.UrlQueryParameter();
									parameter.G = left.uG();
                                    parameter.L = left.ul();
                                    parameter.T = right.uG();
                                    // A filter on a key column makes mZ return "/json/" without
                                    // the relative path.
                                    if (parameter.L.GetIsKey().Equals(true)) {
                                        hasKey = true;
                                    }

                                    // A column marked with the RequestOperationBase.C extra info
                                    // goes into the URL path. It is named by other:filtername when
                                    // present, otherwise by its column name, and for SOAP it is
                                    // also added as a query parameter.
                                    if ((Ad.sm(left.d.GetExtraInfo(RequestOperationBase.C), false).Equals(true))) {
										if ((left.d.GetExtraInfo("other:filtername") != null)) {
											urlParameters.Add(new PathParameter(left.d.GetExtraInfo("other:filtername"), parameter.T));
										} else {
											urlParameters.Add(new PathParameter(parameter.L.GetColumnName(), parameter.T));
										}

										// For SOAP the query parameter takes the filter name, if
										// there is one, instead of the name from uG.
										if ((parameter.L.GetSchemaName().Equals("SOAP").Equals(true))) {
											if ((left.d.GetExtraInfo("other:filtername") != null)) {
												parameter.G = left.d.GetExtraInfo("other:filtername");
											}

											queryParameters.b(parameter.G, parameter);
										}
									} else if ((parameter.L.GetSchemaName().Equals("SOAP").Equals(true) || Ad.sm(left.d.GetExtraInfo("filterParameter"), false).Equals(true))) {
                                        // Date filters are mapped to the start and end parameters of the table
                                        int dataType = left.d.GetDataType();
										// Only columns of data types 5 and 6 are remapped; any
										// other SOAP or filterParameter column goes out under its
										// own name at the last else.
										if ((dataType == 6 || dataType == 5)) {
											string startField = parameter.L.GetExtraInfo("other:startfield");
											string endField = parameter.L.GetExtraInfo("other:endfield");
											dateValue = ServiceDateTime.v(parameter.T, false, true);
											if ((startField != null && endField != null)) {
												// A lower bound is sent as the table's start field.
												// For strictly greater, the value is first moved by
												// +1, through U for type 5 or nj for type 6. L is
												// set to null to mark that the start/end mapping
												// took place.
												if ((comparison == EvdeFen.Sql.ComparisonType.BIGGER || comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL)) {
													if ((comparison == EvdeFen.Sql.ComparisonType.BIGGER)) {
														if ((dataType == 5)) {
															dateValue.U(1);
														} else if ((dataType == 6)) {
															dateValue.nj(1);
														}
													}

													parameter.L = null;
													parameter.G = startField;
												} else if ((comparison == EvdeFen.Sql.ComparisonType.SMALLER || comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL)) {
													if ((comparison == EvdeFen.Sql.ComparisonType.SMALLER)) {
														if ((dataType == 5)) {
															dateValue.U(-1);
														} else if ((dataType == 6)) {
															dateValue.nj(-1);
														}
													}

													parameter.L = null;
													parameter.G = endField;
												} else if ((comparison == EvdeFen.Sql.ComparisonType.EQUAL)) {
													string startValue = dateValue.Tn(RequestOperationBase.b);
													queryParameters.b(startField, new RequestUrlBuilder.UrlQueryParameter(startField, ((EvdeFen.Sql.ColumnInfo)null), startValue));
													parameter.G = endField;
													parameter.L = null;
												}
											}

											// Every branch above that maps to a start or end field
											// sets L to null. So the RequestOperationBase.D format
											// is used only for a disputes date that kept its own
											// name, for example when the table has no start and
											// end fields.
											if ((parameter.L != null && Ad.su(parameter.L.GetTableName(), "disputes"))) {
												parameter.T = dateValue.Tn(RequestOperationBase.D);
											} else {
												parameter.T = dateValue.Tn(RequestOperationBase.b);
											}

											// The map key is the final name, so a start or end
											// field replaces any default that K or O would
											// otherwise add.
											queryParameters.b(parameter.G, parameter);
										} else {
											queryParameters.b(parameter.G, parameter);
										}
									}
								}
							}
						}
					}
				}
			}

            // Appends all querable Url parameters to the base endpoint where they will all be appended populated
            private string BuildUrlPath(string table) {
				string[] paths = GetUrlPaths(table);
				vbm<PathParameter> parameters = new vbm<PathParameter>();
				// The paths are joined into one string, and a parameter is kept if "{name}"
				// appears anywhere in it, ignoring case. For Invoices, a parameter named "Id"
				// matches "{id}" in "v2/invoicing/invoices/{id}".
				foreach (PathParameter parameter in urlParameters) if (string.Join("", paths).IndexOf("{" + parameter.j + "}", StringComparison.OrdinalIgnoreCase) >= 0) parameters.Add(parameter);
				urlParameters = parameters; // the values put on the rows: a column no path takes stays as the service gives it
				// The filtered parameters and the candidate paths go to StatementReader.Y, whose
				// result becomes urlPath.
				string url = StatementReader.Y(parameters, paths);
				return url;
            }

            // Only comparison operators are turned into request parameters
			private bool IsSupportedOperator(EvdeFen.Sql.ComparisonType comparison) {
				bool result;
				if (comparison == EvdeFen.Sql.ComparisonType.EQUAL
                    || comparison == EvdeFen.Sql.ComparisonType.BIGGER
                    || comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL
                    || comparison == EvdeFen.Sql.ComparisonType.SMALLER
                    || comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL) {
					result = true;
				} else {
					result = false;
				}

				return result;
			}

            // PayPal Json does not necessarily print all unknown collection of fields in a 1-1 format, some fields need to have their Http Request name changed based on their object classification
			public string h(EvdeFen.Sql.ColumnInfo column) {
				// Chooses the request name in a fixed order: other:postname first, then
				// other:xpath, then the column name. A column "Email" with postname
				// "email_address" is sent as "email_address".
				string name = column.GetColumnName();
				string postName = column.GetExtraInfo("other:postname");
				string xpath = column.GetExtraInfo("other:xpath");
				string result;
				if (Ad.dw(postName).Equals(false)) {
					name = postName;
				} else if (Ad.dw(xpath).Equals(false)) {
					name = xpath;
				}

				result = name;
				return result;
			}

            // Depending on the incoming Object class return paths by the classname
			private string[] GetUrlPaths(string table) {
				// Each table gets its candidate endpoint paths, with placeholders in braces that
				// BuildUrlPath matches against path parameter names. Tables not listed here fall
				// through to the generic v1 paths at the end.
				if (Ad.su(table, "webhooks").Equals(true)) {
					string[] paths = new string[3];
					paths[0] = "v1/notifications/webhooks/{transactionId}";
					paths[1] = "v1/notifications/webhooks/{Id}";
					paths[2] = "v1/notifications/webhooks";
					return paths;
				} else if (Ad.su(table, "authorizationdetails").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v2/payments/authorizations/{id}";
					return paths;
				} else if (Ad.su(table, "capturedetails").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v2/payments/captures/{id}";
					return paths;
				} else if (Ad.su(table, "CreditCardDetails").Equals(true)) {
					string[] paths = new string[3];
					paths[0] = "v1/vault/credit-cards/{transactionId}";
					paths[1] = "v1/vault/credit-cards/{Id}";
					paths[2] = "v1/vault/credit-cards";
					return paths;
				} else if ((Ad.su(table, "disputes") || Ad.su(table, "disputetransactions")
                            || Ad.su(table, "disputedetails")).Equals(true)) {
					string[] paths = new string[2];
					paths[0] = "v1/customer/disputes";
					paths[1] = "v1/customer/disputes/{disputeid}";
					return paths;
				} else if (Ad.su(table, "Invoices").Equals(true)) {
					string[] paths = new string[2];
					paths[0] = "v2/invoicing/invoices/{id}";
					paths[1] = "v2/invoicing/invoices";
					return paths;
				} else if (Ad.su(table, "Notifications").Equals(true)) {
					string[] paths = new string[3];
					paths[0] = "v1/notifications/webhooks/{webhookid}/event-types/{transactionId}";
					paths[1] = "v1/notifications/webhooks/{webhookid}/event-types/{Id}";
					paths[2] = "v1/notifications/webhooks/{webhookid}/event-types";
					return paths;
				} else if (Ad.su(table, "OrderDetails").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v2/checkout/orders/{id}";
					return paths;
				} else if (Ad.su(table, "Payments").Equals(true)) {
					string[] paths = new string[2];
					paths[0] = "v1/payments/payment";
					paths[1] = "v1/payments/payment/{id}";
					return paths;
				} else if (Ad.su(table, "PaymentTransactions").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v1/payments/payment/{paymentid}";
					return paths;
				} else if (Ad.su(table, "RefundDetails").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v2/payments/refunds/{id}";
					return paths;
				} else if (Ad.su(table, "SaleDetails").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v1/payments/sale/{id}";
					return paths;
				} else if ((Ad.su(table, "TransactionDetails")
                            || Ad.su(table, "TransactionItems")).Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v1/{transactionid}";
					return paths;
				} else if ((Ad.su(table, "PayoutDetails")
                            || Ad.su(table, "PayoutItems")).Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v1/payments/payouts/{payoutbatchid}";
					return paths;
				} else if (Ad.su(table, "OrderItems").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v2/checkout/orders/{OrderId}";
					return paths;
				} else if (Ad.su(table, "Subscriptions").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v1/billing/subscriptions/{Id}";
					return paths;
				} else if (Ad.su(table, "Plans").Equals(true)) {
					string[] paths = new string[2];
					paths[0] = "v1/billing/plans";
					paths[1] = "v1/billing/plans/{id}";
					return paths;
				} else if (Ad.su(table, "SubscriptionTransactions").Equals(true)) {
					string[] paths = new string[1];
					paths[0] = "v1/billing/subscriptions/{SubscriptionId}/transactions";
					return paths;
				} else {
					// This fallback lets a transactionId or Id filter become a path segment for
					// any unlisted table.
					string[] paths = new string[3];
					paths[0] = "v1/{transactionId}";
					paths[1] = "v1/{Id}";
					paths[2] = "v1/";
					return paths;
				}
			}

            //
            // Member Variable Declarations
            //
			private TableColumns columns = null;
			/// <summary>
			/// Path parameters taken from criteria, replaced by the filtered list when R builds the
			/// path.
			/// </summary>
			private vbm<PathParameter> urlParameters = new vbm<PathParameter>();
			/// <summary>
			/// Query parameters keyed by request name, kept in insertion order, which is the order
			/// j writes them.
			/// </summary>
			private OrderedMap queryParameters = new OrderedMap();
			/// <summary>
			/// A scratch date that AddColumns, AddCriteria and K each overwrite; its value only
			/// matters within the method that sets it.
			/// </summary>
			private ServiceDateTime dateValue = new ServiceDateTime();
			/// <summary>
			/// Set by R; b returns it.
			/// </summary>
			private string urlPath = "";
			/// <summary>
			/// Stays true for the life of the builder once any key column appears in the criteria.
			/// </summary>
			private bool hasKey = false;
			private string tableName = "";
			/// <summary>
			/// One query parameter: G is the request name, L is the column it came from (null for
			/// generated defaults and start/end fields), and T is the text value.
			/// </summary>
			public sealed class UrlQueryParameter {
				public string G = "";
				public EvdeFen.Sql.ColumnInfo L = null;
				public string T = "";

				public UrlQueryParameter() {
				}

				public UrlQueryParameter(string a, EvdeFen.Sql.ColumnInfo e, string k) {
					G = a;
					L = e;
					T = k;
				}
			}
        }
    #endregion
    
    
    #region QueryCoalesce Class
    
    /// <summary>
    /// Splits one SELECT into several single-value queries for tables that are looked up by an id,
    /// and returns null when no split applies.
    /// </summary>
    internal class ProviderQuerySlicer : IQuerySlicer {
		public EvdeFen.Sql.SQLQuery[] Ey(PayPalConnection connection, EvdeFen.Sql.SQLQuery query) {
			EvdeFen.Sql.SQLQuery[] result;
			// Only a SELECT is handled. The connection is kept for BuildSlicedQueries, and
			// "_querysliced" is first reset to "false" so a flag left by an earlier query does not
			// carry over.
			if ((query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.SELECT)) {
			    dataConnection = connection;
			    try {
				    // Any exception from setting the property is swallowed, so slicing goes on
				    // even when the property cannot be stored.
				    dataConnection.SetConnectionProperty("_querysliced", "false");
			    } catch (System.Exception) {
			    }

			    result = BuildSlicedQueries(query);
			} else {
				result = null;
			}

			return result;
		}
        
		private EvdeFen.Sql.SQLQuery[] BuildSlicedQueries(EvdeFen.Sql.SQLQuery query) {
			EvdeFen.Sql.SQLQuery[] queries = null;
			EvdeFen.Sql.SqlParser parser = query.GetQuery();
			// The table name is lowercased before the lookup, and the same lowercased name goes
			// into the generated SQL.
			string table = parser.GetStatement().GetTableName().ToLower();
			string sliceColumn = GetSliceColumn(table);
			if (Ad.dw(sliceColumn).Equals(false)) {
				EvdeFen.Sql.SqlQueryStatement select = parser.GetSelect();
				if ((select.GetCriteria() != null)) {
					vbm<string> values = new vbm<string>();
					// StatementReader.Q gathers the values that the criteria give for the slice
					// column. When there are none, no split happens and null is returned.
					StatementReader.Q(select.GetCriteria(), values, sliceColumn);
					if ((values.mP() > 0)) {
					    try {
						    dataConnection.SetConnectionProperty("_querysliced", "true");
					    } catch (System.Exception) {
					    }

					    // One query is built per value, in the order the values were gathered, and
					    // "_querysliced" is set to "true" only when at least one value exists.
					    queries = new EvdeFen.Sql.SQLQuery[values.mP()];
						for (int index = 0; (index < values.mP()); index++) {
							EvdeFen.Sql.SQLQuery[] target = queries;
							int position = index;
							string[] parts = new string[7];
							parts[0] = "SELECT * FROM ";
							parts[1] = table;
							parts[2] = " WHERE ";
							parts[3] = sliceColumn;
							parts[4] = " = \'";
							// A null value becomes an empty literal, and each single quote is
							// doubled so the value stays inside the quotes. Values "A1" and "B'2"
							// on transactiondetails give WHERE transactionid = 'A1' and WHERE
							// transactionid = 'B''2'.
							parts[5] = (values.sH(index) ?? "").Replace("\'", "\'\'");
							parts[6] = "\'";
							target[position] = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(string.Concat(parts)), 1);
						}
					}
				}
			}

			EvdeFen.Sql.SQLQuery[] result;
			result = queries;
			return result;
		}
        
		/// <summary>
		/// Maps a lowercased table name to the column whose values split the query. Tables without
		/// a mapping get null, and their queries are never sliced.
		/// </summary>
		private string GetSliceColumn(string table) {
			string column;
			if ((Ad.su(table, "transactiondetails"))) {
				column = "transactionid";
			} else if ((Ad.su(table, "transactionitems"))) {
				column = "transactionid";
			} else if ((Ad.su(table, "authorizationdetails"))) {
				column = "id";
			} else if ((Ad.su(table, "capturedetails"))) {
				column = "id";
			} else if ((Ad.su(table, "orderdetails"))) {
				column = "id";
			} else if ((Ad.su(table, "paymenttransactions"))) {
				column = "paymentid";
			} else if ((Ad.su(table, "refunddetails"))) {
				column = "id";
			} else if ((Ad.su(table, "saledetails"))) {
				column = "id";
			} else if ((Ad.su(table, "invoices"))) {
				column = "id";
			} else if ((Ad.su(table, "notifications"))) {
				column = "webhookid";
			} else if ((Ad.su(table, "disputetransactions")
                        || Ad.su(table, "disputedetails"))) {
				column = "disputeid";
			} else {
				column = null;
			}

			return column;
		}

        //
        // Member Variable Declarations
        //
        protected internal EvdeFen.Sql.IDataConnection dataConnection;
    }
    #endregion
    
    #region ImE Class
    
    /// <summary>
    /// Runs a SELECT. qT builds the URL or POST body and the response column map, then starts an
    /// ApiRequestRunner. qn is called with each returned item and writes it to the output. qT must
    /// run before qn, because qn uses the runner that qT creates.
    /// </summary>
    internal class SelectOperation : RequestOperationBase, IOperation, IItemReceiver {
        private ApiRequestRunner responseHandler;

		public void qT(OperationContext context) {
			p(context);
			string schemaName = this.Q.GetSchemaName();
			string url = this.j;
			string requestType = "GET";
			string tableName = y.GetStatement().GetTableName();
			// Reads the "_querysliced" connection property, the name ProviderQuerySlicer sets, and
			// copies it into the request settings. qn uses it together with isTransactionDetails.
			isQuerySliced = Ad.sm(this.Q.GetConnectionProperty("_querysliced"), false);
			a.mH("_querysliced", Ad.dM(isQuerySliced));
			isTransactionDetails = Ad.su(tableName, "transactiondetails");
			// A "_invoiceSubQuery" flag that is true is reset to "false" when the invoices table
			// is read.
			if ((msA.A(tableName, "invoices") && this.Q.TB("_invoiceSubQuery", false).Equals(true))) {
				this.Q.SetConnectionProperty("_invoiceSubQuery", "false");
			}
            
            if ((Ad.su(schemaName, "SOAP").Equals(true))) {
				// TransactionDetails and TransactionItems are left without the default StartDate
				// that K adds for other SOAP tables.
				if ((Ad.su(tableName, "TransactionDetails") || Ad.su(tableName, "TransactionItems")).Equals(false)) {
					V.K();
				}

				requestType = "POST";
				vbm<string[]> postParameters = new vbm<string[]>();
				if ((Ad.dw(a.HF("Transactionclass")).Equals(false))) {
					postParameters.Add((new string[] {
								"TransactionClass",
								a.HF("Transactionclass")}));
				}

				// A "rows@next" value is split at "|". Its first part goes to resultsSoFar, its
				// second becomes the EndDate post parameter, and its third goes to previousId. For
				// example "200|x|y" gives 200, x and y.
				if ((Ad.dw(a.HF("rows@next")).Equals(false))) {
					string[] nextParts = Ad.xJ(a.HF("rows@next"), "|");
					a.mH("resultsSoFar", nextParts[0]);
					a.mH("previousId", nextParts[2]);
					postParameters.Add((new string[] {
								"EndDate",
								nextParts[1]}));
				}

				a.mH("postdata", w(context, V.t(postParameters), tableName));
				a.mH("classic", "true");
            } else {
				if ((Ad.su(tableName, "SubscriptionTransactions").Equals(true))) {
					V.O();
				}

				string query;
				if ((Ad.dw(a.HF("rows@next")).Equals(false))) {
					string[] nextParts = Ad.xJ(a.HF("rows@next"), "|");
					a.mH("resultsSoFar", nextParts[0]);
					// On the REST path, a next value containing "://" is treated as a URL, and its
					// query string is reused without the leading '?'. Any other next value is sent
					// as start_id ahead of the builder's own parameters.
					query = (nextParts[1].Contains("://") ? new Uri(nextParts[1]).Query.TrimStart('?') : "start_id=" + nextParts[1] + "&" + V.j());
				} else {
					query = V.j();
				}

				// The final URL is the base, then the path R built, then '?' and the query, and
				// the '?' is added even when the query is empty.
				url = url + (V.b() + ("?" + query));
            }

            // Load each column's xpath, name, and any aggregation parameters into the Manager before calling pagination
            EvdeFen.Sql.ColumnInfo[] columns = V.U().qB();
			for (int index = 0; (index < columns.Length); index++) {
				EvdeFen.Sql.ColumnInfo column = columns[index];
				string xpath = column.GetExtraInfo("other:xpath");
				string name = column.GetColumnName();
				string responsePath = column.GetExtraInfo("other:responsepath");
				if ((Ad.dw(responsePath).Equals(false))) {
					// The key used to read the returned item is the responsepath if set, otherwise
					// the xpath, otherwise the column name, lowercased with '/' turned into '_'.
					// An xpath "payer/email" gives "payer_email".
					responseColumns.Add(new SelectOperation.ResponseColumn(name, responsePath.ToLower().Replace("/", "_")));
				} else if ((Ad.dw(xpath).Equals(false))) {
					responseColumns.Add(new SelectOperation.ResponseColumn(name, xpath.ToLower().Replace("/", "_")));
				} else {
					responseColumns.Add(new SelectOperation.ResponseColumn(name, name.ToLower()));
				}

				// Columns with aggregate settings are registered through StatementReader.h under
				// the aggregatexpaths# and aggregatenames# keys.
				if ((Ad.dw(column.GetExtraInfo("other:aggregate")).Equals(false))) {
					StatementReader.h(column, a, "other:aggregate", "aggregatexpaths#", "aggregatenames#");
				}

				if ((Ad.dw(column.GetExtraInfo("other:aggregateOrderId")).Equals(false))) {
					StatementReader.h(column, a, "other:aggregateOrderId", "aggregatexpaths#", "aggregatenames#");
				}
			}

			a.mH("tablename", tableName);
			// The repeat element path comes from mZ, so SOAP keeps the relative xpath as it is and
			// REST puts it under /json/.
			a.mH("repeatElementXpath", V.mZ(a.HF("relativexpath"), schemaName));
			a.mH("url", url);
			// A statement with no limit passes whatever Limit returns, as text.
			a.mH("limit", (Limit(y.GetSelect()) + ""));
			a.mH("requesttype", requestType);
			responseHandler = new ApiRequestRunner();
			cpy.Em(responseHandler, a, this);
		}
        
		/// <summary>
		/// While responseHandler.M() is false, copies each mapped key from the returned item into
		/// its column, skipping values rejected by the Ad.dw check, then sets every kept path
		/// parameter on the row.
		/// </summary>
		public void qn(ScriptItem row) {
			if ((responseHandler.M()).Equals(false)) {
				msd<SelectOperation.ResponseColumn> enumerator = responseColumns.Y();
			    try {
				    while (enumerator.MoveNext()) {
					    SelectOperation.ResponseColumn column = enumerator.Current;
					    string value = row.HF(column.Key);
					    if ((Ad.dw(value).Equals(false))) {
						    cpy.sn(column.ColumnName, value);
					    }
				    }
			    } finally {
				    if ((enumerator != null)) {
					    ((System.IDisposable)enumerator).Dispose();
				    }
			    }

				for (int index = 0; (index < V.h().mP()); index++) {
					PathParameter parameter = V.h().sH(index);
					cpy.sn(parameter.j, parameter.n);
				}

				// When a sliced transactiondetails query is running, an item is emitted only if it
				// has a paymentinfo_transactionid value. All other queries emit every item.
				if (isQuerySliced && isTransactionDetails) {
					if ((row.HF("paymentinfo_transactionid") != null)) {
						cpy.Hr();
					}
				} else {
					cpy.Hr();
				}
			}
		}

		public string qX() {
			string result = null;
			return result;
		}

        //
        // Member Variable Declarations
        //
        private vbm<SelectOperation.ResponseColumn> responseColumns = new vbm<SelectOperation.ResponseColumn>();
        
		private bool isQuerySliced = false;

		private bool isTransactionDetails = false;
        
		private sealed class ResponseColumn {
			public string ColumnName;
			public string Key;

			public ResponseColumn(string columnName, string key) {
				this.ColumnName = columnName;
				Key = key;
			}
		}
    }
    #endregion
    
    #region TestConnectionOperation Class
    
    /// <summary>
    /// Makes one small request to check the connection, with the limit fixed at 1 and no repeat
    /// element.
    /// </summary>
    internal class TestConnectionOperation : RequestOperationBase, IOperation {
		// Requests for the user info go to the transactions endpoint for SOAP and to the identity endpoint otherwise
		public void qT(OperationContext context) {
			L(context);
			string schemaName = this.Q.GetSchemaName();
			string url = this.j;
			string requestType = "GET";
			if ((Ad.su(schemaName, "SOAP").Equals(true))) {
				V.K();
				requestType = "POST";
				vbm<string[]> postParameters = new vbm<string[]>();
				// The SOAP test posts only the default parameters (the extra list is empty) and
				// the "transactions" table name.
				a.mH("postdata", w(context, V.t(postParameters), "transactions"));
				a.mH("classic", "true");
			} else {
				// The REST test is a GET to the identity userinfo endpoint under the base URL.
				url = url + "v1/identity/oauth2/userinfo?schema=paypalv1.1";
			}

			a.mH("requesttype", requestType);
			a.mH("url", url);
			a.mH("repeatElementXpath", "");
			a.mH("limit", "1");
			context.sr(new ApiRequestRunner(), a);
		}

		public string qX() {
			string result = null;
			return result;
		}
    }
    #endregion
    
    #region ImL Class
    
    /// <summary>
    /// Creates a payout batch from one input row with a JSON POST, then rewrites that row to hold
    /// the batch id and status.
    /// </summary>
    internal class CreatePayoutsOperation : IOperation, IRowHandler {
        private ScriptItem row;
        public void qT(OperationContext context) {
			row = context.HD();
			HttpRequestSettings request = new HttpRequestSettings(context.HD());
			HttpRequestClient writer = new HttpRequestClient(request);
			request.nF("application/json");
			request.O("application/json");
			// The endpoint is built from the "baseurl" value with "payments/payouts/" appended,
			// and the "accesstoken" value is sent as a Bearer token.
			request.yp(context.Hm("baseurl") + "payments/payouts/");
			writer.w(BuildPayoutBody());
			request.nj("Bearer " + context.Hm("accesstoken"));
			JsonResponseParser reader = new JsonResponseParser(context);
			reader.t(true);
			reader.g(this);
			string response = "";
			try {
			    response = new HttpRequestSender().x(writer);
			} finally {
			    // The writer is released in the finally block even if sending throws. In that case
			    // nothing is parsed.
			    writer.v();
			}

			// The response is read from its batch_header object, and the reader was given this
			// object as its handler.
			reader.Q(response, "/json/batch_header/");
        }
        
		//  Handle creating the body for an batch create payout call, including optional fields
		private string BuildPayoutBody() {
			JsonBodyBuilder body = new JsonBodyBuilder();
			// The sender batch header fields are written only when the row has values for them.
			if ((Ad.dw(row.HF("SenderBatchId")).Equals(false))) {
				body.O("/json/sender_batch_header/sender_batch_id", row.HF("SenderBatchId"), mr<mT>.B);
			}

			if ((Ad.dw(row.HF("EmailSubject")).Equals(false))) {
				body.O("/json/sender_batch_header/email_subject", row.HF("EmailSubject"), mr<mT>.B);
			}

			if ((Ad.dw(row.HF("EmailMessage")).Equals(false))) {
				body.O("/json/sender_batch_header/email_message", row.HF("EmailMessage"), mr<mT>.B);
			}

			// Items come from PayoutItems when present, otherwise from PayoutItemPostData, and are
			// written with the mr<mT>.akd kind instead of the mr<mT>.B used for the header fields.
			if ((Ad.dw(row.HF("PayoutItems")).Equals(false))) {
			    body.O("/json/items", row.HF("PayoutItems"), mr<mT>.akd);
			} else {
				body.O("/json/items", row.HF("PayoutItemPostData"), mr<mT>.akd);
			}

			string result;
			result = body.ToString();
			return result;
        }

		public string qX() {
			string result = null;
			return result;
		}
        
		// After the batch call the row is replaced by the batch id and the batch status.
		public void B(OperationContext context) {
			ScriptItem response = context.HJ();
			string batchId = response.HF("payout_batch_id");
			string batchStatus = response.HF("batch_status");
			// The values are read before the row is cleared. New empty attribute names and a new
			// empty map replace the old ones, so only PayoutBatchId and BatchStatus are left when
			// the row is emitted.
			context.HJ().DG(new OrderedMap());
			context.HJ().DT(new AttributeNames());
			context.HJ().mH("PayoutBatchId", batchId);
			context.HJ().mH("BatchStatus", batchStatus);
			context.Hr();
        }

        public void W(vbm<ScriptItem> rows) {
	    }
    }
    #endregion
}
