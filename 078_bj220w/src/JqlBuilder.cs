namespace bj220w
{
	/// <summary>
	/// Transforms a SQL statement into a JQL-specific search URL that most accurately queries the remote data. In many cases the constructed JQL statement is the optimal search and queries are often a 1:1 match of the input SQL statement.
	/// However, in some cases the input SQL may need to be transformed or division of responsibility may need to be made between JQL and local execution.
	/// </summary>
	internal class JqlBuilder : RequestBuilderBase
	{
		private const int DateDataType = 5;
		private const int TimestampDataType = 6;
		private const int StringDataType = 16;

		public bool cpx;
		private bool useSearchEndpoint;

		public override string fH()
		{
			string[] jqlPossibity = GetUrlTemplates(A); // Get the global lookup for the statements that include the name of the entity.
			BuildParameters();
			string search = qE.V(queryParameters, jqlPossibity, true);

			bool usePost = N();
			if (usePost)
			{
				postBody = BuildPostBody(queryParameters);
			}
			else
			{
				string sbParameters = qE.Ws(queryParameters);
				if (!gp.Va(sbParameters) && search.Contains("?"))
				{
					sbParameters = "&" + TextHelper.K(sbParameters, 1); // The URL already has parameters, so join with &
				}

				search += sbParameters;
			}

			string[] aurl = gp.ig(search, "?"); // Split the URL from its parameters
			search = gp.pa(aurl[0], "+", "%20"); // Encode the URL before the parameters first
			bool bHasParameters = aurl.Length == 2;

			if (bHasParameters)
			{
				string sParam = gp.pa(aurl[1], "%20", "+");
				sParam = gp.pa(sParam, "%2c", "%2C");
				sParam = gp.pa(sParam, ",", "%2C");
				search = search + "?" + sParam; // Put the parameters back on
			}

			return search; // Final constructed URL
		}

		public override void fW(EvdeFen.Sql.SqlStatement stmt)
		{
			// Depending on the FilterWithJQL setting, the driver either executes the Where clause on the JQL result set itself or else allows
			// the JQL search to perform the Where clause for it.
			if (filterWithJql)
			{
				jqlWhere = true;
				forceJqlWhere = true;
			}
			base.fW(stmt);
		}

		// The result column list, i.e. "SELECT col1,col2", becomes the list of requested fields
		public override void ff(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> cols)
		{
			TextBuilder bfields = new TextBuilder();
			NjI<string, bool> hUniqueValues = new NjI<string, bool>(); // Prevents the same column (as can happen wih JunctionColumns) from being added twice
			foreach (EvdeFen.Sql.SqlColumn col in cols)
			{
				if (col is EvdeFen.Sql.SqlGeneralColumn && !(col is EvdeFen.Sql.SqlWildcardColumn))
				{
					EvdeFen.Sql.ColumnInfo ci = qE.y(col.GetColumnName().ToLower(), F);
					string sColumnName = null;
					// In order of possibilities: custom field name, rest api lookup name, or pseudo column name
					if (!gp.Va(ci.GetExtraInfo("other:fieldName")))
					{
						sColumnName = ci.GetExtraInfo("other:fieldName");
					}
					else if (!gp.Va(ci.GetExtraInfo("other:urlname")))
					{
						sColumnName = ci.GetExtraInfo("other:urlname");
					}
					else if (gp.vb(ci.GetExtraInfo("IsPseudoColumn"), false))
					{
						sColumnName = ci.GetColumnName();
					}
					if (!gp.Va(sColumnName))
					{
						// Don't include the same field twice as can happen with JunctionColumns
						if (!hUniqueValues.ContainsKey(sColumnName))
						{
							bfields.WH(hUniqueValues.N() != 0 ? "," + sColumnName : sColumnName);
							hUniqueValues.eZ(sColumnName, true);
						}
					}
				}
			}
			fieldList = bfields.ToString();
		}

		// The OrderBy is only sent to the server for columns that support server side ordering
		public override bool fj(EvdeFen.Sql.SqlOrderSpec ordSpec)
		{
			EvdeFen.Sql.ColumnInfo ci = qE.y(ordSpec.GetResolvedColumnName(), F);
			// An alias or a position names no column here: the rows are sorted by it once they have come.
			bool bServerSideOrderBy = ci != null && gp.vb(ci.GetExtraInfo("other:serversideOrderBy"), false);
			if (bServerSideOrderBy)
			{
				bool bIsFirst = orderBy.K() <= 0;
				if (!bIsFirst)
				{
					orderBy.WH(", ");
				}
				string sortOrder = ordSpec.GetOrder() == EvdeFen.Sql.SortOrder.Asc ? "ASC" : "DESC";
				if (!gp.Va(ci.GetExtraInfo("other:customFieldType")))
				{
					orderBy.WH(ci.GetExtraInfo("other:cfclause")).WH(" ").WH(sortOrder);
				}
				else if (!gp.Va(ci.GetExtraInfo("other:urlname")))
				{
					orderBy.WH(ci.GetExtraInfo("other:urlname")).WH(" ").WH(sortOrder);
				}
				if (bIsFirst && orderBy.K() > 0)
				{
					orderBy.cl(0, "ORDER BY ");
				}
			}
			return bServerSideOrderBy;
		}

		/// <summary>
		/// Build the JQL recursively
		/// </summary>
		private string BuildJql(EvdeFen.Sql.SqlExpression condExpr, bool bIsParentExprInverted)
		{
			if (condExpr is EvdeFen.Sql.SqlCondition)
			{
				string left, right;
				left = BuildJql(((EvdeFen.Sql.SqlCondition)condExpr).GetLeft(), bIsParentExprInverted);
				right = BuildJql(((EvdeFen.Sql.SqlCondition)condExpr).GetRight(), bIsParentExprInverted);

				if (!gp.Va(left) && !gp.Va(right))
				{
					return ("(" + left + " " + qE.WF((EvdeFen.Sql.SqlCondition)condExpr).ToUpper() + " " + right + ")");
				}
				else if (!gp.Va(left) && ((EvdeFen.Sql.SqlCondition)condExpr).GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
				{
					return ("(" + left + ")");
				}
				else if (!gp.Va(right) && ((EvdeFen.Sql.SqlCondition)condExpr).GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
				{
					return ("(" + right + ")");
				}
			}
			else if (condExpr is EvdeFen.Sql.SqlConditionNot)
			{
				// JQL doesn't support NOT in the WHERE: a NOT LIKE is built as inverted (!~), any other NOT is handled locally
				if (((EvdeFen.Sql.SqlConditionNot)condExpr).GetCondition() is EvdeFen.Sql.SqlCriteria && ((EvdeFen.Sql.SqlCriteria)((EvdeFen.Sql.SqlConditionNot)condExpr).GetCondition()).GetOperator() == EvdeFen.Sql.ComparisonType.LIKE)
				{
					return BuildJql(((EvdeFen.Sql.SqlConditionNot)condExpr).GetCondition(), true);
				}
			}
			else
			{
				// Process the individual condition
				EvdeFen.Sql.SqlCriteria sqlCriteria = ((EvdeFen.Sql.SqlCriteria)condExpr);
				EvdeFen.Sql.ComparisonType enumOperator = sqlCriteria.GetOperator();
				pg qCol = new pg(), qVal = new pg();
				if (qE.j(sqlCriteria, qCol, qVal, F, enumOperator, "other:internalname"))
				{
					string sFieldName = qCol.xo();
					EvdeFen.Sql.ColumnInfo ci = qE.y(sFieldName, F);
					bool bJQLSupports = false; // by default does not support JQL

					if (qCol.t.GetExtraInfo("other:supportedoperators") != null)
					{
						string param = gp.pa(qCol.t.GetExtraInfo("other:supportedoperators"), " ", "_"); // spaces cannot be included in URL params (e.g. != operator)
						bJQLSupports = qE.Hv(param, enumOperator);
					}

					if (bJQLSupports)
					{
						string sFilterValue = qVal.xo();
						bool bIsList = false;
						if (enumOperator == EvdeFen.Sql.ComparisonType.IN || enumOperator == EvdeFen.Sql.ComparisonType.NOT_IN)
						{
							bIsList = true;
							sFilterValue = BuildValueList(qCol, qVal);
						}

						if (gp.vb(ci.GetExtraInfo("other:mirror"), false))
						{
							queryParameters.Add(new gT(gp.Vy(sFieldName), sFilterValue)); // Mirrored fields go to the parameters instead of the JQL
							return "";
						}

						if (RequiresLocalFilter(ci, enumOperator))
						{
							cls.Add(new Ojj(ConditionMarkers.f, EvdeFen.Sql.OperationRank.Where));
						}
						// This is a JQL-supported condition
						return BuildCondition(enumOperator, bIsParentExprInverted, sFilterValue, bIsList, sFieldName, EvdeFen.Sql.SqlCriteria.GetOperatorAsString(enumOperator), ci);
					}
				}
			}

			// This is not a JQL-supported condition
			cls.Add(new Ojj(condExpr, EvdeFen.Sql.OperationRank.Where));
			return ""; // Handled locally
		}

		/// <summary>
		/// Returns true if the condition expression is handled entirely by JQL.
		/// </summary>
		public override bool BP(EvdeFen.Sql.SqlExpression condExpr, VBA<NZL> subConditions, bool bIsParentExprInverted)
		{
			if (jqlWhere || forceJqlWhere)
			{
				jqlBuilder.WH(BuildJql(condExpr, bIsParentExprInverted));
				SnapshotEnumerator<Ojj> ienu = cls.X();
				while (ienu.MoveNext())
				{
					if (ienu.get_Current().K == EvdeFen.Sql.OperationRank.Where)
					{
						return false; // Has local WHERE segment
					}
				}
				return true; // No local execution for WHERE segment.
			}
			else
			{
				return base.BP(condExpr, subConditions, bIsParentExprInverted);
			}
		}

		/// <summary>
		/// This overload of the method is used exclusively for HAVING clause conditions
		/// </summary>
		public override void fR(EvdeFen.Sql.SqlCondition condExpr)
		{
			cls.Add(new Ojj(condExpr, EvdeFen.Sql.OperationRank.Where));
		}

		/// <summary>
		/// If the condition can be supported by JQL, it is added to the request and true is returned.
		/// If the condition isn't supported by JQL, false is returned which prompts the driver to evaluate the condition locally.
		/// </summary>
		public override bool P(EvdeFen.Sql.ComparisonType cmpType, pg q, pg qv, bool invert, EvdeFen.Sql.SqlExpression sqlexpr)
		{
			bool bFilterIsMirrored = gp.vb(q.t.GetExtraInfo("other:mirror"), false);
			if (bFilterIsMirrored)
			{
				clp.eZ(q.t.GetColumnName().ToLower(), new NZL(q.F, qv.F, cmpType, q.t));
			}

			bool bool3 = AddFilterParameter(cmpType, q, qv, invert, sqlexpr);

			return bool3;
		}

		private bool AddFilterParameter(EvdeFen.Sql.ComparisonType cmpType, pg q, pg qv, bool invert, EvdeFen.Sql.SqlExpression sqlexpr)
		{
			string sFilterValue = qv.xo();
			if (cmpType == EvdeFen.Sql.ComparisonType.IN || cmpType == EvdeFen.Sql.ComparisonType.NOT_IN)
			{
				sFilterValue = BuildValueList(q, qv);
			}

			string field = q.xo();
			string _filterType = new EvdeFen.Sql.SqlCriteria(null, cmpType, null).GetOperatorAsString();
			// Needed to lookup column types. The parsed field can be different than the column name for JQL
			EvdeFen.Sql.ColumnInfo ci = qE.y(field, F);
			bool bIsQueryParameter = gp.vb(ci.GetExtraInfo("other:isQueryParameter"), false);

			bool bJQLSupports = false; // by default does not support

			if (q.t.GetExtraInfo("other:supportedoperators") != null)
			{
				string param = gp.pa(q.t.GetExtraInfo("other:supportedoperators"), " ", "_"); // spaces cannot be included in URL params (e.g. != operator)
				bJQLSupports = qE.Hv(param, cmpType);
			}

			// For INSERT, UPDATE or DELETE only key filters are passed as parameters
			if (M != EvdeFen.Sql.StatementType.SELECT)
			{
				bool bAllowFilters = cmpType == EvdeFen.Sql.ComparisonType.EQUAL && (ci.GetIsKey() || gp.vb(q.xg().GetExtraInfo("other:isCUDFilter"), false));
				if (bAllowFilters)
				{
					string sParameter = gp.vf(ci.GetExtraInfo("other:cudParameterName"), field);
					queryParameters.Add(new gT(sParameter, sFilterValue, _filterType));
				}

				return bAllowFilters;
			}

			if (bJQLSupports)
			{
				if (bIsQueryParameter)
				{
					queryParameters.Add(new gT("query", sFilterValue, _filterType));
				}
				else
				{
					isSingleEntity |= (ci.GetIsKey() || gp.vb(q.xg().GetExtraInfo("other:isSingleEntityFilter"), false)) && !IsFilterAllowed(field);
					string sParam = GetUrlParameterName(ci);

					if (gp.vS(A, "Groups"))
					{
						if (cmpType == EvdeFen.Sql.ComparisonType.NOT_EQUAL)
						{
							sParam = "exclude";
						}
						else if (cmpType == EvdeFen.Sql.ComparisonType.CONTAINS && invert)
						{
							return false;
						}
					}

					if (gp.vS(A, "Users") && (gp.vS(field, "GroupName") || gp.vS(field, "GroupId")))
					{
						g = "/json/values"; // User search within a group uses a different path
					}

					// JQL only allows EQUAL for an IssueId or IssueKey condition
					if ((gp.vS(field, "IssueId") || gp.vS(field, "IssueKey")) && cmpType == EvdeFen.Sql.ComparisonType.EQUAL)
					{
						queryParameters.Add(new gT(field, sFilterValue, _filterType));
					}
					else
					{
						queryParameters.Add(new gT(sParam, sFilterValue, _filterType));
					}
				}

				// This filter has been added to the URL. If it needs to be done again locally, because the column doesn't allow for exact matches,
				// it is also added to the local filters.
				bool bAddFilter = RequiresLocalFilter(ci, cmpType);
				if (bAddFilter)
				{
					cls.Add(new Ojj(ConditionMarkers.f, EvdeFen.Sql.OperationRank.Where));
				}

				return !bAddFilter;
			}

			// This is not a JQL-supported condition
			cls.Add(new Ojj(sqlexpr, EvdeFen.Sql.OperationRank.Where));

			return false; // Not supported by JQL
		}

		/// <summary>
		/// Creates the IN statement value where a column has a list of values.
		/// </summary>
		private string BuildValueList(pg field, pg value)
		{
			TextBuilder sb = new TextBuilder("(");
			for (int i = 0; i < value.xB().cR(); i++)
			{
				string str = value.xB().uH(i);

				if (filterWithJql && (gp.vS("key", field.t.GetColumnName()) || gp.vS("id", field.t.GetColumnName())))
				{
					str = str.ToLower();
				}

				if (i > 0)
				{
					sb.WH(",");
				}

				if (field.xg().GetDataType() == StringDataType)
				{
					sb.WH("\"").WH(str).WH("\"");
				}
				else
				{
					sb.WH(str);
				}
			}

			sb.WH(")");
			string filterValue = sb.ToString();
			return filterValue;
		}

		private bool RequiresLocalFilter(EvdeFen.Sql.ColumnInfo ci, EvdeFen.Sql.ComparisonType cmpType)
		{
			bool forceExec = gp.vb(ci.GetExtraInfo("other:forceExecModel"), false) || cmpType == EvdeFen.Sql.ComparisonType.LIKE;
			return forceExec;
		}

		private string BuildCondition(EvdeFen.Sql.ComparisonType cmpType, bool bIsInverted, string value, bool bIsList, string column, string _filterType, EvdeFen.Sql.ColumnInfo ci)
		{
			TextBuilder jql = new TextBuilder();
			if (bIsInverted && gp.vS(_filterType, "LIKE"))
			{
				_filterType = "NOT LIKE";
			}

			if (gp.vS(column, "jql") && cmpType == EvdeFen.Sql.ComparisonType.EQUAL)
			{
				jql.WH(value);
			}
			else
			{
				if (cmpType == EvdeFen.Sql.ComparisonType.LIKE)
				{
					// Strip leading wildcards
					while (value.StartsWith("%") && value.Length > 1)
					{
						value = TextHelper.K(value, 1);
					}

					value = EscapeJqlText(value);
					value = gp.pa(gp.pa(value, "_", "?"), "%", "*"); // Replace % with asterisk
					if (!value.EndsWith("*"))
					{
						value += "*";
					}
					if (HasNonAscii(value))
					{
						value = gp.pa(value, "*", "\\u005c*");
						value = EscapeJqlText(value);
					}
				}

				int dataType = ci.GetDataType();
				if (!gp.Va(ci.GetExtraInfo("other:urltype"))) // Always prefer urltype
				{
					dataType = VOW.J(ci.GetExtraInfo("other:urltype"));
				}

				if (dataType == TimestampDataType
					&& cmpType != EvdeFen.Sql.ComparisonType.IS
					&& cmpType != EvdeFen.Sql.ComparisonType.IS_NOT)
				{
					if (cmpType != EvdeFen.Sql.ComparisonType.NOT_IN && cmpType != EvdeFen.Sql.ComparisonType.IN)
					{
						up date = up.z(value, timeZone);
						bool bForceExec = gp.vb(ci.GetExtraInfo("other:forceExecModel"), false);
						if ((cmpType == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL || cmpType == EvdeFen.Sql.ComparisonType.SMALLER) && bForceExec)
						{
							date.S(1); // next day
						}
						else if ((cmpType == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL || cmpType == EvdeFen.Sql.ComparisonType.BIGGER) && bForceExec)
						{
							date.S(-1); // prev day
						}
						else if (cmpType == EvdeFen.Sql.ComparisonType.EQUAL)
						{
							// Equality on a timestamp is turned into a range
							date.S(-1); // prev day
							string prevDate = date.vR("yyyy-MM-dd HH:mm");
							jql.WH("(").WH(GetJqlFieldName(ci)).WH(" ").WH(ToJqlOperator(">")).WH(" \"").WH(prevDate).WH("\"").WH(" AND ");
							date.S(2); // next day
							string nextDate = date.vR("yyyy-MM-dd HH:mm");
							jql.WH(GetJqlFieldName(ci)).WH(" ").WH(ToJqlOperator("<")).WH(" \"").WH(nextDate).WH("\")");
							return jql.ToString();
						}

						value = date.vR("yyyy-MM-dd HH:mm");
					}
					else
					{
						value = FormatDateList(value, false);
					}
				}
				else if (dataType == DateDataType
					&& cmpType != EvdeFen.Sql.ComparisonType.IS
					&& cmpType != EvdeFen.Sql.ComparisonType.IS_NOT)
				{
					if (cmpType != EvdeFen.Sql.ComparisonType.NOT_IN && cmpType != EvdeFen.Sql.ComparisonType.IN)
					{
						value = up.r(value, false, true).vR("yyyy-MM-dd"); // Date only, no local time conversion
					}
					else
					{
						value = FormatDateList(value, true);
					}
				}

				if (!bIsList && (dataType == StringDataType || dataType == DateDataType || dataType == TimestampDataType))
				{
					if (value == null)
					{
						value = "NULL";
					}
					else
					{
						value = "\"" + value + "\"";
					}
				}

				jql.WH(GetJqlFieldName(ci)).WH(" ").WH(ToJqlOperator(_filterType)).WH(" ").WH(gp.Va(value) ? "NULL" : value);
			}

			return jql.ToString();
		}

		public bool N()
		{
			// Issue searches are sent as POST when the query would be too long for a URL
			if (gp.vS(A, "Issues") || useSearchEndpoint)
			{
				if (qE.Ws(queryParameters).Length > 5000)
				{
					return true;
				}

				if (postWhenManyColumns)
				{
					return clo.GetColumns().Size() > 30;
				}

				return false;
			}

			return false;
		}

		private static OyI CreateJsonBody(string table, bool useAccountIds)
		{
			OyI idrjr = new OyI();
			if (gp.vS(table, "ProjectVersions"))
			{
				idrjr.X("ProjectId");
				idrjr.X("ProjectKey");

				VBA<string> projectKeyNames = new VBA<string>();
				projectKeyNames.Add("projectKey");
				idrjr.e.eZ("projectid", projectKeyNames);

				VBA<string> projectIdNames = new VBA<string>();
				projectIdNames.Add("projectId");
				idrjr.e.eZ("projectkey", projectIdNames);
			}
			else if (gp.vS(table, "projectcomponents"))
			{
				idrjr.X("ProjectKey");
			}
			else if (gp.vS(table, "sprints"))
			{
				idrjr.X("OriginBoardId");
			}
			else if (gp.vS(table, "projects"))
			{
				idrjr.X("Key");
				idrjr.X("Name");
				if (useAccountIds)
				{
					idrjr.X("LeadAccountId");
				}
				else
				{
					idrjr.X("LeadAccountName");
				}

				idrjr.X("ProjectTypeKey");
			}

			return idrjr;
		}

		/// <summary>
		/// Converts LIKE operators to JQL operators. All other operators are the same between JQL and SQL.
		/// </summary>
		private string ToJqlOperator(string lqlop)
		{
			string result;
			if (gp.vS(lqlop, "LIKE"))
			{
				result = "~";
			}
			else if (gp.vS(lqlop, "NOT LIKE"))
			{
				result = "!~";
			}
			else
			{
				result = lqlop;
			}

			return result;
		}

		/// <summary>
		/// Checks whether a column based filter may be applied without identifying a single entity.
		/// </summary>
		private bool IsFilterAllowed(string columnName)
		{
			if (gp.vS("roles", A) || gp.vS("projectroles", A))
			{
				return true;
			}
			if (gp.vS("projectcomponents", A) && !gp.vS(columnName, "id"))
			{
				return true;
			}
			if (gp.vS("projectversions", A) && !gp.vS(columnName, "id"))
			{
				return true;
			}
			if (gp.vS("boardsprints", A) && !gp.vS(columnName, "id"))
			{
				return true;
			}
			if (gp.vS("sprintissues", A) && !gp.vS(columnName, "id"))
			{
				return true;
			}
			if (gp.vS("boardissues", A) && !gp.vS(columnName, "id"))
			{
				return true;
			}
			if (gp.vS("comments", A) && gp.vS(columnName, "issueid"))
			{
				return true;
			}
			if (gp.vS("worklogs", A) && gp.vS(columnName, "issueid"))
			{
				return true;
			}

			bool bAllowFilter = gp.vS("epics", A) && gp.vS(columnName, "boardid");
			return bAllowFilter;
		}

		private void BuildParameters()
		{
			// For SELECT statements, compile the JQL
			if (M == EvdeFen.Sql.StatementType.SELECT)
			{
				if (filterWithJql)
				{
					AddTableFilter(jqlBuilder);
					string nGetSearchFilter = jqlBuilder.ToString().ToUpper();
					if (!nGetSearchFilter.Contains(" ORDER BY"))
					{
						string jqlDerivedOrder = orderBy.ToString();
						if (defaultOrderById && gp.Va(jqlDerivedOrder))
						{
							jqlBuilder.WH(" ").WH("ORDER BY id ASC");
						}
						else if (!gp.Va(jqlDerivedOrder))
						{
							jqlBuilder.WH(" ").WH(jqlDerivedOrder);
						}
					}

					if (jqlBuilder.K() > 0)
					{
						queryParameters.Add(new gT("jql", jqlBuilder.ToString()));
					}

					if (gp.vS(A, "issues") || useSearchEndpoint || gp.vS(A, "SprintIssues") || gp.vS(A, "BoardIssues"))
					{
						filterWithJql = false;
						queryParameters.Add(new gT("fields", fieldList));
					}
				}

				if (gp.vS(A, "Groups"))
				{
					queryParameters.Add(new gT("maxResults", "1000"));
				}
				else
				{
					string sMaxResults = "maxResults";
					string sStartPos = "startAt";
					if (gp.vS(A, "Audit"))
					{
						sMaxResults = "limit";
						sStartPos = "offset";
					}

					queryParameters.Add(new gT(sMaxResults, string.Concat(T)));
					queryParameters.Add(new gT(sStartPos, L));
				}
			}
			else // UPDATE, DELETE, and INSERT
			{
				BuildBodyColumns(M == EvdeFen.Sql.StatementType.INSERT);
			}

			if (M == EvdeFen.Sql.StatementType.SELECT && gp.vS(A, "users"))
			{
				if (!HasParameter("groupname") && !HasParameter("groupId"))
				{
					if (!HasParameter("username") && !cpx)
					{
						queryParameters.Add(new gT("username", "."));
					}
				}
				else
				{
					RemoveParameter("username");
				}
			}

			if (!notifyUsers)
			{
				if (M == EvdeFen.Sql.StatementType.UPDATE && gp.vS(A, "Issues") || M != EvdeFen.Sql.StatementType.SELECT && gp.vS(A, "Worklogs"))
				{
					queryParameters.Add(new gT("notifyUsers", "false"));
				}
			}
		}

		private void AddTableFilter(TextBuilder jql)
		{
			string ffsql;
			if (gp.vS(A, "Attachments"))
			{
				ffsql = "attachments IS NOT EMPTY";
			}
			else if (gp.vS(A, "Worklogs"))
			{
				ffsql = "timespent IS NOT EMPTY";
			}
			else if (gp.vS(A, "IssueAffectedVersions"))
			{
				ffsql = "affectedVersion IS NOT EMPTY";
			}
			else if (gp.vS(A, "IssueComponents"))
			{
				ffsql = "component IS NOT EMPTY";
			}
			else if (gp.vS(A, "IssueSubtasks"))
			{
				ffsql = "issuetype NOT IN subtaskIssueTypes()";
			}
			else if (gp.vS(A, "IssueFixVersions"))
			{
				ffsql = "fixVersion is not EMPTY";
			}
			else
			{
				return;
			}

			if (jql.K() > 0)
			{
				jql.cl(0, "(").WH(") AND ").WH(ffsql);
			}
			else
			{
				jql.WH(ffsql);
			}
		}

		/// <summary>
		/// Looks up the URL templates for the given table, falling back to the search URL.
		/// </summary>
		private string[] GetUrlTemplates(string fieldNames)
		{
			bool bPopulateCondition = queryParameters.cR() != 0 || clp.N() != 0;
			OyD uriTemplates = new OyD();
			uriTemplates.V(cpx, bPopulateCondition);

			NjI<EvdeFen.Sql.StatementType, string[]> urlsForTable = uriTemplates.a.F(fieldNames.ToLower());
			if (urlsForTable == null)
			{
				if (useSearchEndpoint)
				{
					string[] result = { "search" };
					return result;
				}

				string[] result2 = { "search?fields=" + fieldNames + "," + fieldList };
				return result2;
			}

			return urlsForTable.F(M);
		}

		private string EscapeJqlText(string text)
		{
			TextBuilder sb = new TextBuilder();
			foreach (char ch in text.ToCharArray())
			{
				switch (ch)
				{
					case '+': sb.WH("\\u002b"); break;
					case '-': sb.WH("\\u00ad"); break;
					case '&': sb.WH("\\u0026"); break;
					case '!': sb.WH("\\u0021"); break;
					case '(': sb.WH("\\u0028"); break;
					case ')': sb.WH("\\u0029"); break;
					case '{': sb.WH("\\u007b"); break;
					case '}': sb.WH("\\u007d"); break;
					case '[': sb.WH("\\u005b"); break;
					case ']': sb.WH("\\u005d"); break;
					case '^': sb.WH("\\u005e"); break;
					case '~': sb.WH("\\u007e"); break;
					case '*': sb.WH("\\u002a"); break;
					case '?': sb.WH("\\u003f"); break;
					case '"': sb.WH("\\u0022"); break;
					case '/': sb.WH("\\u002f"); break;
					case ':': sb.WH("\\u003a"); break;
					default: sb.WH(ch); break;
				}
			}
			return sb.ToString();
		}

		private bool HasParameter(string name)
		{
			if (queryParameters != null && queryParameters.cR() > 0)
			{
				SnapshotEnumerator<gT> ienu = queryParameters.X();
				while (ienu.MoveNext())
				{
					if (gp.vS(ienu.get_Current().s, name))
					{
						return true;
					}
				}
			}
			return false;
		}

		private void RemoveParameter(string name)
		{
			if (queryParameters != null && queryParameters.cR() > 0)
			{
				for (int i = 0; i < queryParameters.cR(); i++)
				{
					if (gp.vS(queryParameters.uH(i).s, name))
					{
						queryParameters.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// Collects the column values for INSERT, UPDATE and DELETE statements.
		/// </summary>
		private void BuildBodyColumns(bool bIsInsert)
		{
			if (columns == null)
			{
				columns = clo.GetColumns();
			}

			OyI jsrgn = CreateJsonBody(A, cpx);

			foreach (EvdeFen.Sql.SqlColumn scol in columns)
			{
				pg qvar = new pg();
				qE.m((EvdeFen.Sql.SqlValueExpression)scol.GetValueExpr(), qvar);

				JqlBuilder.Ua hax = new JqlBuilder.Ua();
				EvdeFen.Sql.ColumnInfo ci = F.U(scol.GetColumnName());
				hax.C = ci;

				if (IsIssueIdentifierColumn(clo.GetTableName(), ci.GetColumnName()) && !gp.Va(qvar.F))
				{
					queryParameters.Add(new gT(ci.GetColumnName(), qvar.F)); // Issue identifiers go straight to the parameters
				}
				else if (!ci.GetIsReadonly())
				{
					if (gp.vS(A, "sprints") && M == EvdeFen.Sql.StatementType.INSERT && gp.vS("State", ci.GetColumnName()))
					{
						continue;
					}
					if (ci.GetDataType() == TimestampDataType && !gp.Va(qvar.F))
					{
						if (gp.vS(A, "worklogs") && gp.vS(ci.GetColumnName(), "Started") || gp.vS(A, "sprints") || gp.vS(ci.GetExtraInfo("other:customFieldType"), "datetime"))
						{
							up dat = up.r(qvar.F, false, true);

							string fmtdate = dat.vR("");
							if (TextHelper.K(fmtdate, fmtdate.Length - 4).Contains(":")) // Remove the colon from the time zone offset
							{
								fmtdate = TextHelper.w(fmtdate, 0, fmtdate.LastIndexOf(":")) + TextHelper.K(fmtdate, fmtdate.LastIndexOf(":") + 1);
							}

							qvar.F = fmtdate;
						}
						else
						{
							up dat = up.z(qvar.F, timeZone);
							qvar.F = dat.vR("yyyy-MM-dd HH:mm");
						}
					}

					jsrgn.U(ci.GetColumnName());

					if (!gp.Va(qvar.F) || !bIsInsert)
					{
						hax.t(qvar.F);
						j.Add(hax);
					}
				}
			}

			if (M == EvdeFen.Sql.StatementType.INSERT)
			{
				jsrgn.Q();
			}
		}

		private bool IsIssueIdentifierColumn(string tableName, string colName)
		{
			bool r;
			if (gp.vS(tableName, "comments") || gp.vS(tableName, "worklogs") || gp.vS(tableName, "issuefixversions") || gp.vS(tableName, "attachments"))
			{
				r = gp.vS(colName, "issueId") || gp.vS(colName, "issuekey");
			}
			else
			{
				r = false;
			}

			return r;
		}

		private string FormatDateList(string ts, bool bDateOnly)
		{
			ts = TrimQuotes(ts);
			ts = TrimParentheses(ts);
			TextBuilder fEj = new TextBuilder();
			if (ts.Contains(","))
			{
				fEj.WH("(\"");
				string[] unwrappedArr = TextHelper.L(ts, ",");
				bool bFirstElement = true;
				foreach (string element in unwrappedArr)
				{
					string uql = TrimQuotes(element);
					if (!bFirstElement)
					{
						fEj.WH(",\"");
					}
					if (bDateOnly)
					{
						uql = up.r(uql, false, true).vR("yyyy-MM-dd");
					}
					else
					{
						uql = up.z(uql, timeZone).vR("yyyy-MM-dd HH:mm");
					}
					fEj.WH(uql).WH("\"");
					bFirstElement = false;
				}
				ts = fEj.WH(")").ToString();
			}

			return ts;
		}

		// Remove the string wrapping quotes if they exist
		private string TrimQuotes(string ts)
		{
			if (ts.StartsWith("\"") && ts.EndsWith("\""))
			{
				ts = TextHelper.w(ts, 1, ts.Length - 1);
			}

			return ts;
		}

		// Remove the wrapping parentheses if they exist
		private string TrimParentheses(string ts)
		{
			if (ts.StartsWith("(") && ts.EndsWith(")"))
			{
				ts = TextHelper.w(ts, 1, ts.Length - 1);
			}

			return ts;
		}

		private string GetJqlFieldName(EvdeFen.Sql.ColumnInfo ci)
		{
			string field;
			// field can actually be the JQL function
			if (!gp.Va(ci.GetExtraInfo("other:cfclause")))
			{
				field = ci.GetExtraInfo("other:cfclause");
			}
			else if (!gp.Va(ci.GetExtraInfo("other:urlname")))
			{
				field = ci.GetExtraInfo("other:urlname");
			}
			else
			{
				field = ci.GetColumnName();
			}

			return field;
		}

		private string GetUrlParameterName(EvdeFen.Sql.ColumnInfo ci)
		{
			return !gp.Va(ci.GetExtraInfo("other:urlname")) ? ci.GetExtraInfo("other:urlname") : ci.GetColumnName();
		}

		private string BuildPostBody(VBA<gT> parameters)
		{
			JsonRequestBody lngz = new JsonRequestBody();
			SnapshotEnumerator<gT> ienu = parameters.X();
			while (ienu.MoveNext())
			{
				gT param = ienu.get_Current();
				string name = param.s;
				string value = param.V;
				if (gp.vS(name, "fields"))
				{
					value = ToJsonArray(value);
					lngz.N("/JSON/" + name, value, Op.i);
				}
				else if (gp.vS(name, "maxResults") || gp.vS(name, "startAt"))
				{
					lngz.N("/JSON/" + name, value, Op.x);
				}
				else
				{
					lngz.N("/JSON/" + name, value, Op.A);
				}
			}

			return lngz.ToString();
		}

		private string ToJsonArray(string value)
		{
			string fv = "[\"" + value + "\"]";
			fv = fv.Replace(",", "\",\"");

			return fv;
		}

		private bool HasNonAscii(string name)
		{
			if (name == null)
			{
				return false;
			}

			for (int i = 0; i < name.Length; ++i)
			{
				if (char.ConvertToUtf32(name, i) >= 128)
				{
					return true;
				}
			}

			return false;
		}

		public bool E()
		{
			return useSearchEndpoint;
		}

		public bool b()
		{
			return filterWithJql;
		}

		public bool p()
		{
			return isSingleEntity;
		}

		public string w()
		{
			return postBody;
		}

		public void VV(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> _c)
		{
			columns = _c;
		}

		public void VB(bool b)
		{
			useSearchEndpoint = b;
		}

		public void Vm(bool b)
		{
			filterWithJql = b;
		}

		public void Vr(bool b)
		{
			postWhenManyColumns = b;
		}

		public void Vu(bool b)
		{
			notifyUsers = b;
		}

		public void Vg(bool b)
		{
			forceJqlWhere = b;
		}

		public void Vi(string b)
		{
			timeZone = b;
		}

		public void Vf(bool b)
		{
			defaultOrderById = b;
		}

		private bool notifyUsers = true;
		public VBA<JqlBuilder.Ua> j = new VBA<JqlBuilder.Ua>();
		protected internal string g = "";
		private readonly VBA<gT> queryParameters = new VBA<gT>();
		private bool isSingleEntity = false;
		private bool filterWithJql = false;
		private bool postWhenManyColumns = false;
		private string postBody = "";
		private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = null;
		private bool jqlWhere = false;
		private readonly TextBuilder jqlBuilder = new TextBuilder();
		private string fieldList = null;
		private bool forceJqlWhere = false;
		private readonly TextBuilder orderBy = new TextBuilder();
		private string timeZone = "GMT";
		private bool defaultOrderById = true;

		public sealed class Ua
		{
			public void t(string value)
			{
				if (C != null && C.GetDataType() == 3)
				{
					value = gp.Vy(value);
				}
				g = value;
			}

			public EvdeFen.Sql.ColumnInfo C = null;
			public string g = "";
		}
	}
}
