/*
 * Turns an SQL statement into a request URL. Ha dispatches on statement type: SELECT, UPDATE and
 * DELETE read their criteria into the parameters list, add date and stat_type defaults, and finish
 * the URL, while INSERT collects column values flagged as URL parameters. FinalizeUrl fills the
 * table's path template from the parameters, builds a query expression for messages, and otherwise
 * falls back to a search URL. HB reports whether any translated criterion used a key column, and
 * Hx builds a JSON export body from list and segment ids. Both read state that Ha sets.
 */
using System;
using System.Globalization;

namespace bg220w {
	internal class SendGridUrlBuilder {
		public bool HB() {
			return this.hasKeyCriteria;
		}

		public SendGridUrlBuilder(EvdeFen.Sql.SqlStatement sqlStatement, TableColumns cursorInfo, EvdeFen.Sql.StatementType type) {
			statement = sqlStatement;
			cursor = cursorInfo;
			statementType = type;
		}

		/// <summary>
		/// Runs at the start of every Ha call, so parameters are cleared each time, while
		/// hasKeyCriteria is not reset.
		/// </summary>
		private void Initialize() {
			tableName = statement.GetTableName().ToLower();
			tableInfo = TableSettingsMap.y.ag(tableName);
			parameters = new pKY<RequestParameter>();
			isContacts = TextHelpers.CB(tableName, "nmccontacts");
		}

		public string Ha() {
			Initialize();
			string result;

			// Non-SELECT statements on nmccontacts are rejected before any URL is built.
			if (statementType != EvdeFen.Sql.StatementType.SELECT && TextHelpers.CB(tableName, "nmccontacts")) {
				throw ErrorMessages.G("500", "Write operations for Contacts are not supported in the New Campagins API. Contact support@vendor.example for more info.");
			}

			if (statementType == EvdeFen.Sql.StatementType.SELECT || statementType == EvdeFen.Sql.StatementType.UPDATE
				|| statementType == EvdeFen.Sql.StatementType.DELETE) {

				result = this.BuildQueryUrl();
			} else if (statementType == EvdeFen.Sql.StatementType.INSERT) {
				result = this.BuildInsertUrl();
			} else {
				throw ErrorMessages.G("500", "'{0}' statement is not supported.", statementType.ToString());
			}

			return result;
		}
		
		private string BuildQueryUrl() {
			this.ParseCriteria(statement.GetCriteria());
			string result = this.ApplyDefaults();

			return result;
		}

		private string BuildInsertUrl() {
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = statement.GetColumns();

			// Each inserted column is matched by name to its column info. Only columns whose
			// inserturlparam extra is true become parameters, named by urlname when it is set and
			// by the column name otherwise.
			for (int index = 0; index < columns.Size(); index++) {
				EvdeFen.Sql.SqlColumn column = columns.Get(index);
				EvdeFen.Sql.ColumnInfo columnInfo = null;

				foreach (EvdeFen.Sql.ColumnInfo candidate in cursor.ju()) {
					if (TextHelpers.CB(candidate.GetColumnName(), column.GetColumnName())) {
						columnInfo = candidate;
						break;
					}
				}

				if (columnInfo != null && !TextHelpers.oW(columnInfo.GetExtraInfo("other:inserturlparam")) 
					&& TextHelpers.CB(columnInfo.GetExtraInfo("other:inserturlparam"), "true")) {

					string urlName = TextHelpers.oW(columnInfo.GetExtraInfo("other:urlname"))
						? column.GetColumnName() : columnInfo.GetExtraInfo("other:urlname");

					// A value that fails to evaluate is left out of the URL.
					try {
						this.parameters.Add(new RequestParameter(urlName, column.GetValueExpr().Evaluate().GetValueAsString(null)));
					} catch (Exception) {
					}
				}
			}

			string result = this.FinalizeUrl();
			return result;
		}

		/// <summary>
		/// Walks the criteria tree but descends only through AND nodes, so any other logical node
		/// and everything below it adds no parameters.
		/// </summary>
		private void ParseCriteria(EvdeFen.Sql.SqlExpression expression) {
			if (expression is EvdeFen.Sql.SqlCondition) {
				EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition) expression;

				if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And) {
					ParseCriteria(condition.GetLeft());
					ParseCriteria(condition.GetRight());
				}
			} else if (expression is EvdeFen.Sql.SqlCriteria) {
				EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria) expression;
				EvdeFen.Sql.ComparisonType comparison = criteria.GetOperator();

