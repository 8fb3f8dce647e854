/*
 * Turns a parsed SQL statement into a service request made of a URL path, chosen by table and
 * statement type, plus query parameters. Callers set the table and column metadata, then call
 * Build_SqlStatemet, which walks the WHERE tree: comparisons it can express become service
 * parameters, and the rest go to unsupportedCriteria. Get_SqlParams splits written column values
 * into service parameters and body values. get_ServiceRequest must run last, because the path
 * depends on idSpecified, on statementType and on a calendarId parameter that it takes out of
 * serviceParams.
 */
using System;
using EvdeFen.Sql;

namespace eg220J
{
	/// <summary>
	/// Parameters build up across calls and nothing clears them, so each instance serves one
	/// statement.
	/// </summary>
	internal class CalendarRequestBuilder
	{
		#region Private Members
		/// <summary>
		/// Service parameters for the path and query string, added by criteria, LIMIT, ORDER BY and
		/// written columns.
		/// </summary>
		private yfH<RequestParameter> serviceParams = new yfH<RequestParameter>();
		/// <summary>
		/// Column values that become neither path nor query parameters. Get_SqlParams returns this
		/// field and Get_Allday reads it.
		/// </summary>
		private yfH<CalendarRequestBuilder.SqlParam> sqlParams = new yfH<CalendarRequestBuilder.SqlParam>();
		private GV columnsInfo;
		/// <summary>
		/// Becomes true after an accepted equality on a key column, or when an INSERT into
		/// Calendars supplies its key. It selects the single-item paths, and UPDATE or DELETE
		/// criteria must set it.
		/// </summary>
		private bool idSpecified = false;
		private EvdeFen.Sql.TableInfo table;
		private EvdeFen.Sql.StatementType statementType = EvdeFen.Sql.StatementType.UNKNOWN;
		private yfH<UnsupportedCriterion> unsupportedCriteria = new yfH<UnsupportedCriterion>();
		/// <summary>
		/// Links each equality parameter to the expression that produced it, so get_ServiceRequest
		/// can turn unused ones back into unsupported criteria.
		/// </summary>
		private System.Collections.Generic.Dictionary<RequestParameter, EvdeFen.Sql.SqlExpression> criteriaParams = new System.Collections.Generic.Dictionary<RequestParameter, EvdeFen.Sql.SqlExpression>();
		private RC dateValue;
		/// <summary>
		/// Kept so Get_CalendarId can read the inserted columns.
		/// </summary>
		private EvdeFen.Sql.SqlStatement statement;
		#endregion // Private Members

		#region Public Members
		#region set_services
		public void set_services(RequestParameter serviceParam)
		{
			this.serviceParams.Add(serviceParam);
		}
		#endregion // set_services

		#region set_Table
		public void set_Table(EvdeFen.Sql.TableInfo table)
		{
			this.table = table;
		}
		#endregion // set_Table

		#region set_ColumnsInfo
		public void set_ColumnsInfo(GV columnsInfo)
		{
			this.columnsInfo = columnsInfo;
		}
		#endregion // set_ColumnsInfo

		#region get_ServiceRequest
		public string get_ServiceRequest()
		{
			string servicePath = CM.O(this.serviceParams, get_OperationPath(), true, true, true);
			// A condition that the path does not take is applied to the rows that come back, not sent as an ignored parameter.
			foreach (System.Collections.Generic.KeyValuePair<RequestParameter, EvdeFen.Sql.SqlExpression> criteriaParam in this.criteriaParams)
			{
				// The Remove result must be true, so only parameters still in the list are turned
				// into unsupported criteria.
				if (!criteriaParam.Key.used && this.serviceParams.Remove(criteriaParam.Key))
				{
					this.unsupportedCriteria.Add(new UnsupportedCriterion(criteriaParam.Value, EvdeFen.Sql.OperationRank.Where));
				}
			}
			// Whatever is left in serviceParams after the path and the removals is appended to the
			// path.
			string serviceRequest = servicePath + CM.l(this.serviceParams, true);
			return serviceRequest;
		}
		#endregion // get_ServiceRequest

		#region get_CollectionRequest
		public bool get_CollectionRequest()
		{
			bool result = idSpecified;
			return result;
		}
		#endregion // get_CollectionRequest

