using System;
using EvdeFen.Sql;
using System.Windows.Forms;
using System.Data;
using bz220n;
using System.Collections.Generic;

namespace bz220n
{
	internal class RequestBuilder
	{
		private TableColumns columnResolver;
		private EvdeFen.Sql.SqlStatement statement;
		private string deleteId;
		private UrlValue keyParam;
		private afe <UrlValue> urlParams = new afe <UrlValue>();
		private afe <rB> bodyColumns = new afe <rB>();
		private EvdeFen.Sql.TableInfo table = null;
		private bool countOnly = false;
		private int pageSize = 100;
		private bool pathLookup = true;
		private int orDepth = 0;
		private afe <afe <ColumnFilter>> filterGroups = new afe <afe <ColumnFilter>>();
		private Xqq nestLevels = new Xqq ();
		internal afe <UrlValue> ctq = new afe <UrlValue>();

		public RequestBuilder(EvdeFen.Sql.SqlStatement stmt, TableColumns resolver)
		{
			statement = stmt;
			columnResolver = resolver;
		}

		public bool c()
		{
			return countOnly;
		}

		public void d(int size)
		{
			pageSize = size;
		}

		public void h(EvdeFen.Sql.TableInfo tableInfo)
		{
			table = tableInfo;
		}

		public afe <rB> e()
		{
			return bodyColumns;
		}

		public string x()
		{
			string result;
			if (statement is EvdeFen.Sql.SqlSelectStatement) {
				result = BuildQueryUrl(EvdeFen.Sql.StatementType.SELECT);
			} else if (statement is EvdeFen.Sql.SqlDeleteStatement) {
				result = BuildQueryUrl(EvdeFen.Sql.StatementType.DELETE);
			} else if (statement is EvdeFen.Sql.SqlInsertStatement) {
				result = BuildInsertUrl();
			} else if (statement is EvdeFen.Sql.SqlUpdateStatement) {
				result = BuildUpdateUrl();
			} else {
				throw ProviderErrors.i("500", "{0} statement is not supported.", new object[]{});
			}
			return result;
		}

		private string BuildUpdateUrl()
		{
			B ((EvdeFen.Sql.SqlExpression)statement.GetCriteria ());
			foreach (EvdeFen.Sql.SqlColumn col in statement.GetColumns ()) {
				rB valueCol = new rB();
				valueCol = (rB)(eN.K ((EvdeFen.Sql.SqlValueExpression)(((EvdeFen.Sql.SqlExpression)col.GetValueExpr ())), ((SZ)valueCol)));
				valueCol.O = columnResolver.q (col.GetColumnName());
				bodyColumns.Add (valueCol);
			}
			
			// Unlike insert and delete, the missing-address check comes after the customers Id
			// check, so a customers update with no Id fails on Id first.
			string[] urlNames = pq.dg(((EvdeFen.Sql.TableInfo)table).GetExtraInfo("OTHER:UPDATEURL"), ";");
			// Customer updates address one record through a path parameter, so at least one URL
			// parameter must have come from the WHERE clause.
			if (table.GetTableName().ToLower().Equals("customers")) {
			    if (urlParams.AF () == 0) {
			        throw ProviderErrors.i("500", "Column {0} is required", new object[]{"Id"});
			    }
			}
			if (urlNames == null)
			{
				throw ProviderErrors.i("500", "This table does not support {0} statement", new object[]{"UPDATE"});
			}
			RequireKeyOnly ("UPDATE", urlNames);
			string result = eN.j (urlParams, urlNames, true);
			return result;
		}

