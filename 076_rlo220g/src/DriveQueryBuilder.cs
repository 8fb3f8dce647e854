/*
 * Turns a parsed SQL statement's WHERE tree into a Google Drive query string and reports which
 * parts can be sent to the server. BuildFilter walks the criteria recursively. It writes
 * translatable comparisons, records each leaf it cannot translate in clientFilters and clears
 * fullySupported. U builds the final text and puts a mime-type group in front, chosen by table
 * name or by the value set through o. ce and ca only probe support, building into builders they
 * discard.
 */
using System;
using EvdeFen;
using EvdeFen.Sql;

namespace rlo220g
{
	internal class DriveQueryBuilder : IQueryCapabilities
	{
		private StatementColumns columns;

		private SqlStatement statement;

		/// <summary>
		/// Used by U only for tables other than photos and videos; null leaves the mime-type term
		/// out.
		/// </summary>
		private string mimeType = null;

		/// <summary>
		/// Set when a TeamDriveId criterion is met; that criterion's value is kept here instead of
		/// being written into the query.
		/// </summary>
		private bool hasTeamDriveId = false;

		/// <summary>
		/// Starts true and is only ever cleared, never reset, so once any ce or U call meets an
		/// untranslatable part this instance keeps reporting false.
		/// </summary>
		private bool fullySupported = true;

		/// <summary>
		/// Only grows: each call to U or ce over the same tree appends its rejected criteria again.
		/// </summary>
		private PIQ<RejectedCondition> clientFilters = new PIQ<RejectedCondition>();

		private string teamDriveId;

		public void F(StatementColumns value)
		{
			columns = value;
		}

		public void m(SqlStatement value)
		{
			statement = value;
		}

		public void o(string value)
		{
			mimeType = value;
		}

		/// <summary>
		/// An absent WHERE leaves the filter empty. The filter is joined with " and " only when
		/// nonempty, so mimeType "text/plain" and filter X give "(mimeType='text/plain') and X".
		/// With no mimeType and no criteria the result is the empty string.
		/// </summary>
		public string U()
		{
			TextBuilder filter = new TextBuilder();
			if (statement.GetCriteria() != null)
			{
				BuildFilter(statement.GetCriteria(), filter, false);
			}
			string query;
			// Table names are lower-cased before comparing, so photos and videos match in any
			// case; these two tables ignore mimeType.
			if (statement.GetTableName().ToLower().Equals("photos"))
			{
				string[] mime = new string[3] { "image/gif", "image/jpeg", "image/png" };
				query = BuildMimeTypeFilter("application/vnd.google-apps.photo", mime) + ((filter.W() == 0) ? "" : (" and " + filter));
			}
			else if (statement.GetTableName().ToLower().Equals("videos"))
			{
				string[] mime2 = new string[15]
				{
					"video/3gpp", "video/MP2T", "video/mp4", "video/mpeg", "video/ms-asf", "video/ogg", "video/quicktime", "video/webm", "video/x-flv", "video/x-la-asf",
					"video/x-m4v", "video/x-ms-asf", "video/x-ms-wmv", "video/x-msvideo", "video/x-sgi-movie"
				};
				query = BuildMimeTypeFilter("application/vnd.google-apps.video", mime2) + ((filter.W() == 0) ? "" : (" and " + filter));
			}
			else
			{
				query = ((mimeType == null) ? filter.ToString() : ("(mimeType='" + mimeType + "')" + ((filter.W() == 0) ? "" : (" and " + filter))));
			}
			return query;
		}