		#region Build_SqlStatemet
		/// <summary>
		/// The type is recorded before anything else because later path and column handling depend
		/// on it. SELECT takes the query overload, UPDATE and DELETE take the criteria-only
		/// overload, and INSERT is only recorded, since its columns go through Get_SqlParams.
		/// </summary>
		public void Build_SqlStatemet (EvdeFen.Sql.SqlStatement statement,EvdeFen.Sql.StatementType statementType)
		{
			this.statementType = statementType;
			this.statement = statement;
			if (statementType == EvdeFen.Sql.StatementType.SELECT)
			{
				Build_SqlQuery((EvdeFen.Sql.SqlQueryStatement)statement);
			}
			if (statementType == EvdeFen.Sql.StatementType.UPDATE)
			{
				Build_SqlStatemet(statement);
			}
			if( statementType == EvdeFen.Sql.StatementType.DELETE )
			{
				Build_SqlStatemet(statement);
			}
		}
		#endregion // Build_SqlStatemet

		#region Build_SqlStatemet
		/// <summary>
		/// When a WHERE clause exists it must pin the id, or a "500" error is thrown. A statement
		/// with no criteria passes without this check.
		/// </summary>
		private void Build_SqlStatemet (EvdeFen.Sql.SqlStatement sqlStatement)
		{
			if (sqlStatement.GetCriteria() != null)
			{
				Build_SqlExpression(sqlStatement.GetCriteria());
				if (!idSpecified)
				{
					throw CalendarErrors.D("500", "The Id must be specified.", new object[0]);
				}
			}
		}
		#endregion // Build_SqlStatemet

		#region Get_SqlParam
		/// <summary>
		/// Linear search that returns the first match by IC.dt, or null when no parameter matches.
		/// </summary>
		public CalendarRequestBuilder.SqlParam Get_SqlParam(yfH<CalendarRequestBuilder.SqlParam> sqlParams,string columnName)
		{
			for (int i = 0;i <sqlParams.gX ();i ++)
			{
				if (IC.dt(sqlParams.CR(i).ColumnName, columnName))
				{
					return sqlParams.CR(i);
				}
			}
			return null;
		}
		#endregion // Get_SqlParam

		#region Get_SqlParams
		public yfH<CalendarRequestBuilder.SqlParam> Get_SqlParams(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlColumnCollection)
		{
			// On INSERT, columns whose value satisfies IC.Ui are skipped. Other statements keep
			// them.
			bool isInsert = statementType == EvdeFen.Sql.StatementType.INSERT;
			foreach(EvdeFen.Sql.SqlColumn sqlColumn in sqlColumnCollection)
			{
				string columnName = sqlColumn.GetColumnName();
				string value;
				EvdeFen.Sql.ColumnInfo mtdColInfo;
				try
				{
					// A SQL NULL leaves value as null instead of being evaluated.
					value = null;
					if(!sqlColumn.IsValueNull())
					{
					value = sqlColumn.EvaluateValue().GetValueAsString("");
					}
					mtdColInfo = columnsInfo.v(columnName);
				}
				catch(System.Exception exception)
				{
					// Any failure while evaluating the value or looking up metadata is rethrown as
					// a ProviderException with code "500".
					throw new ProviderException ("500",IC.ST(exception));
				}
				// Columns with no metadata are dropped without an error.
				if((mtdColInfo != null) && (!isInsert || !IC.Ui(value)))
				{
					// The key of Calendars may only be written on INSERT, where it sets
					// idSpecified so the path becomes "/users/me/calendarList" instead of
					// "/calendars". On any other statement it is read-only.
					if (IC.dt(this.table.GetTableName(), "Calendars") && mtdColInfo.GetIsKey())
					{
						if (isInsert)
						{
							idSpecified = true;
						}
						else
						{
							throw new ProviderException("500", IC.Ce("The column {1} is read-only in the [{0}] table.", new string[] { this.table.GetTableName(), mtdColInfo.GetColumnName() }));
						}
					}
					// On INSERT, CalendarId of AccessControlRules becomes a service parameter
					// named after the column, next to the acl path's {calendarid} segment. Writing
					// it on other statements throws.
					if (IC.dt(this.table.GetTableName(), "AccessControlRules") && IC.dt(mtdColInfo.GetColumnName(), "CalendarId"))
					{
						if (isInsert)
						{
							serviceParams.Add(new RequestParameter(columnName, value));
						}
						else
						{
							throw new ProviderException("500", IC.Ce("The column {1} is read-only in the [{0}] table.", new string[] { this.table.GetTableName(), mtdColInfo.GetColumnName() }));
						}
					}
					// For data types 5, 17 and 6, a non-empty value other than the literal "null"
					// is re-parsed with RC.q and reformatted. A non-null value of type 3 is
					// lowercased.
					if ((mtdColInfo.GetDataType() == 5) ||  (mtdColInfo.GetDataType() == 17) || (mtdColInfo.GetDataType() == 6))
					{
						if (!IC.Ui(value) && !IC.dt(value, "null"))
						{
							dateValue = RC.q(value, false, true);
							value = dateValue.Mp("");
						}
					}
					else if((value != null) && (mtdColInfo.GetDataType() == 3))
					{
						value = value.ToLower();
					}
					// A sendNotification column is sent as a service parameter under its internal
					// column name and never reaches sqlParams. Unlike the path-parameter branch,
					// it has no fallback to columnName.
					if((statementType == EvdeFen.Sql.StatementType.INSERT || statementType == EvdeFen.Sql.StatementType.UPDATE) && LXe.I (columnName, "sendNotification"))
					{
						serviceParams.Add(new RequestParameter(mtdColInfo.GetExtraInfo("other:internalcolumnname"), IC.Um(IC.Z(value, false).ToString())));
					}
					else if((statementType == EvdeFen.Sql.StatementType.INSERT || statementType == EvdeFen.Sql.StatementType.UPDATE) && IC.Z(mtdColInfo.GetExtraInfo("other:isPathParameter"),false))
					{
						string internalColumnName = mtdColInfo.GetExtraInfo("other:internalcolumnname");
						// When a path-parameter column has no internal name, its own name is used.
						if(IC.Ui (internalColumnName))
						{
							internalColumnName = columnName;
						}
						serviceParams.Add(new RequestParameter(internalColumnName, value));
					}
					else
					{
						// Every other column becomes a body value that keeps its metadata.
						sqlParams.Add(new CalendarRequestBuilder.SqlParam(columnName, value, mtdColInfo));
					}
				}
			}
			
			// This runs once per call, so calling Get_SqlParams twice adds conferenceDataVersion
			// twice.
			AddConferenceDataVersion (statementType, serviceParams);
			// The field itself is returned, so repeated calls append to the same list.
			return sqlParams;
		}
		#endregion // Get_SqlParams