		private string BuildInsertUrl()
		{
			foreach (EvdeFen.Sql.SqlColumn col in statement.GetColumns ()) {
				rB indiCol = new rB();
				indiCol = (rB)(eN.K ((EvdeFen.Sql.SqlValueExpression)(((EvdeFen.Sql.SqlExpression)col.GetValueExpr ())), ((SZ)indiCol)));
				
				string colName = col.GetColumnName ();
				indiCol.O = columnResolver.q (colName);
				
				string internalName = indiCol.O.GetExtraInfo ("OTHER:INTERNALNAME");
				
				string pathParam = indiCol.O.GetExtraInfo ("OTHER:PATHPARAMETER");
				
				bool isHTTPPathParam = pq.NA (pathParam, false);
				if (isHTTPPathParam) {
					urlParams.Add (new UrlValue (internalName, indiCol.j));
				} else {
					bodyColumns.Add (indiCol);
				}
			}
			string[] urlNames = null;
			// Inserting a customer uses the update address rather than the insert address.
			if (pq.Np (table.GetTableName(), "Customers"))
			{
				urlNames = pq.dg(((EvdeFen.Sql.TableInfo)table).GetExtraInfo("OTHER:UPDATEURL"), ";");
			} else {
				urlNames = pq.dg(((EvdeFen.Sql.TableInfo)table).GetExtraInfo("OTHER:INSERTURL"), ";");
			}
			if (urlNames == null)
			{
				throw ProviderErrors.i("500", "This table does not support {0} statement", new object[]{"INSERT"});
			}
			// Orders cannot be created without a Payment column in the INSERT list.
			if (pq.Np (table.GetTableName(), "orders"))
			{
				RequireColumn("Payment");
			}
			string result = eN.j (urlParams, urlNames, true);
			return result;
		}

		/// <summary>
		/// An UPDATE or DELETE addresses one record by its keys: a WHERE with anything but AND-joined equalities on key or
		/// path columns that agree (which would not be checked on the record) is refused, as is an equality that fills no
		/// part of the address unless it repeats a value that does (a key and the path input of one record under two names).
		/// </summary>
		private void RequireKeyOnly(string kind, string[] urlNames)
		{
			EvdeFen.Sql.SqlConditionNode rest = EvdeFen.Sql.RowFilter.Without (statement.GetCriteria (), crit => {
				EvdeFen.Sql.ColumnInfo col = crit.GetLeft () is EvdeFen.Sql.SqlColumn ? columnResolver.q (((EvdeFen.Sql.SqlColumn)crit.GetLeft ()).GetColumnName ()) : null;
				return col != null && crit.GetOperator () == EvdeFen.Sql.ComparisonType.EQUAL && (col.GetIsKey () || pq.NA (col.GetExtraInfo ("OTHER:PATHPARAMETER"), false));
			});
			List<UrlValue> used = new List<UrlValue> ();
			if (rest != null || urlParams.AF () == 0 || System.Linq.Enumerable.Any (urlParams, a => System.Linq.Enumerable.Any (urlParams, b => pq.Np (a.E, b.E) && a.O != b.O))
			    || eN.j (urlParams, urlNames, false, used) != null && System.Linq.Enumerable.Any (urlParams, a => !used.Exists (b => b.O == a.O))) {
				throw ProviderErrors.i ("500", "{0} takes only equalities on the key columns (joined by AND) in its WHERE.", new object[]{ kind });
			}
		}

		private void RequireColumn(string name)
		{
			bool foundName = false;
			foreach (EvdeFen.Sql.SqlColumn col in statement.GetColumns ()) {
				if (pq.Np (col.GetColumnName(), name))
				{
					foundName = true;
				}
			}
			if (!foundName)
			{
				throw ProviderErrors.i("500", "Column {0} is required", new object[]{name});
			}
		}

