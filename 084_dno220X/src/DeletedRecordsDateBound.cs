/*
 * For get-deleted queries bounded from below on LastModifiedDate or LastModified, adds the same
 * bound as an upper limit on CreatedDate and DateCreated, then hands every statement, changed or
 * not, to the wrapped data access. Q finds that bound in the criteria tree for ExecuteQuery.
 */
using System;
using EvdeFen.Sql;

namespace dno220X
{
	internal class DeletedRecordsDateBound : ProxyIDataAccess
	{
		public DeletedRecordsDateBound(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess)
		{
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int maxRows)
		{
			SQLQuery query = statement.GetQuery();
			// Only GETDELETED statements are considered, and not when xG.RA holds for "SuiteQL"
			// and the connection's schema property.
			bool flag = query.GetQuery().GetStatementType() != StatementType.GETDELETED || xG.RA("SuiteQL", _connObj.GetConnectionProperty("schema"));
			if (!flag)
			{
				string[] array = Q(query.GetQuery().GetGetDeleted().GetCriteria(), "LastModifiedDate");
				flag = !(array == null);
				if (!flag)
				{
					array = Q(query.GetQuery().GetGetDeleted().GetCriteria(), "LastModified");
				}
				flag = array == null;
				if (!flag)
				{
					string[] dataAsArray = Q(query.GetQuery().GetGetDeleted().GetCriteria(), "CreatedDate");
					string[] dataAsArray2 = Q(query.GetQuery().GetGetDeleted().GetCriteria(), "DateCreated");
					// Rewriting needs xG.Rt of the Bnw.H property (default true) to be true, or
					// else xG.AI to hold for the table's other:listname extra info.
					bool flag2 = xG.Rt(_connObj.GetConnectionProperty(Bnw.H), true);
					flag = flag2;
					if (!flag)
					{
						TableInfo tableInfo = uA.M(_connObj, statement.GetQuery().GetQuery().GetGetDeleted().GetTableName(), true);
						flag = !xG.AI(tableInfo.GetExtraInfo("other:listname"));
						if (!flag)
						{
							flag2 = true;
						}
					}
					// An existing lower bound on either creation column leaves the query as it is.
					flag = dataAsArray != null || dataAsArray2 != null || !flag2;
					if (!flag)
					{
						// Single quotes are doubled so the value stays one literal, and strictness
						// flips: LastModifiedDate > 'v' adds CreatedDate <= 'v', while >= 'v' adds
						// < 'v', and the same goes for DateCreated. The invoice select is parsed
						// only to get its WHERE tree.
						string since = (array[1] ?? "").Replace("'", "''");
						SqlParser sqlParser = SqlParser.Parse("Select * FROM invoice WHERE CreatedDate " + (array[0].Equals(">") ? "<=" : "<") + " '" + since + "' AND DateCreated " + (array[0].Equals(">") ? "<=" : "<") + " '" + since + "'");
						query.GetQuery().GetGetDeleted().AddCondition(sqlParser.GetSelect().GetCriteria());
					}
				}
			}
			IResultSet result = base.ExecuteQuery(statement, parameters, maxRows);
			return result;
		}

		/// <summary>
		/// Returns {operator, value text} for a lower bound on columnName, or null. Only AND nodes
		/// are descended, left side first, so a bound under any other logic operator is not found.
		/// </summary>
		public static string[] Q(SqlExpression expression, string columnName)
		{
			string[] result = null;
			bool flag = expression == null;
			string[] result2;
			if (flag)
			{
				result2 = result;
			}
			else
			{
				flag = !(expression is SqlCondition);
				if (!flag)
				{
					SqlCondition sqlCondition = (SqlCondition)expression;
					flag = !(sqlCondition.GetLogicOp() == SqlLogicalOperator.And);
					if (!flag)
					{
						result = Q(sqlCondition.GetLeft(), columnName);
						flag = !(result == null);
						if (!flag)
						{
							result = Q(sqlCondition.GetRight(), columnName);
						}
					}
				}
				else
				{
					flag = !(expression is SqlCriteria);
					if (!flag)
					{
						SqlCriteria sqlCriteria = (SqlCriteria)expression;
						flag = ((sqlCriteria.GetOperator() != ComparisonType.BIGGER && sqlCriteria.GetOperator() != ComparisonType.BIGGER_EQUAL) || (!(sqlCriteria.GetLeft() is SqlGeneralColumn) || !xG.RA(((SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName(), columnName)) || !(sqlCriteria.GetRight() is SqlValueExpression));
						if (!flag)
						{
							result = new string[]
							{
								(sqlCriteria.GetOperator() == ComparisonType.BIGGER) ? ">" : ">=",
								((SqlValueExpression)sqlCriteria.GetRight()).Evaluate().GetValueAsString(null)
							};
						}
						else
						{
							// A reversed comparison is normalised: 'v' < column is read as column
							// > 'v', and 'v' <= column as column >= 'v'.
							flag = ((sqlCriteria.GetOperator() != ComparisonType.SMALLER && sqlCriteria.GetOperator() != ComparisonType.SMALLER_EQUAL) || (!(sqlCriteria.GetRight() is SqlGeneralColumn) || !xG.RA(((SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName(), columnName)) || !(sqlCriteria.GetLeft() is SqlValueExpression));
							if (!flag)
							{
								result = new string[]
								{
									(sqlCriteria.GetOperator() == ComparisonType.SMALLER) ? ">" : ">=",
									((SqlValueExpression)sqlCriteria.GetLeft()).Evaluate().GetValueAsString(null)
								};
							}
						}
					}
				}
				result2 = result;
			}
			return result2;
		}
	}
}