				// When TV.fm returns false the criterion is dropped, except for the messages and
				// nmccontacts tables.
				if (TV.fm(comparison) == false && !TextHelpers.CB(tableName, "messages") && !TextHelpers.CB(tableName, "nmccontacts")) {
					// Do not translate.
				} else {
					ComparisonSide valueNode = new ComparisonSide();
					ComparisonSide columnNode = new ComparisonSide();

					// A false result from TV.S leaves the criterion out.
					if (TV.S(criteria, columnNode, valueNode, cursor, comparison, null) == false) {
						// Do not translate.
					} else {
						string columnName = columnNode.ok();
						string value = valueNode.ok();
						string urlName = columnName;
						string op = criteria.GetOperatorAsString();
						EvdeFen.Sql.ColumnInfo columnInfo = columnNode.oI();

						// Once a key column sets the flag to true, it stays true.
						if (hasKeyCriteria == false) {
							this.hasKeyCriteria = columnInfo.GetIsKey();
						}

						DateTimeValue date = null;

						// For data types 5 and 6, the value (or the current time for now) is
						// parsed first as a date and then as UNIX time. It is then written through
						// rb() when unixdate is true, or as yyyy-MM-dd otherwise.
						if (columnInfo.GetDataType() == 5 || columnInfo.GetDataType() == 6) {
							value = TextHelpers.CB(value, "now") ? DateTimeValue.E().rb().ToString() : value;

							try {
								date = DateTimeValue.J(value, false, true);
							} catch (OperationException) {
								date = DateTimeValue.s(value, "UNIX", false, true, CultureInfo.CurrentCulture);
							} catch (Exception) {
								throw ErrorMessages.G("500", "Unable to parse the data value '{0}'.", value);
							}
							
							value = TextHelpers.CB(columnInfo.GetExtraInfo("other:unixdate"), "true")
								? date.rb().ToString() : date.FH("yyyy-MM-dd");
						}

						// The URL name is chosen in order: sturlname for < and <=, lturlname for >
						// and >=, and urlname overrides both when it is set.
						if ((TextHelpers.CB(op, "<") || TextHelpers.CB(op, "<=")) && !TextHelpers.oW(columnInfo.GetExtraInfo("other:sturlname"))) {
							urlName = columnInfo.GetExtraInfo("other:sturlname");
						}

						if ((TextHelpers.CB(op, ">") || TextHelpers.CB(op, ">=")) && !TextHelpers.oW(columnInfo.GetExtraInfo("other:lturlname"))) {
							urlName = columnInfo.GetExtraInfo("other:lturlname");
						}

						if (!TextHelpers.oW(columnInfo.GetExtraInfo("other:urlname"))) {
							urlName = columnInfo.GetExtraInfo("other:urlname");
						}

						// An equality on a column with sturlname becomes two parameters. lturlname
						// gets the previous value (a date shifted by f(-1), 41 for 42, or the
						// unchanged value if it is not a number), and sturlname gets the value
						// itself.
						if (TextHelpers.CB(op, "=") && !TextHelpers.oW(columnInfo.GetExtraInfo("other:sturlname"))) {
							string previousValue;

							if (date != null) {
								date.f(-1);
								previousValue = TextHelpers.CB(columnInfo.GetExtraInfo("other:unixdate"), "true")
									? date.rb().ToString() : date.FH("yyyy-MM-dd");
							} else {
								try {
									previousValue = (int.Parse(value) - 1).ToString();
								} catch (Exception) {
									previousValue = value;
								}
							}

							this.parameters.Add(new RequestParameter(columnInfo.GetExtraInfo("other:lturlname"), previousValue, columnName, op));
							urlName = columnInfo.GetExtraInfo("other:sturlname");
						}

						// For an IN on contacts, each listed value becomes its own parameter under
						// the lower-cased name.
						if (comparison == EvdeFen.Sql.ComparisonType.IN && isContacts) {
							foreach (string item in valueNode.oM()) {
								this.parameters.Add(new RequestParameter(urlName.ToLower(), item));
							}
						} else {
							this.parameters.Add(new RequestParameter(urlName, value, columnName, op));
						}
					}
				}
			}
		}

		private string ApplyDefaults() {
			// Handle StartEndDefaults for start/end time/date.
			DateTimeValue startTime = DateTimeValue.E();

			// When the table has StartEndTimeDefaults and no start_time, start_time is taken from
			// end_time if one is given (else from now) and shifted by P(-120). end_time defaults
			// to now.
			if (HasParameter("start_time", "key") == false && !TextHelpers.oW(tableInfo.ag("StartEndTimeDefaults"))) {
				if (HasParameter("end_time", "key") == true) {
					for (int index = 0; index < this.parameters.nH(); index++) {
						RequestParameter parameter = this.parameters.BT(index);

						if (parameter.t.ToLower().Equals("end_time")) {
							startTime = DateTimeValue.L(parameter.Y, "UNIX");
							break;
						}
					}
				}
				
				startTime.P(-120);
				this.parameters.Add(new RequestParameter("start_time", startTime.rb().ToString(), "starttime", "="));
			}

			if (HasParameter("end_time", "key") == false && !TextHelpers.oW(tableInfo.ag("StartEndTimeDefaults"))) {
				this.parameters.Add(new RequestParameter("end_time", DateTimeValue.E().rb().ToString(), "endtime", "="));
			}

			// The same applies to dates: start_date is end_date or today shifted by Qj(-1), and
			// end_date defaults to today.
			if (HasParameter("start_date", "key") == false && !TextHelpers.oW(tableInfo.ag("StartEndDateDefaults"))) {
				DateTimeValue startDate = DateTimeValue.E();

				if (HasParameter("end_date", "key") == true) {
					for (int index = 0; index < this.parameters.nH(); index++) {
						RequestParameter parameter = this.parameters.BT(index);

						if (parameter.t.ToLower().Equals("end_date")) {
							startDate = DateTimeValue.Q(parameter.Y);
							break;
						}
					}
				}

				startDate.Qj(-1);
				this.parameters.Add(new RequestParameter("start_date", startDate.FH("yyyy-MM-dd"), "startdate", "="));
			}

			if (HasParameter("end_date", "key") == false && !TextHelpers.oW(tableInfo.ag("StartEndDateDefaults"))) {
				DateTimeValue endDate = DateTimeValue.E();
				this.parameters.Add(new RequestParameter("end_date", endDate.FH("yyyy-MM-dd") ?? "", "enddate", "="));
			}

			// Handle StatType default for Stats endpoint.
			if (HasParameter("stat_type", "key") == false && !TextHelpers.oW(tableInfo.ag("StatTypeDefaults"))) {
				this.parameters.Add(new RequestParameter("stat_type", "geo", "stattype", "="));
			}

			string result = this.FinalizeUrl();
			return result;
		}

		private string BuildUrl(pKY<RequestParameter> urlParameters, string baseUrl) {
			string path = "";
			// Path templates are stored per statement type, such as TablePathSelect for SELECT, as
			// ;-separated parts that TV.t fills from the parameters.
			string tablePath = tableInfo.ag(this.GetTablePathKey());
			string[] pathParts = TextHelpers.rS(tablePath, ";");

			path = TV.t(urlParameters, pathParts, false);
			string url = baseUrl + path;

			return url;
		}

		private string GetTablePathKey() {
			string key = "TablePath";

			if (statementType == EvdeFen.Sql.StatementType.SELECT) {
				key += "Select";
			} else if (statementType == EvdeFen.Sql.StatementType.INSERT) {
				key += "Insert";
			} else if (statementType == EvdeFen.Sql.StatementType.DELETE) {
				key += "Delete";
			} else if (statementType == EvdeFen.Sql.StatementType.UPDATE) {
				key += "Update";
			}

			string result = key;
			return result;
		}

		private string FinalizeUrl() {
			string url = BuildUrl(this.parameters, "https://api.sendgrid.com/v3/");
			string result;

			// For messages, last_event_time becomes a BETWEEN range and every other parameter
			// becomes a name op "value" clause joined with AND. An = on a time gives a range from
			// that value to f(1) later, and a bound on only one side is rejected.
			if (TextHelpers.CB(tableName, "messages") && this.parameters.nH() > 0) {
				// Transform the LastEventTime filters into a format supported by SendGrid.
				// Ex. "?query=last_event_time BETWEEN TIMESTAMP \"2020-07-01T00:00:00.000Z\" AND TIMESTAMP \"2020-07-01T02:30:00.000Z\""
				string from = null;
				string to = null;
				TextBuilder query = new TextBuilder();

				foreach (RequestParameter parameter in this.parameters) {
					if (TextHelpers.CB("last_event_time", parameter.t)) {
						if (TextHelpers.CB(parameter.u, "=")) {
							DateTimeValue day = TextHelpers.Ce(parameter.Y, null);
							from = day.FH("yyyy-MM-dd'T'HH:mm:ss.SSSZ");
							day.f(1);
							to = day.FH("yyyy-MM-dd'T'HH:mm:ss.SSSZ");
						} else if (TextHelpers.CB(parameter.u, ">=") || TextHelpers.CB(parameter.u, ">")) {
							from = TextHelpers.Ce(parameter.Y, null).FH("yyyy-MM-dd'T'HH:mm:ss.SSSZ");
						} else if (TextHelpers.CB(parameter.u, "<=") || TextHelpers.CB(parameter.u, "<")) {
							to = TextHelpers.Ce(parameter.Y, null).FH("yyyy-MM-dd'T'HH:mm:ss.SSSZ");
						}
					} else {
						query.qT(parameter.t).qT(" ").qT(parameter.u).qT(" ").qT("\"" + parameter.Y + "\"").qT(" AND ");
					}
				}
				
				if (TextHelpers.oW(from) == false && TextHelpers.oW(to) == false) {
					query.qT("last_event_time").qT(" BETWEEN TIMESTAMP \"" + from + "\" AND TIMESTAMP \"" + to + "\"");
				} else if (TextHelpers.oW(from) == false || TextHelpers.oW(to) == false) {
					throw ErrorMessages.G("500", "LastEventTime should be a time range.");
				} else {
					// With neither bound set, the trailing five-character " AND " is cut off.
					query = new TextBuilder(WjR.MH(query, 0, query.qY() - 5));
				}

				url += "?query=" + TextHelpers.oT(query.ToString());
				result = url;
			} else if (TextHelpers.oW(url) == false && TextHelpers.CB(url, "https://api.sendgrid.com/v3/") == false && url.IndexOf("{") < 0) {
				result = url;
			} else {
				// Otherwise, a SELECT on a table with SearchTable gets that value followed by
				// name=value pairs joined by &, such as id=1&name=x. Any other case calls HI with
				// the table's message and then returns an empty string.
				if (TextHelpers.oW(tableInfo.ag("SearchTable")) == false && statementType == EvdeFen.Sql.StatementType.SELECT) {
					string searchUrl = tableInfo.ag("SearchTable");

					for (int index = 0; index < this.parameters.nH(); index++) {
						RequestParameter parameter = this.parameters.BT(index);
						searchUrl = searchUrl + parameter.t.ToLower() + "=" + parameter.Y + (index == this.parameters.nH() - 1 ? "" : "&");
						searchUrl = TextHelpers.or(searchUrl);
					}

					result = searchUrl;
				} else {
					ErrorMessages.HI(tableInfo.ag("TableExceptionMessage"));
					result = "";
				}
			}

			return result;
		}

		private bool HasParameter(string name, string field) {
			bool found = false;

			// field chooses whether name is compared with each parameter's t ("key") or Y
			// ("value"), and any other field gives false.
			if (TextHelpers.CB(field, "key") == false && TextHelpers.CB(field, "value") == false) {
				found = false;
			} else {
				foreach (RequestParameter parameter in this.parameters) {
					found = TextHelpers.CB(name, TextHelpers.CB(field, "key") ? parameter.t : parameter.Y);

					if (found == true) {
						break;
					}
				}
			}

			return found;
		}

		/// <summary>
		/// The body always has file_type csv. Each list_id and segment_id parameter is appended in
		/// order as a quoted entry, so two list_ids produce list_ids[0] and list_ids[1].
		/// </summary>
		public string Hx() {
			JsonBodyWriter json = new JsonBodyWriter();
			int listIndex = 0;
			int segmentIndex = 0;

			json.X("/json/file_type", "csv", BodyValueKind<WH>.o);

			foreach (RequestParameter parameter in this.parameters) {
				if (TextHelpers.CB(parameter.t, "list_id") == true) {
					json.X("/json/list_ids[" + listIndex + "]",
						"\"" + parameter.Y + "\"", BodyValueKind<WH>.I);

					listIndex++;
				} else if (TextHelpers.CB(parameter.t, "segment_id") == true) {
					json.X("/json/segment_ids[" + segmentIndex + "]",
						"\"" + parameter.Y + "\"", BodyValueKind<WH>.I);

					segmentIndex++;
				}
			}

			string result = json.ToString();
			return result;
		}

		private pKY<RequestParameter> parameters = new pKY<RequestParameter>();
		private string tableName;
		private pzA<string, string> tableInfo;
		private EvdeFen.Sql.StatementType statementType;
		private EvdeFen.Sql.SqlStatement statement;
		private TableColumns cursor;
		private bool isContacts;
		private bool hasKeyCriteria = false;
	}
}