		#region AddConferenceDataVersion
		private void AddConferenceDataVersion (EvdeFen.Sql.StatementType statementType, yfH<RequestParameter> serviceParams)
		{
			// Applies only to INSERT and UPDATE on tables whose extra info flags isEventsTable.
			if ((statementType == EvdeFen.Sql.StatementType.INSERT || statementType == EvdeFen.Sql.StatementType.UPDATE) && IC.Z(this.table.GetExtraInfo("other:isEventsTable"),false))
			{
				serviceParams.Add(new RequestParameter("conferenceDataVersion", "1"));
			}
		}
		#endregion // AddConferenceDataVersion

		#region Build_SqlQuery
		private void Build_SqlQuery (EvdeFen.Sql.SqlQueryStatement sqlQuery)
		{
			if (sqlQuery.GetCriteria() != null)
			{
				Build_SqlExpression(sqlQuery.GetCriteria());
			}
			// A limit of -1 or lower is not sent. Any other value becomes maxResults, so LIMIT 10
			// gives maxResults=10.
			if (sqlQuery.GetLimit() > -1)
			{
				serviceParams.Add(new RequestParameter("maxResults", sqlQuery.GetLimit().ToString()));
			}
			GetOrderBy(sqlQuery);
		}
		#endregion // Build_SqlQuery

		#region GetOrderBy
		/// <summary>
		/// Only an ascending sort on a column named "updated" in any case produces a parameter, so
		/// ORDER BY Updated ASC gives orderBy=updated. Other sort columns are ignored and are not
		/// recorded as unsupported, and lookup failures are swallowed.
		/// </summary>
		private void GetOrderBy (EvdeFen.Sql.SqlQueryStatement sqlQuery)
		{
			string orderByValue = "";
			foreach(EvdeFen.Sql.SqlOrderSpec order in sqlQuery.GetOrderBy())
			{
				if(order.GetExpr() is EvdeFen.Sql.SqlGeneralColumn)
				{
					EvdeFen.Sql.SqlGeneralColumn column = (EvdeFen.Sql.SqlGeneralColumn)order.GetExpr();
					EvdeFen.Sql.ColumnInfo columnInfo = null;
					try
					{
						columnInfo = columnsInfo.v(column.GetColumnName());
					}
					catch(ProviderException)
					{
					}
					if(columnInfo != null)
					{
						string columnInfoName = columnInfo.GetColumnName().ToLower();
						if(order.GetOrder() == EvdeFen.Sql.SortOrder.Asc)
						{
							if(columnInfoName.Equals("updated"))
							{
								orderByValue += "updated";
							}
							if(!IC.Ui(orderByValue))
							{
								serviceParams.Add(new RequestParameter("orderBy", orderByValue));
							}
						}
					}
				}
			}
		}
		#endregion // GetOrderBy