		/// <summary>
		/// Accepts only plain column references that resolve through columns.d and whose
		/// lower-cased name is one of the five listed. A Tn thrown by the lookup counts as an
		/// unknown column and yields false. On success it appends other:internalname, with a comma
		/// before every entry but the first and " desc" for descending order.
		/// </summary>
		private bool AddOrderBy(SqlOrderSpec orderSpec, TextBuilder output)
		{
			if (orderSpec.GetExpr() is SqlGeneralColumn)
			{
				SqlGeneralColumn column = (SqlGeneralColumn)orderSpec.GetExpr();
				ColumnInfo columnInfo = null;
				try
				{
					columnInfo = columns.d(column.GetColumnName());
				}
				catch (Tn)
				{
				}
				if (columnInfo != null)
				{
					string name = columnInfo.GetColumnName().ToLower();
					if (name.Equals("createdtime") || name.Equals("folder") || name.Equals("modifiedtime") || name.Equals("name") || name.Equals("starred"))
					{
						name = columnInfo.GetExtraInfo("other:internalname");
						output.tV((output.W() == 0) ? name : ("," + name)).tV((orderSpec.GetOrder() == SortOrder.Desc) ? " desc" : "");
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// negated is true anywhere below a NOT. There an AND/OR node clears fullySupported and
		/// returns without recording its leaves, while a leaf criterion is rejected into
		/// clientFilters.
		/// </summary>
		private void BuildFilter(SqlExpression expression, TextBuilder output, bool negated)
		{
			bool unsupported = false;
			if (expression is SqlCondition)
			{
				if (negated)
				{
					fullySupported = false;
					return;
				}
				SqlCondition condition = (SqlCondition)expression;
				SqlLogicalOperator logicOp = condition.GetLogicOp();
				if (logicOp == SqlLogicalOperator.And || logicOp == SqlLogicalOperator.Or)
				{
					TextBuilder left = new TextBuilder();
					TextBuilder right = new TextBuilder();
					BuildFilter(condition.GetLeft(), left, negated);
					BuildFilter(condition.GetRight(), right, negated);
					bool leftEmpty = left.W() == 0;
					bool rightEmpty = right.W() == 0;
					// An empty side means nothing from it reached the query. For AND the other
					// side alone is still written, since it admits at least the rows the full
					// condition does. For OR nothing is written, since one side alone would drop
					// rows the missing side matches. So "a AND <untranslatable>" gives "(a)" and
					// "a OR <untranslatable>" gives no text.
					if (!((leftEmpty || rightEmpty) && logicOp != SqlLogicalOperator.And))
					{
						string joiner = ((logicOp == SqlLogicalOperator.And) ? " and " : " or ");
						if (!leftEmpty && !rightEmpty)
						{
							output.tV("(").tV(left).tV(joiner).tV(right)
								.tV(")");
						}
						else if (!leftEmpty)
						{
							output.tV("(").tV(left).tV(")");
						}
						else if (!rightEmpty)
						{
							output.tV("(").tV(right).tV(")");
						}
					}
				}
			}
			else if (expression is SqlConditionNot)
			{
				// NOT itself is never translated; it only switches its subtree into negated mode.
				BuildFilter(((SqlConditionNot)expression).GetCondition(), output, true);
			}
			else if (expression is SqlCriteria)
			{
				SqlCriteria criteria = (SqlCriteria)expression;
				ComparisonType comparison = criteria.GetOperator();
				ConditionOperand column = new ConditionOperand();
				ConditionOperand value = new ConditionOperand();
				// A Contains formula compared with IS becomes CONTAINS, with the first parameter
				// passed with the column operand and the second with the value operand. Compared
				// with IS_NOT it is treated as negated and so rejected.
				bool isContains = criteria.GetLeft() != null && criteria.GetLeft() is SqlFormulaColumn && xa.wp(((SqlFormulaColumn)criteria.GetLeft()).GetColumnName(), "Contains");
				if (isContains)
				{
					if (comparison == ComparisonType.IS)
					{
						SqlFormulaColumn formula = (SqlFormulaColumn)criteria.GetLeft();
						StatementHelper.x((SqlGeneralColumn)formula.GetParameters().Get(0), column, columns, "other:internalname");
						StatementHelper.S((SqlValueExpression)formula.GetParameters().Get(1), value);
						comparison = ComparisonType.CONTAINS;
					}
					else if (comparison == ComparisonType.IS_NOT)
					{
						negated = true;
					}
				}
				if (negated || !StatementHelper.G(criteria, column, value, columns, comparison, "other:internalname"))
				{
					fullySupported = false;
					clientFilters.Add(new RejectedCondition(criteria, OperationRank.Where));
					return;
				}
				// The TeamDriveId exception below applies only on this failed-check path. Such a
				// criterion is neither written nor rejected, and its value can be null.
				if (column.q == null || (value.c == null && (value.hq() == null || value.hq().qK() <= 0)) || (!xa.wF(column.q.GetExtraInfo("other:queryable"), false) && !xa.wF(column.q.GetExtraInfo("other:filterable"), false)))
				{
					if (xa.wp("TeamDriveId", column.hf()))
					{
						hasTeamDriveId = true;
						teamDriveId = value.c;
					}
					else
					{
						unsupported = true;
					}
				}
				else
				{
					string serverOperators = column.q.GetExtraInfo("other:serverSideOperators");
					// Null unless the operator appears in the column's other:serverSideOperators,
					// which rejects the criterion below.
					string prefix = GetServerOperator(comparison, column.c, serverOperators);
					EscapeQuotes(value);
					// Only columns whose other:filterable flag is off are written here.
					if (!xa.wF(column.q.GetExtraInfo("other:filterable"), false))
					{
						if (prefix == null)
						{
							unsupported = true;
						}
						else if (prefix.Equals("in"))
						{
							// One term per list value, e.g. values a and b give "('a' in C or 'b'
							// in C)", where C is column.hf().
							TextBuilder inList = new TextBuilder();
							inList.tV("(");
							for (int i = 0; i < value.hq().qK(); i++)
							{
								inList.tV((i == 0) ? "'" : " or '").tV(value.hq().nV(i))
									.tV("' in ")
									.tV(column.hf());
							}
							inList.tV(")");
							output.tV(inList);
						}
						else
						{
							// A data type 6 value is reformatted through DateTimeText and then
							// still quoted by the else branch below, because only type 3 is
							// written bare after lower-casing.
							if (column.q.GetDataType() == 6)
							{
								DateTimeText date = DateTimeText.A(value.hf(), false, true);
								value.fh(date.Os(""));
							}
							if (column.q.GetDataType() == 3)
							{
								value.fh(value.hf().ToLower());
							}
							else
							{
								value.fh("'" + value.hf() + "'");
							}
							// E.g. prefix "N = " and value abc give "N = 'abc'".
							output.tV(prefix).tV(value.hf());
						}
					}
				}
				if (unsupported)
				{
					clientFilters.Add(new RejectedCondition(criteria, OperationRank.Where));
				}
			}
			if (unsupported)
			{
				fullySupported = false;
			}
		}

		/// <summary>
		/// Returns bare "in" for IN, or "name op " for CONTAINS and the six equality and ordering
		/// comparisons, e.g. EQUAL on column N gives "N = ". The operator text must equal one of
		/// the pieces xa.hS yields from serverOperators and ","; otherwise the result is null, as
		/// it is for IS.
		/// </summary>
		private string GetServerOperator(ComparisonType comparison, string columnName, string serverOperators)
		{
			string operatorText = GetOperatorText(comparison);
			bool supported = false;
			if (!xa.hw(serverOperators) && !xa.hw(operatorText))
			{
				string[] operators = xa.hS(serverOperators, ",");
				foreach (string candidate in operators)
				{
					if (operatorText.Equals(candidate))
					{
						supported = true;
						break;
					}
				}
			}
			if (!supported)
			{
				return null;
			}
			if (comparison == ComparisonType.IN)
			{
				return operatorText;
			}
			if (comparison == ComparisonType.EQUAL || comparison == ComparisonType.NOT_EQUAL || comparison == ComparisonType.BIGGER || comparison == ComparisonType.BIGGER_EQUAL || comparison == ComparisonType.SMALLER || comparison == ComparisonType.SMALLER_EQUAL || comparison == ComparisonType.CONTAINS)
			{
				return columnName + " " + operatorText + " ";
			}
			return null;
		}

		/// <summary>
		/// Any comparison not listed, including IS and IS_NOT, maps to null.
		/// </summary>
		private string GetOperatorText(ComparisonType comparison)
		{
			if (comparison == ComparisonType.CONTAINS)
			{
				return "contains";
			}
			if (comparison == ComparisonType.EQUAL)
			{
				return "=";
			}
			if (comparison == ComparisonType.NOT_EQUAL)
			{
				return "!=";
			}
			if (comparison == ComparisonType.IN)
			{
				return "in";
			}
			if (comparison == ComparisonType.BIGGER)
			{
				return ">";
			}
			if (comparison == ComparisonType.BIGGER_EQUAL)
			{
				return ">=";
			}
			if (comparison == ComparisonType.SMALLER)
			{
				return "<";
			}
			if (comparison == ComparisonType.SMALLER_EQUAL)
			{
				return "<=";
			}
			return null;
		}

		/// <summary>
		/// The scalar and, through values.v in place, each list entry get the same two nested xa.qK
		/// steps, so the IN branch and the single-value branch write identically treated text.
		/// </summary>
		private void EscapeQuotes(ConditionOperand value)
		{
			value.c = xa.qK(xa.qK(value.c, "\\", "\\\\"), "'", "\\'");
			PIQ<string> values = value.hq();
			if (values != null)
			{
				for (int i = 0; i < values.qK(); i++)
				{
					values.v(i, xa.qK(xa.qK(values.nV(i), "\\", "\\\\"), "'", "\\'"));
				}
			}
		}

		/// <summary>
		/// m returns the captured value; both stay unset until BuildFilter meets a TeamDriveId
		/// criterion.
		/// </summary>
		public bool j()
		{
			return hasTeamDriveId;
		}

		public string m()
		{
			return teamDriveId;
		}

		/// <summary>
		/// Adds one "mimeType='{…}'" term per array entry, built from xa.wi(i) and joined by " or "
		/// after the native type. It then hands the text and the array to xa.hu.
		/// </summary>
		private string BuildMimeTypeFilter(string googleMimeType, string[] mimeTypes)
		{
			TextBuilder filter = new TextBuilder("(mimeType='" + googleMimeType + "' or ");
			for (int i = 0; i < mimeTypes.Length; i++)
			{
				filter.tV("mimeType='{").tV(xa.wi(i))
					.tV("}'");
				if (i != mimeTypes.Length - 1)
				{
					filter.tV(" or ");
				}
			}
			filter.tV(")");
			return xa.hu(filter.ToString(), mimeTypes);
		}

		/// <summary>
		/// Any exception is swallowed and fullySupported is returned as it stands, while rejected
		/// criteria still land in clientFilters.
		/// </summary>
		public bool ce(SqlExpression expression)
		{
			try
			{
				BuildFilter(expression, new TextBuilder(), false);
			}
			catch (Exception)
			{
			}
			return fullySupported;
		}

		/// <summary>
		/// The ORDER BY text is discarded; only AddOrderBy's acceptance is reported.
		/// </summary>
		public bool ca(SqlOrderSpec orderSpec)
		{
			return AddOrderBy(orderSpec, new TextBuilder());
		}

		public bool ci(SqlColumn column)
		{
			return true;
		}

		public PIQ<RejectedCondition> cV()
		{
			return clientFilters;
		}
	}
}