		private string BuildQueryUrl(EvdeFen.Sql.StatementType t)
		{
			// B must run before the addresses are chosen: it fills urlParams, which pick the path
			// and supply the delete id.
			bool supported = B ((EvdeFen.Sql.SqlExpression)statement.GetCriteria ());
			
			string[] urlNames = (t.Equals (EvdeFen.Sql.StatementType.SELECT)) ?
			                    pq.dg (((EvdeFen.Sql.TableInfo)table).GetExtraInfo ("OTHER:SELECTURL"), ";") : pq.dg (((EvdeFen.Sql.TableInfo)table).GetExtraInfo ("OTHER:DELETEURL"), ";");
			if (urlNames == null) {
				throw ProviderErrors.i ("500", "This table does not support {0} statement", new object[]{eN.qq (t)});
			}
			if (t==EvdeFen.Sql.StatementType.DELETE) {
				// DELETE reads the first URL parameter, which RequireKeyOnly leaves to be a key.
				RequireKeyOnly ("DELETE", urlNames);
				deleteId = ((UrlValue)urlParams.Cg (0)).O;
			}
			string thisPath = eN.Rc(urlParams, urlNames);
			// When the chosen path equals a stored address exactly, the key went into the path.
			// Query-string filters are then kept only if the path lookup stays on.
			for (int i = 0; i < urlNames.Length; i++) {
				if (pq.Np (thisPath, urlNames [i])) {
					pathLookup = false;
				}
			}
			// The service's total_count is the answer only when it filtered by the whole WHERE.
			countOnly = IsCountQuery () && !pathLookup && (supported || statement.GetCriteria () == null);
			string urlPath;
			
			
			
			// This table accepts only one filter, which is sent as attribute_set_id, and it
			// bypasses paging.
			if (table.GetTableName ().ToLower ().Equals ("productattributegroup")) {
				if (urlParams.AF () != 1) {
					throw ProviderErrors.i ("500", "Column AttributeSetId is required and the only supported", new object[]{ });
				}
				urlPath = thisPath + pq.dJ ("?searchCriteria[filterGroups][0][filters][0][field]=attribute_set_id&searchCriteria[filterGroups][0][filters][0][value]={0}",
					((UrlValue)(this.urlParams.Cg (0))).O);
			} else {
				string orderParams = "";
				if (pq.NA (table.GetExtraInfo ("OTHER:FILTERABLE"), true)) {	
					FilterBuilder utils = new FilterBuilder (filterGroups);
					// Filters are added to the query only when the whole WHERE clause could be
					// translated. Otherwise the service returns unfiltered pages, and those need
					// filtering after the fact.
					if (supported && !pathLookup) {
						orderParams = utils.Build ();
					}
				}
				urlPath = thisPath
				+ "?searchCriteria[currentPage]=1&searchCriteria[pageSize]="
				+ pageSize + "&" + orderParams;
			}
			return urlPath;
			
			
		}