		#region Build_SqlExpression
		/// <summary>
		/// Recursive. Returns true only when the whole expression became service parameters. A
		/// condition with any operator other than AND falls to the end and is recorded whole as
		/// unsupported.
		/// </summary>
		public bool Build_SqlExpression(EvdeFen.Sql.SqlExpression sqlExpression)
		{
			if(sqlExpression is EvdeFen.Sql.SqlCondition)
			{
				EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)sqlExpression;

				EvdeFen.Sql.SqlLogicalOperator logicalOperator = condition.GetLogicOp();
				bool isBuildFilterLeft = false;
				bool isBuildFilterRight = false;
				if(logicalOperator == EvdeFen.Sql.SqlLogicalOperator.And)
				{
					// Both sides are always processed, so a supported side still becomes a
					// parameter when the other side fails.
					isBuildFilterLeft = Build_SqlExpression(condition.GetLeft());
					isBuildFilterRight = Build_SqlExpression(condition.GetRight());
					// An unsupported half has already recorded itself, and this early return keeps
					// the AND from also being recorded at the end.
					return (isBuildFilterRight && isBuildFilterLeft);
				}
			}
			else if(sqlExpression is EvdeFen.Sql.SqlCriteria)
			{
				EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)sqlExpression;
				EvdeFen.Sql.ComparisonType comparisonType = criteria.GetOperator();
				By leftFilter = new By();
				By rightFilter = new By();
				// A criterion is used only if CM.g succeeds, the value is not empty by IC.Ui, the
				// column is filterable (true when unset), the operator passes Get_EquityFilter and
				// the value is not in the column's unsupported list.
				bool IsBuildExpressionTypeColumnOperationValue = CM.g(criteria, leftFilter, rightFilter, columnsInfo, comparisonType, "other:internalcolumnname");
				bool isfilterable = false;
				bool isValidateFilter = false;
				bool isvalidFilter = false;
				if(leftFilter.t != null)
				{
					isfilterable = IC.Z(leftFilter.t.GetExtraInfo("other:filterable"),true);
					isValidateFilter = Get_EquityFilter(comparisonType, leftFilter.t.GetIsKey());
					isvalidFilter = Get_IsValidFilter(leftFilter.t, rightFilter.V); 
				}
				
