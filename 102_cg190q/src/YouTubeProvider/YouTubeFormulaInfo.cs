/*
 * Builds and evaluates a tree of formula nodes for one SQL select column against the current row.
 * Each node wraps a parsed item: a function call, plain column, arithmetic operation, comparison,
 * logical condition, negation or expression list. Child values sit in the node's parameter list in
 * build order. DoEvaluate and GetParameterValue walk that tree for each row and read column values
 * either by name from a YouTubeRow or by cached index from an IResultSet. The resolved function,
 * when there is one, receives the collected arguments in a reused array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;


using EvdeFen;
using EvdeFen.Sql;

namespace YouTubeProvider
{
	internal partial class YouTubeFormulaInfo : IFormula
	{
		private YouTubeConnection conn;
		private SqlStatement statement;
		private object column;
		private IFunctionResolver function_resolver;
		private IFunction function;
		private string tableName = null;
		private ResourceId tableId;
		private ResourceId resultsetId;
		private string aliasName;
		/// <summary>
		/// Child values in build order: either a constant already folded to a plain object or a
		/// nested YouTubeFormulaInfo evaluated per row. Index 0 and 1 are read as the left and
		/// right operands.
		/// </summary>
		private List<object> parameters;
		/// <summary>
		/// Argument array built on the first DoEvaluate call and reused for every later row, so its
		/// length is fixed by the parameter count at that time.
		/// </summary>
		private object[] arguments;
		private ResultSetMetaData rsmd = null;

		/// <summary>
		/// Per-node cache from column to result-set index. Misses are stored as -1 too, so a
		/// missing column is looked up only once.
		/// </summary>
		private HashMap<SqlColumn, int> columnIndexes = new HashMap<SqlColumn, int>();

		private YouTubeFormulaInfo()
		{
		}

		public void AddParameter(object param)
		{
			if (parameters == null)
				parameters = new List<object>();

			parameters.Add(param);
		}

		/// <summary>
		/// Child-node constructor: it copies the connection, statement, alias, table name and
		/// metadata from src. It resolves and checks a function only when obj is a formula column,
		/// so operation, criteria and plain column nodes keep a null function and are handled by
		/// type in GetParameterValue.
		/// </summary>
		public static YouTubeFormulaInfo Create(YouTubeFormulaInfo src, object obj)
		{
			YouTubeFormulaInfo ret = new YouTubeFormulaInfo();
			ret.conn = src.conn;
			ret.tableId = src.conn.GetTableId();
			ret.resultsetId = src.conn.GetResultsetId();
			ret.function_resolver = src.conn.GetFunctionResolver(src.statement);
			ret.statement = src.statement;
			ret.column = obj;
			ret.aliasName = src.aliasName;
			// With no statement the function is looked up against the placeholder table name
			// "Dummy".
			string tName = (ret.statement == null) ? "Dummy" : ret.statement.GetTableName();
			if (ret.column is SqlFormulaColumn)
			{
				SqlFormulaColumn formula = (SqlFormulaColumn)ret.column;
				ret.function = SqlFunctionManager.GetFunction(ret.function_resolver,
															   src.conn.GetTicket(), tName, ret.statement, formula, src.aliasName);
				ret.SanityCheckFormula(formula);
			}
			ret.tableName = src.tableName;
			ret.rsmd = src.rsmd;

			return ret;
		}

		/* Constructs a FormulaInfo object for the current connection, then initalize it
		 * with the given column and return it.
		 */
		public static YouTubeFormulaInfo Create(YouTubeConnection conn, SqlStatement statement, SqlFormulaColumn column, string tableName, ResultSetMetaData rsmd, string aliasName)
		{
			YouTubeFormulaInfo ret = new YouTubeFormulaInfo();
			ret.conn = conn;
			ret.tableId = ret.conn.GetTableId();
			ret.resultsetId = ret.conn.GetResultsetId();
			ret.function_resolver = conn.GetFunctionResolver(statement);
			ret.statement = statement;
			ret.column = column;
			ret.aliasName = aliasName;

			string tName = (statement == null) ? "Dummy" : statement.GetTableName();
			ret.function = SqlFunctionManager.GetFunction(ret.function_resolver,
														   conn.GetTicket(), tName, statement, column, aliasName);
			ret.tableName = tableName;
			ret.SanityCheckFormula(column);
			ret.rsmd = rsmd;

			return ret;
		}

		/// <summary>
		/// A max of -1 means no upper limit. Example: max 2 with 3 parameters throws the "at most"
		/// error; min 1 with 0 parameters throws the "at least" error.
		/// </summary>
		private void SanityCheckFormula(SqlFormulaColumn column)
		{
			if (function == null)
				throw ExceptionFactory.Create("sql:function", "Unknown function: {0}", new object[] { column.GetColumnName() });

			if (function.GetMaxArgs() != -1 && column.GetParameters().Size() > function.GetMaxArgs())
				throw ExceptionFactory.Create("sql:function", "Function '{0}' accepts at most {1} arguments", new object[] { column.GetColumnName(), function.GetMaxArgs() });

			if (column.GetParameters().Size() < function.GetMinArgs())
				throw ExceptionFactory.Create("sql:function", "Function '{0}' accepts at least {1} arguments", new object[] { column.GetColumnName(), function.GetMinArgs() });
		}

		public YouTubeConnection GetConnection()
		{
			return conn;
		}

		public ResultSetMetaData GetRSMD()
		{
			return rsmd;
		}

		public SqlStatement GetStatement()
		{
			return statement;
		}

		public SqlFormulaColumn GetFormulaColumn()
		{
			if (column is SqlFormulaColumn)
				return (SqlFormulaColumn)column;
			return null;
		}

		public IFunction GetFunction()
		{
			return function;
		}

		public object Evaluate(object obj)
		{
			return DoEvaluate(this, obj);
		}

		/**
		 * Gets the index of the column in the result set. The first time a column is looked up, its index
		 * is resolved from the result set metadata and cached; later lookups use the cached index.
		 */
		private static int updateAndGetIndex(HashMap<SqlColumn, int> indexes, object result, SqlStatement stmt, SqlColumn sc)
		{
			// Any result that is not an IResultSet gives -1, and callers treat -1 as "not found".
			int index = -1;
			if (result is IResultSet)
			{
				if (!indexes.ContainsKey(sc))
				{
					IResultSet rs = (IResultSet)result;
					bool isJoinQuery = (stmt != null) && stmt.IsJoinQuery();
					ResultSetMetaData rsmd = new ResultSetMetaData(rs.GetMetadata());

					string tableAliasName = null;
					// In a join the table alias is passed along to tell apart same-named columns
					// from different tables.
					if (isJoinQuery)
					{
						SqlTable tmp = sc.GetTable();
						tableAliasName = (tmp == null) ? null : tmp.GetAlias();
					}

					String colName = sc.GetColumnName();
					string colAliasName;
					// General columns match on their alias only when the SourceResolvesAliases
					// option is on. Other column kinds always pass their alias.
					if (sc is SqlGeneralColumn)
					{
						if (YTFactory.Instance.GetConfigAsBoolean(DbOptions.SourceResolvesAliases, false))
							colAliasName = sc.GetAlias();
						else
							colAliasName = null;
					}
					else
						colAliasName = sc.GetAlias();

					index = rsmd.GetIndex(tableAliasName, colName, colAliasName);
					indexes.Put(sc, index);
				}
				else
				{
					index = indexes.Get(sc);
				}
			}

			return index;
		}

		/**
		 * Method to get the value of a column from the current row
		 */
		private static object GetColumnValue(HashMap<SqlColumn, int> indexes, object result, SqlStatement stmt, SqlColumn sc, ResultSetMetaData rsmd)
		{
			if (result == null)
				return null;
			if (result is YouTubeRow)
			{
				YouTubeRow list = (YouTubeRow)result;
				string alias = sc.GetAlias();
				// The name is keyed by its last dotted segment, optionally mapped to its internal
				// name, then prefixed with the column's table name. Example: alias "t.views",
				// table "Videos" gives "videos.views" for a qualified row (lowercased) or
				// "Videos_views" otherwise.
				String[] tableCol = alias.Split('.');
				if (tableCol.Length > 0)
				{
					alias = GetInternalName(tableCol[tableCol.Length - 1], rsmd);
					if (sc.GetTableName() != null && !sc.GetTableName().Equals(""))
					{
						if (list.UsesQualifiedColumns())
							alias = sc.GetTableName() + '.' + alias;
						else
							alias = sc.GetTableName() + '_' + alias;
					}
					if (list.UsesQualifiedColumns())
						alias = alias.ToLower();
				}
				return list.Get(alias);
			}
			else if (result is IResultSet)
			{
				IResultSet rs = (IResultSet)result;
				try
				{
					int index = updateAndGetIndex(indexes, rs, stmt, sc);
					// An unresolved index yields null instead of raising an error.
					return (index > -1) ? rs.GetValue(index) : null;
				}
				catch (System.Exception e)
				{
					throw new YouTubeException("", YouTubeError.ErrorText(e), e);
				}
			}
			else
				return null;
		}

		/**
		 * Method to evaluate a column
		 */
		private static object EvaluateColumn(SqlColumn sc, YouTubeFormulaInfo fi, object result, ResultSetMetaData rsmd)
		{
			// A null row means the formula is being evaluated without data, which column
			// references cannot support.
			if (result == null)
				throw ExceptionFactory.Create("Formula", "This function is result dependent and cannot be evaluated statically.", new object[0]);

			SqlStatement stmt = fi.GetStatement();
			if (stmt != null && sc is SqlGeneralColumn)
			{
				// The statement's resolved column is used only if it can be found in this result
				// set, or if the row is a YouTubeRow, where lookup is by name. Otherwise the
				// original column is kept.
				SqlColumn resolved = stmt.GetResolvedColumn(sc.GetTableName(), sc.GetColumnName());
				if (resolved != null)
				{
					if (updateAndGetIndex(fi.columnIndexes, result, fi.statement, resolved) > -1 || result is YouTubeRow)
						sc = resolved;
				}
			}
			return GetColumnValue(fi.columnIndexes, result, fi.statement, sc, rsmd);
		}

		/**
		 * Evaluates a single parameter of a function against the current row
		 */
		private static object GetParameterValue(object parameter, object result, ResultSetMetaData rsmd)
		{
			// Non-node parameters are constants folded at build time and are returned as they are.
			if (!(parameter is YouTubeFormulaInfo))
				return parameter;

			YouTubeFormulaInfo fi = (YouTubeFormulaInfo)parameter;
			object column = fi.column;
			if (column is SqlFormulaColumn)
				return DoEvaluate(fi, result);

			if (column is SqlColumn)
				return EvaluateColumn((SqlColumn)column, fi, result, rsmd);

			if (column is SqlOperationExpression)
			{
				SqlOperationExpression operation = (SqlOperationExpression)column;
				SqlExpression left = operation.GetLeft();
				// A column or nested operation operand is replaced by its evaluated value, wrapped
				// as a literal typed from the runtime value: null, string, bool, or otherwise a
				// number via ToString. The operation can then be evaluated over literals only.
				if (left is SqlColumn || left is SqlOperationExpression)
				{
					object value = GetParameterValue(fi.parameters[0], result, rsmd);
					if (value == null)
						left = new SqlValueExpression(SqlValue.GetNullValueInstance());
					else if (value is string)
						left = new SqlValueExpression(SqlValueType.STRING, value.ToString());
					else if (value is bool)
						left = new SqlValueExpression(SqlValueType.BOOLEAN, value.ToString());
					else
						left = new SqlValueExpression(SqlValueType.NUMBER, value.ToString());
				}
				SqlExpression right = operation.GetRight();
				if (right is SqlColumn || right is SqlOperationExpression)
				{
					object value = GetParameterValue(fi.parameters[1], result, rsmd);
					// The right operand is wrapped by its runtime type, like the left one.
					if (value == null)
						right = new SqlValueExpression(SqlValue.GetNullValueInstance());
					else if (value is string)
						right = new SqlValueExpression(SqlValueType.STRING, value.ToString());
					else if (value is bool)
						right = new SqlValueExpression(SqlValueType.BOOLEAN, value.ToString());
					else
						right = new SqlValueExpression(SqlValueType.NUMBER, value.ToString());
				}
				try
				{
					return ConvertValue(new SqlOperationExpression(operation.GetOperator(), left, right).Evaluate());
				}
				catch (System.Exception e)
				{
					throw new YouTubeException("", YouTubeError.ErrorText(e), e);
				}
			}

			// Expressions that can be evaluated without a row are computed directly.
			if (column is SqlExpression && ((SqlExpression)column).IsEvaluatable())
			{
				try
				{
					return ConvertValue(((SqlExpression)column).Evaluate());
				}
				catch (System.Exception e)
				{
					throw new YouTubeException("", YouTubeError.ErrorText(e), e);
				}
			}

			if (column is SqlCondition)
			{
				SqlCondition condition = (SqlCondition)column;
				object left = GetParameterValue(fi.parameters[0], result, rsmd);
				object right = GetParameterValue(fi.parameters[1], result, rsmd);
				// AND and OR give true only when both sides are booleans that satisfy the
				// operator. Any non-boolean side, or any other operator, gives false.
				if (condition.GetLogicOp() == SqlLogicalOperator.And)
					return left is bool && right is bool && (bool)left && (bool)right;
				if (condition.GetLogicOp() == SqlLogicalOperator.Or)
					return left is bool && right is bool && ((bool)left || (bool)right);
				return false;
			}

			if (column is SqlCriteria)
			{
				SqlCriteria criteria = (SqlCriteria)column;
				object left = GetParameterValue(fi.parameters[0], result, rsmd);
				object right = GetParameterValue(fi.parameters[1], result, rsmd);
				ComparisonType op = criteria.GetOperator();
				// A null operand makes the six ordering and equality comparisons return null
				// rather than false. Other operators still go to the comparer.
				if (left == null || right == null)
				{
					switch (op)
					{
						case ComparisonType.EQUAL:
						case ComparisonType.BIGGER_EQUAL:
						case ComparisonType.BIGGER:
						case ComparisonType.SMALLER_EQUAL:
						case ComparisonType.SMALLER:
						case ComparisonType.NOT_EQUAL:
							return null;
					}
				}
				try
				{
					return ToObject(comparer.Compare(left, right, criteria.GetOperator()));
				}
				catch (System.Exception)
				{
					return false;
				}
			}

			if (column is SqlConditionNot)
			{
				object value = GetParameterValue(fi.parameters[0], result, rsmd);
				if (value == null)
					return null;
				try
				{
					// NOT is computed as "value equals false", so only a value that compares equal
					// to false gives true.
					return ToObject(comparer.Compare(false, value, ComparisonType.EQUAL));
				}
				catch (System.Exception)
				{
					return false;
				}
			}

			if (column is SqlExpressionList)
			{
				SqlExpression[] exprList = ((SqlExpressionList)column).GetExprList();
				object[] values = new object[exprList.Length];
				// Parameters line up with the list items by index, as they were added in the same
				// order.
				for (int i = 0; i < exprList.Length; i++)
				{
					values[i] = GetParameterValue(fi.parameters[i], result, rsmd);
				}
				return values;
			}

			return null;
		}

		/// <summary>
		/// Maps the SQL value type to a plain object: NULL becomes null, NUMBER a number, BOOLEAN a
		/// bool, anything else a string.
		/// </summary>
		private static object ConvertValue(SqlValue value)
		{
			SqlValueType type = value.GetValueType();
			if (type == SqlValueType.NULL)
				return null;
			else if (type == SqlValueType.NUMBER)
				return value.GetValueAsNumber(0);
			else if (type == SqlValueType.BOOLEAN)
				return value.GetValueAsBool(false);
			else
				return value.GetValueAsString(null);
		}

		private static object ToObject(bool value)
		{
			return value ? TRUE : FALSE;
		}

		/**
		 * Evaluates the function
		 */
		private static object DoEvaluate(YouTubeFormulaInfo fi, object result)
		{
			// A missing resolver or function makes the whole formula evaluate to null.
			if ((fi == null) || (fi.function_resolver == null))
				return null;

			IFunction function = fi.GetFunction();
			if (function == null)
				return null;

			ResultSetMetaData rsmd = fi.GetRSMD();
			SqlFormulaColumn sc = fi.GetFormulaColumn();
			if (sc != null)
			{
				// Server-side functions are not computed locally; their result is read from the
				// row like a column.
				if (fi.GetFunction() != null && fi.GetFunction().IsServerSideFunction())
				{
					return EvaluateColumn(sc, fi, result, rsmd);
				}
			}

			int parametersLength = (fi.parameters != null) ? fi.parameters.Count() : 0;

			object[] obj = fi.arguments;
			int offset = 0;
			if (obj == null)
			{
				// FILTER needs two extra slots in front of its parameters for this node and the
				// current row.
				if (function is FILTER)
					obj = new object[parametersLength + 2];
				else
					obj = new object[parametersLength];
			}

			// The filter function receives this formula and the current row
			// as its first 2 arguments
			if (function is FILTER)
			{
				obj[0] = fi;
				obj[1] = result;
				offset = 2;
			}
			fi.arguments = obj;

			if (fi.parameters != null)
			{
				for (int i = 0; i < fi.parameters.Count(); i++)
				{

					object parameter = fi.parameters.ElementAt(i);
					obj[offset + i] = GetParameterValue(parameter, result, rsmd);
				}
			}

			return function.Evaluate(obj);
		}

		/// <summary>
		/// Uses the metadata's "internalcolumnname" only when the UseInternalName option is on and
		/// metadata exists. An empty or failed lookup falls back to the given name.
		/// </summary>
		private static string GetInternalName(string colName, ResultSetMetaData rsmd)
		{
			string newColName = colName;
			if (YTFactory.Instance.GetConfigAsBoolean(DbOptions.UseInternalName) && (rsmd != null))
			{
				try
				{
					if (rsmd.ContainsColumn(null, colName))
						newColName = rsmd.GetColumnInfo(colName, "internalcolumnname");
					if (newColName == null || newColName.Length == 0)
						newColName = colName;
				}
				catch (System.Exception)
				{
					// Couldn't find column, just return name
				}
			}
			return newColName;
		}

		private static ValueComparer comparer = new ValueComparer();
		private static object TRUE = true;
		private static object FALSE = false;
	}
}