		/// <summary>
		/// Only COUNT(*) counts; COUNT(column), which leaves out nulls, and COUNT(expression) do not.
		/// </summary>
		private bool IsCountQuery()
		{
			foreach (EvdeFen.Sql.SqlColumn col in statement.GetColumns ()) {
				if (col is EvdeFen.Sql.SqlFormulaColumn) {
					if ("COUNT".Equals (col.GetColumnName())) {
						if (((EvdeFen.Sql.SqlFormulaColumn)col).GetParameters ().Size () == 1) {
							EvdeFen.Sql.SqlExpression param = ((EvdeFen.Sql.SqlFormulaColumn)col).GetParameters ().Get (0);
							if (param is EvdeFen.Sql.SqlWildcardColumn) {
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public bool B(EvdeFen.Sql.SqlExpression expr)
		{
			return V (expr, 0, true, 0);
		}

		/// <summary>
		/// Walks the WHERE tree, collecting URL parameters and filter groups. It returns true only
		/// if every leaf could be translated. Each side of an AND takes a group of its own (nestLevel
		/// -1: the next new group). OR sides stay in the same group, so they are joined by OR in the
		/// service's filter syntax.
		/// </summary>
		public bool V(EvdeFen.Sql.SqlExpression expr, int nestLevel, bool supported, int depth)
		{
			bool filterable = pq.NA (table.GetExtraInfo ("OTHER:FILTERABLE"), true);
			if (!filterable) {
				return false;
			}
			if (expr is EvdeFen.Sql.SqlCondition) {
				EvdeFen.Sql.SqlCondition condExpr = (EvdeFen.Sql.SqlCondition)expr;
				EvdeFen.Sql.SqlLogicalOperator logicOp = condExpr.GetLogicOp ();
				bool parsedRight = false;
				bool parsedLeft = false;
				if (logicOp == EvdeFen.Sql.SqlLogicalOperator.And) {
					// The per-depth AND counter is keyed by operator name plus depth, e.g. "And2";
					// it no longer picks the groups (each side below takes a new one).
					if (nestLevels.ContainsKey (logicOp.ToString () + depth)) {
						nestLevel += (int)nestLevels.K (logicOp.ToString () + depth);
						nestLevels.B (logicOp.ToString () + depth, nestLevel);
					} else {
						nestLevels.B (logicOp.ToString () + depth, nestLevel + 1);
					}
				
					parsedRight = V (condExpr.GetRight (), -1, supported, depth + 1);
					parsedLeft = V(condExpr.GetLeft(), -1, supported, depth + 1);
				} else if (logicOp == EvdeFen.Sql.SqlLogicalOperator.Or) {
					// Under OR only plain criteria or further ORs keep support; a nested AND
					// inside an OR cannot be expressed as one group.
					orDepth++;
					nestLevel = nestLevel < 0 ? filterGroups.AF () : nestLevel;
					bool rightSupported = condExpr.GetRight () is EvdeFen.Sql.SqlCriteria ||
					                      (condExpr.GetRight() is EvdeFen.Sql.SqlCondition &&
						((EvdeFen.Sql.SqlCondition)condExpr.GetRight()).GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.Or);
					
					parsedRight = V (condExpr.GetRight (), nestLevel, (supported) ? rightSupported : false, depth + 1);
					
					bool leftSupported = condExpr.GetLeft () is EvdeFen.Sql.SqlCriteria ||
					(condExpr.GetLeft () is EvdeFen.Sql.SqlCondition && 
						((EvdeFen.Sql.SqlCondition)condExpr.GetLeft ()).GetLogicOp () == EvdeFen.Sql.SqlLogicalOperator.Or);
					
					parsedLeft = V (condExpr.GetLeft (), nestLevel, (supported) ? leftSupported : false, depth + 1);
					orDepth--;
				}
				return (parsedRight && parsedLeft);
			} else if (expr is EvdeFen.Sql.SqlConditionNot) {
				// A NOT is not sent (nor its keys taken): it is applied to the rows.
				return false;
			} else if (expr is EvdeFen.Sql.SqlConditionExists || 
				expr is EvdeFen.Sql.SqlConditionInSelect) {
				
				// Subqueries cannot be sent to the service.
				return false;
			} 
			else if (expr is EvdeFen.Sql.SqlCriteria) {
				EvdeFen.Sql.SqlCriteria crit = (EvdeFen.Sql.SqlCriteria)expr;
				rB left = new rB();
				rB right = new rB();
				string sqlOperator = crit.GetOperatorAsString();
				if (!supported ||
				    !eN.w (crit, ((SZ)left), ((SZ)right), columnResolver, crit.GetOperator (), "OTHER:INTERNALNAME")) {
					return false;
				}
				EvdeFen.Sql.ColumnInfo colInfo = left.O;
				
				string colName = GetParamName (colInfo);
				// Columns not marked filterable yield false without adding a parameter.
				if (colInfo != null && pq.NA (colInfo.GetExtraInfo ("OTHER:FILTERABLE"), false)) {
					string rightVal = "";
					// List operands such as IN are joined with commas, e.g. (1,2,3) becomes
					// "1,2,3".
					if (right.sE () == eN.mZ.List) {
						afe <string> rightOperand = right.sl ();
						for (int i = 0; i < rightOperand.AF (); i++) {
							string piece = rightOperand.Cg (i);
							// The service splits the list at commas, so a value holding one is not sent.
							if (piece != null && piece.Contains (",")) {
								return false;
							}
							if (pq.Lb(rightVal)) {
								rightVal += piece;
							} else {
								rightVal = rightVal + "," + piece;
							}
						}
					} else {
						// Data types 5 and 6 are reformatted as dates; see FormatDate.
						if (colInfo.GetDataType () == 5 ||
						    colInfo.GetDataType () == 6) {
							rightVal = FormatDate (right.j);
							// A date FormatDate can't read is not sent (it would go as "null"): the rows get it.
							if (rightVal == null && right.j != null) {
								return false;
							}
						} else {
							rightVal = right.j;
						}
					}
					// A key or input takes the path only from an equality that every row must meet.
					bool everyRow = orDepth == 0 && crit.GetOperator () == EvdeFen.Sql.ComparisonType.EQUAL;
					if (!everyRow && pq.NA (colInfo.GetExtraInfo ("OTHER:PATHPARAMETER"), false)) {
						throw ProviderErrors.i ("500", "The input column {0} takes only an equality joined by AND.", new object[]{ colInfo.GetColumnName () });
					}
					if (colInfo.GetIsKey () && everyRow) {
						string name = colInfo.GetExtraInfo ("OTHER:SELECTPARAM");
						// When an ItemId key has productSku as its select parameter, the resolved
						// parameter name is used instead.
						if (pq.Np (name, "productSku") && pq.Np(colInfo.GetColumnName(), "ItemId")) {
							name = colName;
						}
						keyParam = new UrlValue (name, rightVal);
						ctq.Add (keyParam);
					}
					if (everyRow) {
						urlParams.Add (new UrlValue (pq.yj (colName, "_", ""), rightVal, pq.Lx (left.j), sqlOperator));
					}
	
					AddFilter (nestLevel, new ColumnFilter (colInfo, rightVal, sqlOperator));
					return true;
				}
				
			}
			return false;
		}

		private void AddFilter(int nestLevel, ColumnFilter val)
		{
			// A negative index or one at or past the current count appends a new group, not one at
			// that index. Gaps in nesting levels therefore collapse.
			if (nestLevel < 0 || nestLevel >= filterGroups.AF()) {
				var group2 = new afe <ColumnFilter>();
				group2.Add(val);
				filterGroups.Add(group2);
			} else {
				afe <ColumnFilter> existingGroup = filterGroups.Cg (nestLevel);
				existingGroup.Add(val);
			}
		}

		private string GetParamName(EvdeFen.Sql.ColumnInfo col)
		{
			string result;
			if (statement is EvdeFen.Sql.SqlSelectStatement) {
				if (!pq.Lb( (((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:SELECTPARAM")))) {
					result = ((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:SELECTPARAM");
				} else {
					result = ((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:INTERNALNAME");
				}
			} else if (statement is EvdeFen.Sql.SqlDeleteStatement) {
				if (!pq.Lb( (((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:SELECTPARAM")))) {
					result = ((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:SELECTPARAM");
				} else {
					result = ((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:INTERNALNAME");
				}
			} else if (statement is EvdeFen.Sql.SqlUpdateStatement) {
				if (!pq.Lb( (((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:UPDATEPARAM")))) {
					result = ((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:UPDATEPARAM");
				} else {
					result = ((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:INTERNALNAME");
				}
			} else {
				result = ((EvdeFen.Sql.ColumnInfo)col).GetExtraInfo ("OTHER:INTERNALNAME");
			}
			return result;
		}

		/// <summary>
		/// Input shorter than 10 characters or that fails to parse gives null. Input longer than 12
		/// characters keeps the time, e.g. "2020-01-02 03:04" gives "2020-01-02 03:04:00".
		/// </summary>
		private string FormatDate(string v)
		{
			string result;
			if (v == null) {
				result = null;
			} else {
				result = null;
				if (v.Length >= 10) {
					mq date;
					try {
						date = mq.p(v).k(); 
					} catch(System.Exception) {
						return null;
					}
					if (v.Length > 12) {
						result = date.EH("yyyy-MM-dd HH:mm:ss");
					} else {
						result = date.EH("yyyy-MM-dd");
					}
				}
			}
			return result;
		}

		public bool B()
		{
			return pathLookup;
		}

		public string r()
		{
			return deleteId;
		}

		public UrlValue G()
		{
			return keyParam;
		}

		public afe <UrlValue> a()
		{
			return ctq;
		}

		public bool W(EvdeFen.Sql.SqlOrderSpec order)
		{
			return false;
		}

		private sealed class FilterBuilder
		{
			private aZm <string, string> operators;
			private afe <afe <ColumnFilter>> groups;
			public FilterBuilder(afe <afe <ColumnFilter>> filterGroups)
			{
				groups = filterGroups;
				InitOperators();
			}

			public string Build()
			{
				XGB builder = new XGB();
				for (int i = 0; i < groups.AF(); i++)
				{
					afe <ColumnFilter> group = groups.Cg(i);
					for (int j = 0; j < group.AF(); j++)
					{
						ColumnFilter filter = group.Cg(j);
						string value = null;
						EvdeFen.Sql.ColumnInfo column = filter.a();
						if (filter.L() != null)
						{
							// Values of data type 3 are sent as the store's 1 and 0.
							value = column.GetDataType() == 3 ? pq.yj(pq.yj(filter.L().ToLower(), "true", "1"), "false", "0") : filter.L();
						}
						string field = column.GetExtraInfo("OTHER:URLPARAMNAME");
						if (pq.Lb(field))
						{
							field = column.GetExtraInfo("OTHER:INTERNALNAME").ToLower();
						}
						string condition = null;
						string sqlOperator = filter.V();
						if (operators.ContainsKey(sqlOperator))
						{
							condition = operators.u(sqlOperator);
						} else if (sqlOperator.ToUpper().Equals("IS")) {
							// IS and IS NOT with a value fall back to eq and neq. When there is no
							// value they become null and notnull.
							condition = value==null ? operators.u("IS NULL") : operators.u("=");
						} else if (sqlOperator.ToUpper().Equals("IS NOT")) {
							condition = value==null ? operators.u("IS NOT NULL") : operators.u("!=");
						}
						if (condition != null)
						{
							// For LIKE, "*" is turned into an encoded "%", e.g. "ab*" is sent as
							// "ab%25".
							if (pq.Np(condition,"LIKE")) {
								value = pq.yj(value, "*", "%25");
							}
							if (builder.O() > 0)
							{
								builder.Hg("&");
							}
							
							builder.Hg("searchCriteria[filter_groups][").Hg(i).Hg("][filters][").Hg(j).Hg("][field]=").Hg(field).Hg("&");
							// A null value is sent as the literal text "null"; other values go
							// through pq.LQ.
							builder.Hg("searchCriteria[filter_groups][").Hg(i).Hg("][filters][").Hg(j).Hg("][value]=").Hg(value==null ? "null" : pq.LQ(value)).Hg("&");
							builder.Hg("searchCriteria[filter_groups][").Hg(i).Hg("][filters][").Hg(j).Hg("][condition_type]=").Hg(condition);
						}
					}
				}
				string query = builder.ToString();
				return query;
			}

			private void InitOperators()
			{
				operators = new aZm <string, string>();
				operators.q("=", "eq");
				operators.q("!=", "neq");
				operators.q("<>", "neq");
				operators.q(">", "gt");
				operators.q(">=", "gteq");
				operators.q("<", "lt");
				operators.q("<=", "lteq");
				operators.q("IS NULL", "null");
				operators.q("IS NOT NULL", "notnull");
				operators.q("LIKE", "like");
				operators.q("IN","in");
				operators.q("NOT IN","nin");
			}
		}
	}
}