				if(!IC.Ui(rightFilter.V) && IsBuildExpressionTypeColumnOperationValue
				&& isfilterable && isValidateFilter && isvalidFilter)
				{
					int leftFilterdatatype = leftFilter.t.GetDataType();
					string rightFilterColumnname = leftFilter.Su().GetColumnName();
					// Any accepted comparison on singleevents becomes a singleEvents parameter
					// with the given value.
					if(LXe.I (rightFilterColumnname,"singleevents"))
					{
						this.serviceParams.Add(new RequestParameter("singleEvents", rightFilter.V));
						return true;
					}
					else if((leftFilterdatatype == 6 || leftFilterdatatype == 5) )
					{
						dateValue = RC.q(rightFilter.V, false, true);
						// start_dateTime < X sends timeMax as X after QG(-1), and start_dateTime
						// <= X sends X unchanged.
						if(leftFilter.Si().Equals("start_dateTime") && (comparisonType == EvdeFen.Sql.ComparisonType.SMALLER || comparisonType == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL))
						{
							if(comparisonType == EvdeFen.Sql.ComparisonType.SMALLER)
							{
								dateValue.QG(-1);
							}
							this.serviceParams.Add(new RequestParameter("timeMax", dateValue.Mp("")));
							return true;
						}
						else if(leftFilter.Si().Equals("end_dateTime") && (comparisonType == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL || comparisonType == EvdeFen.Sql.ComparisonType.BIGGER))
						{
							if(comparisonType == EvdeFen.Sql.ComparisonType.BIGGER)
							{
								dateValue.QG(1);
							}
							this.serviceParams.Add(new RequestParameter("timeMin", dateValue.Mp("")));
							return true;
						}
						else if(leftFilter.Si().Equals("Updated") && (comparisonType == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL || comparisonType == EvdeFen.Sql.ComparisonType.BIGGER))
						{
							if(comparisonType == EvdeFen.Sql.ComparisonType.BIGGER)
							{
								dateValue.QG(1);
							}
							this.serviceParams.Add(new RequestParameter("updatedMin", dateValue.Mp("")));
							return true;
						}
					}
					else if (comparisonType == EvdeFen.Sql.ComparisonType.EQUAL)
					{
						if (!idSpecified)
						{
							// Once true, idSpecified stays true. Only key columns count, and a
							// calendarid key counts only outside the AllCalendars and
							// AccessControlRules tables.
							idSpecified= leftFilter.t.GetIsKey() && (!IC.dt(leftFilter.Su().GetColumnName(), "calendarid") || (!IC.dt(table.GetTableName(), "AllCalendars") && (!IC.dt(this.table.GetTableName(), "AccessControlRules"))));
						}
						this.serviceParams.Add(new RequestParameter(leftFilter.Si(), rightFilter.V));
						// The parameter added just above is the last in the list, and it is linked
						// to this expression.
						this.criteriaParams.Add(this.serviceParams.CR(this.serviceParams.gX() - 1), sqlExpression);
						return true;
					}
				}
			}
			// Every case that did not return true above ends here.
			this.unsupportedCriteria.Add(new UnsupportedCriterion(sqlExpression, EvdeFen.Sql.OperationRank.Where));
			return false;
		}
		#endregion // Build_SqlExpression

		#region Get_EquityFilter
		private bool Get_EquityFilter(EvdeFen.Sql.ComparisonType comparisonType, bool isKey)
		{
			// Key columns accept only EQUAL. Other columns accept EQUAL and the four ordering
			// comparisons, and every other operator is rejected.
			return (isKey ? (comparisonType == EvdeFen.Sql.ComparisonType.EQUAL): (comparisonType == EvdeFen.Sql.ComparisonType.BIGGER || comparisonType == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL || comparisonType == EvdeFen.Sql.ComparisonType.SMALLER || comparisonType == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL || comparisonType == EvdeFen.Sql.ComparisonType.EQUAL));
		}
		#endregion // Get_EquityFilter

		#region get_OperationPath
		/// <summary>
		/// Returns candidate paths with {placeholder} segments. SELECT on Calendars and
		/// AccessControlRules gives an item path and a collection path.
		/// </summary>
		private string[] get_OperationPath()
		{
			string tableName = this.table.GetTableName();
			if(IC.Z(this.table.GetExtraInfo("other:isEventsTable"),false))
			{
			string calendarId = Get_CalendarId();
			// An empty calendarId falls back to the table's calendarid extra info, except for
			// AllCalendars. For example, WHERE calendarId='x' on an events table gives
			// "/calendars/" + IC.UZ("x") + "/events".
			calendarId = IC.Ui(calendarId) && !IC.dt(tableName, "AllCalendars") ? this.table.GetExtraInfo("calendarid") : calendarId;
				return new string[]{this.idSpecified ? "/calendars/" + IC.UZ(calendarId) + "/events/{id}" : "/calendars/" + IC.UZ(calendarId) + "/events"}; 
			}
			else if (IC.dt(tableName, "Calendars"))
			{
				// UPDATE and DELETE on Calendars fall to "/calendars/{id}".
				return statementType == EvdeFen.Sql.StatementType.SELECT ? new string[]{"/users/me/calendarList/{id}","/users/me/calendarList"}:
				statementType == EvdeFen.Sql.StatementType.INSERT ? (this.idSpecified ? new string[]{"/users/me/calendarList"}: new string[]{"/calendars"}):new string[]{"/calendars/{id}"};
			}
			else if(IC.dt(tableName, "Colors"))
			{
				return new string[]{"/colors"};
			}
			else if(IC.dt(tableName, "EventInstances"))
			{
				// A singleEvents parameter that IC.b reads as true selects the event path instead
				// of its instances.
				return Get_IsValidColumnRequest() ? new string[]{"/calendars/{calendarid}/events/{eventid}"}:new string[]{"/calendars/{calendarid}/events/{eventid}/instances"};
			}
			else if(IC.dt(tableName, "AccessControlRules"))
			{
				return statementType == EvdeFen.Sql.StatementType.SELECT ? new string[]{"/calendars/{calendarid}/acl/{id}","/calendars/{calendarid}/acl"}:
				statementType == EvdeFen.Sql.StatementType.INSERT ? new string[]{"/calendars/{calendarid}/acl"} : new string[]{"/calendars/{calendarid}/acl/{id}"};
			}
			else
			{
				// Unknown tables get an empty path.
				return new string[]{""}; 
			}
		}
		#endregion // get_OperationPath

		#region Get_IsValidColumnRequest
		/// <summary>
		/// Reads the first singleEvents parameter with IC.b, defaulting to true. When there is no
		/// such parameter it returns false.
		/// </summary>
		private bool Get_IsValidColumnRequest()
		{
			if(this.serviceParams != null)
			{
				using (LXj<RequestParameter> enumerator = this.serviceParams.A())
				{
				while(enumerator.MoveNext())
				{
					RequestParameter servicePar = enumerator.Current;
					if(IC.dt(servicePar.k, "singleEvents"))
					{
						return IC.b(servicePar.e,true);
					}
				}
				}
			}
			return false;
		}
		#endregion // Get_IsValidColumnRequest

		#region Get_CalendarId
		/// <summary>
		/// An INSERT into AllCalendars must carry calendarId among its columns, or a "500" error is
		/// thrown. Otherwise the first calendarId service parameter is taken out so it stays out of
		/// the query string.
		/// </summary>
		private string Get_CalendarId()
		{
			string calendarIds="";
			if(statementType == EvdeFen.Sql.StatementType.INSERT && IC.dt(this.table.GetTableName(), "AllCalendars"))
			{
				calendarIds = CM.Ij(statement.GetColumns(), "calendarId");
				if(IC.Ui(calendarIds))
				{
					throw CalendarErrors.D("500", "The CalendarId must be specified.", new object[0]);
				}
			}
			else
			{
				using (LXj<RequestParameter> enumerator = this.serviceParams.A())
				{
				while(enumerator.MoveNext())
				{
					RequestParameter servicePar = enumerator.Current;
					if(IC.dt(servicePar.k, "calendarId"))
					{
						calendarIds = servicePar.e;
						this.serviceParams.Remove(servicePar);
						// Enumeration stops right after the removal, so the enumerator is not
						// advanced over the changed list.
						break;
					}
				}
				}
			}
			return calendarIds;
		}
		#endregion // Get_CalendarId

		#region Get_IsValidFilter
		private bool Get_IsValidFilter(EvdeFen.Sql.ColumnInfo columnInfo, string filterValue)
		{
			bool isValid = true;
			// The extra info holds a comma-separated list. With no list, every value passes.
			string[] notSupportedFilterValues = IC.dU(columnInfo.GetExtraInfo("other:unsupportedFilterValues"), ",");
			if(notSupportedFilterValues != null)
			{
				isValid = ! IC.H(notSupportedFilterValues,filterValue, true);
			}
			return isValid;
		}
		#endregion // Get_IsValidFilter

		#region Get_Allday
		public string Get_Allday()
		{
			// Gives "false" when no AllDayEvent value was collected, so it is meaningful only
			// after Get_SqlParams.
			string allday = Get_SqlParam(sqlParams, "AllDayEvent") != null  ? Get_SqlParam(sqlParams, "AllDayEvent").Value : "false";
			return allday;
		}
		#endregion // Get_Allday

		#region Get_CriteriaNotSupported
		public yfH<UnsupportedCriterion> Get_CriteriaNotSupported()
		{
			// Returns the live list, so the caller sees entries added later, including those from
			// get_ServiceRequest.
			yfH<UnsupportedCriterion> criteriaNotSupported = this.unsupportedCriteria;
			return criteriaNotSupported;
		}
		#endregion // Get_CriteriaNotSupported
		#endregion // Public Members

		#region SqlParam class
		/// <summary>
		/// A column value sent in the request body, kept with its column metadata.
		/// </summary>
		public sealed class SqlParam
		{
			#region Public Members
			public string ColumnName;
			public string Value;
			public EvdeFen.Sql.ColumnInfo ColumnInfo;
			
			public SqlParam(string columnName, string value, EvdeFen.Sql.ColumnInfo columnInfo)
			{
				this.ColumnName = columnName;
				this.Value = value;
				this.ColumnInfo = columnInfo;
			}
			#endregion // Public Members
		}
		#endregion // SqlParam
	}
}
