/*
 * Turns the columns of a parsed select (or cached select) statement into formula trees and
 * constant values, stored by upper-cased alias so lookups ignore case. ProcessFormula clears both
 * maps and rebuilds them, so only the most recent statement is held. For each formula or operation
 * column a root YouTubeFormulaInfo is created with the table's metadata. The AddColumn overloads
 * then copy it into a tree whose parameters follow the expression's operands in order. Constant
 * columns are evaluated once, and subquery columns are processed recursively into the same maps.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;


using EvdeFen.Sql;



namespace YouTubeProvider
{
	internal class YouTubeFormulaManager : IFormulaManager
	{
		private YouTubeConnection conn;
		/// <summary>
		/// When set, this replaces the connection's SourceResolvesFunctions property as the value
		/// passed into each root formula's alias argument.
		/// </summary>
		private string conditionalColumn;
		private HashMap<string, IFormula> formulaColumns = new HashMap<string, IFormula>();
		private HashMap<string, SqlValue> constantColumns = new HashMap<string, SqlValue>();
		public YouTubeFormulaManager(YouTubeConnection conn)
		{
			this.conn = conn;
			this.conditionalColumn = null;
		}

		public IFormula GetFormulaColumn(string name)
		{
			string upper = name.ToUpper();
			if (formulaColumns.ContainsKey(upper))
				return (formulaColumns.Get(upper));
			return null;
		}

		public EvdeFen.Sql.SqlValue GetConstantColumn(string name)
		{
			string upper = name.ToUpper();
			if (constantColumns.ContainsKey(upper))
				return (constantColumns.Get(upper));
			return null;
		}

		public void SetConditionalColumn(string value)
		{
			this.conditionalColumn = value;
		}

		public void ProcessFormula(SqlParser parser, HashMap<string, ResultSetMetaData> rsMetaDataMap)
		{
			ProcessFormula(parser.GetStatement(), rsMetaDataMap);
		}

		public void ProcessFormula(SqlStatement statement, HashMap<string, ResultSetMetaData> rsMetaDataMap)
		{
			if (rsMetaDataMap == null)
				rsMetaDataMap = new HashMap<string, ResultSetMetaData>();

			formulaColumns.Clear();
			constantColumns.Clear();

			ProcessColumns(statement, rsMetaDataMap);
		}

		private void ProcessColumns(SqlStatement statement, HashMap<string, ResultSetMetaData> rsMetaDataMap)
		{
			SqlCollection<SqlColumn> columns = null;
			SqlTable tableObj = null;
			if (statement is SqlSelectStatement)
			{
				columns = statement.GetColumns();
				tableObj = statement.GetTable();
			}
			else if ((statement is SqlCacheStatement) && (((SqlCacheStatement)statement).GetCacheStatement() != null))
			{
				columns = ((SqlCacheStatement)statement).GetCacheStatement().GetColumns();
				tableObj = ((SqlCacheStatement)statement).GetCacheStatement().GetTable();
			}
			if (columns != null)
			{
				string tableName = "";
				if (tableObj != null)
				{
					tableName = tableObj.GetValidName();
				}

				for (int i = 0; i < columns.Size(); i++)
				{
					SqlColumn si = columns.Get(i);
					ResultSetMetaData rsmd = null;
					// Metadata is looked up by the lower-cased table name. With no table name, or
					// no entry for it, the formula gets null metadata and internal-name mapping is
					// skipped.
					if ((si is SqlFormulaColumn) || ((si is SqlOperationColumn)))
					{
						if (!StringUtil.IsNullOrEmpty(tableName))
						{
							String tableNameLower = tableName.ToLower();
							if (rsMetaDataMap.ContainsKey(tableNameLower))
							{
								rsmd = (ResultSetMetaData)rsMetaDataMap.Get(tableNameLower);
							}
							else
								rsmd = null;
						}
						string tempConditional;
						if (this.conditionalColumn == null)
						{
							if (this.conn != null)
								tempConditional = this.conn.GetProp(DbOptions.SourceResolvesFunctions, "");
							else
								tempConditional = null;
						}
						else
							tempConditional = this.conditionalColumn;

						if (si is SqlFormulaColumn)
						{
							SqlFormulaColumn formula = (SqlFormulaColumn)si;
							AddColumn(YouTubeFormulaInfo.Create(this.conn, statement, formula, tableName, rsmd,
												tempConditional), formula, formulaColumns);
						}
						else if (si is SqlOperationColumn)
						{
							// An arithmetic column is wrapped as a one-argument "EXPR" formula
							// whose only parameter is the operation, so it goes through the same
							// function path as other formulas.
							SqlCollection<SqlExpression> columnList = new SqlCollection<SqlExpression>();
							columnList.Add(si.GetExpr());

							// See if column has previously been aliased
							string aliasName = null;
							if (si.HasAlias())
								aliasName = si.GetAlias();

							// Create formula column from operation
							SqlFormulaColumn formula;
							if (!StringUtil.IsNullOrEmpty(aliasName))
							{
								formula = new SqlFormulaColumn("EXPR", aliasName, columnList);
							}
							else
							{
								formula = new SqlFormulaColumn("EXPR", columnList);
							}
							// The EXPR wrapper is registered under its alias and its operand
							// expression is added as a parameter.
							AddColumn(YouTubeFormulaInfo.Create(this.conn,
																					  statement,
																					  formula,
																					  tableName,
																					  rsmd,
																					  tempConditional), formula, formulaColumns);
						}
						else
							throw ExceptionFactory.Create("Invalid column name '{0}'.", si.GetColumnName(), new object[0]);
					}
					else if (si is SqlConstantColumn)
					{
						// Constant columns are evaluated now, once, rather than per row.
						constantColumns.Put(si.GetAlias().ToUpper(), si.Evaluate());
					}
					else if (si is SqlSubQueryColumn)
					{
						SqlSubQueryExpression subq = (SqlSubQueryExpression)((SqlSubQueryColumn)si).GetExpr();
						if (subq != null)
							ProcessColumns(subq.GetQuery(), rsMetaDataMap);
					}
				}
			}
		}

		public static YouTubeFormulaInfo AddColumn(YouTubeFormulaInfo parent, SqlFormulaColumn formula, HashMap<string, IFormula> formulas)
		{
			// DISTINCT is not registered or built as a formula; the caller gets null.
			if (StringUtil.EqualsIgnoreCase(formula.GetColumnName(), "DISTINCT"))
				return null;
			YouTubeFormulaInfo fi = YouTubeFormulaInfo.Create(parent, formula);
			if (formulas != null)
				formulas.Put(formula.GetAlias().ToUpper(), (IFormula)fi);
			int paramLength = formula.GetParameters().Size();
			// Parameters are added in source order; evaluation reads them by position.
			for (int i = 0; i < paramLength; i++)
			{
				SqlExpression param = formula.GetParameters().Get(i);
				object obj = AddColumn(fi, param, formulas);
				fi.AddParameter(obj);
			}
			return fi;
		}

		private static object AddColumn(YouTubeFormulaInfo parent, object obj, HashMap<string, IFormula> formulas)
		{
			// The order of these tests decides which branch an object that matches several types
			// takes. Any evaluatable expression not caught by an earlier test is folded to a
			// constant here, before the condition tests.
			if (obj is SqlFormulaColumn)
			{
				return AddColumn(parent, (SqlFormulaColumn)obj, formulas);
			}
			else if (obj is SqlColumn)
			{
				return AddColumn(parent, (SqlColumn)obj);
			}
			else if (obj is SqlOperationExpression)
			{
				return AddColumn(parent, (SqlOperationExpression)obj, formulas);
			}
			else if (obj is SqlCriteria)
			{
				return AddColumn(parent, (SqlCriteria)obj, formulas);
			}
			else if (obj is SqlExpression && ((SqlExpression)obj).IsEvaluatable())
			{
				return EvaluateConstant((SqlExpression)obj);
			}
			else if (obj is SqlCondition)
			{
				return AddColumn(parent, (SqlCondition)obj, formulas);
			}
			else if (obj is SqlConditionNot)
			{
				return AddColumn(parent, (SqlConditionNot)obj, formulas);
			}
			else if (obj is SqlExpressionList)
			{
				return AddColumn(parent, (SqlExpressionList)obj, formulas);
			}
			// Unrecognised operands become a null parameter.
			return null;
		}

		private static YouTubeFormulaInfo AddColumn(YouTubeFormulaInfo parent, SqlCriteria c, HashMap<string, IFormula> formulas)
		{
			YouTubeFormulaInfo fi = YouTubeFormulaInfo.Create(parent, c);
			SqlExpression left = c.GetLeft();
			fi.AddParameter(AddColumn(fi, left, formulas));
			SqlExpression right = c.GetRight();
			fi.AddParameter(AddColumn(fi, right, formulas));
			return fi;
		}

		private static YouTubeFormulaInfo AddColumn(YouTubeFormulaInfo parent, SqlCondition c, HashMap<string, IFormula> formulas)
		{
			YouTubeFormulaInfo fi = YouTubeFormulaInfo.Create(parent, c);
			SqlExpression left = c.GetLeft();
			fi.AddParameter(AddColumn(fi, left, formulas));
			SqlExpression right = c.GetRight();
			fi.AddParameter(AddColumn(fi, right, formulas));
			return fi;
		}

		private static YouTubeFormulaInfo AddColumn(YouTubeFormulaInfo parent, SqlConditionNot c, HashMap<string, IFormula> formulas)
		{
			YouTubeFormulaInfo fi = YouTubeFormulaInfo.Create(parent, c);
			SqlExpression cond = c.GetCondition();
			fi.AddParameter(AddColumn(fi, cond, formulas));
			return fi;
		}

		private static YouTubeFormulaInfo AddColumn(YouTubeFormulaInfo parent, SqlOperationExpression o, HashMap<string, IFormula> formulas)
		{
			YouTubeFormulaInfo fi = YouTubeFormulaInfo.Create(parent, o);
			SqlExpression left = o.GetLeft();
			// Operands of an operation are built from parent rather than from the new node; they
			// still take the connection, statement and metadata that Create copies.
			fi.AddParameter(AddColumn(parent, left, formulas));
			SqlExpression right = o.GetRight();
			fi.AddParameter(AddColumn(parent, right, formulas));
			return fi;
		}

		private static YouTubeFormulaInfo AddColumn(YouTubeFormulaInfo parent, SqlExpressionList list, HashMap<string, IFormula> formulas)
		{
			YouTubeFormulaInfo fi = YouTubeFormulaInfo.Create(parent, list);
			SqlExpression[] exprList = list.GetExprList();
			int i = 0;
			for (; i < exprList.Length; i++)
			{
				fi.AddParameter(AddColumn(parent, exprList[i], formulas));
			}
			return fi;
		}

		private static YouTubeFormulaInfo AddColumn(YouTubeFormulaInfo parent, EvdeFen.Sql.SqlColumn c)
		{
			YouTubeFormulaInfo fi = YouTubeFormulaInfo.Create(parent, c);
			return fi;
		}

		/// <summary>
		/// Uses the same type mapping as runtime evaluation. An evaluation failure is rethrown with
		/// the provider's error text and the original exception as its cause.
		/// </summary>
		private static object EvaluateConstant(SqlExpression exp)
		{
			try
			{
				SqlValue ret = exp.Evaluate();
				SqlValueType type = ret.GetValueType();
				if (type == SqlValueType.NULL)
					return null;
				else if (type == SqlValueType.NUMBER)
					return ret.GetValueAsNumber(0);
				else if (type == SqlValueType.BOOLEAN)
					return ret.GetValueAsBool(false);
				else
					return ret.GetValueAsString(null);
			}
			catch (System.Exception e)
			{
				throw new Exception(YouTubeError.ErrorText(e), e);
			}
		}
	}
}
