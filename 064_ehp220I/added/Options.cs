using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>
	/// The provider's paging mode (DbOptions.PagingMode): km tells how a query is read, q (1) page after page by the
	/// next-page mark its operation's last row carries, 0 in one page; V switches this mode to one page.
	/// </summary>
	internal class yBJ
	{
		public static readonly int q = 1;
		private int mode;

		public yBJ(int mode) {
			this.mode = mode;
		}

		public virtual int km(IDataConnection connection, SQLQuery query) {
			return mode;
		}

		public void V() {
			mode = 0;
		}
	}

	/// <summary>The parts of a query the provider's evaluation (SelectCriteriaEvaluator) tells about (DbOptions.SQLCapabilityCriteria): v.</summary>
	internal static class OB
	{
		public static readonly OperationRank[] v = new OperationRank[] { OperationRank.SelectListItem, OperationRank.Where, OperationRank.Grouping };
	}

	/// <summary>
	/// The base of a query evaluation: CanExecute reads a SELECT with th, which asks tn of each column, ts of the
	/// criteria and tr of each GROUP BY item; what they refuse is kept (Y) as a part the client would evaluate in
	/// memory, as are the ORDER BY items and the OFFSET (the service's query text takes neither), and the result is
	/// Partial then (or what q sets). H stands for grouping the client checks again. bhy is the connection.
	/// </summary>
	internal abstract class ON : IQueryEvaluation
	{
		public static readonly object H = OperationRank.Grouping;

		protected internal IDataConnection bhy;
		private Result result;

		public IDataConnection GetConnection() {
			return bhy;
		}

		public void SetConnection(IDataConnection connection) {
			bhy = connection;
		}

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			result = new Result(query);
			SqlQueryStatement statement = query.GetQuery().GetStatement() as SqlQueryStatement;
			return statement == null ? result : th(statement);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new Result(query);
		}

		protected internal virtual IQueryEvaluationResult th(SqlQueryStatement statement) {
			foreach (SqlColumn column in statement.GetColumns()) {
				if (!tn(column)) {
					result.Add(column, OperationRank.SelectListItem);
				}
			}
			if (statement.GetCriteria() != null && !ts(statement.GetCriteria())) {
				result.Add(statement.GetCriteria(), OperationRank.Where);
			}
			foreach (SqlExpression item in statement.GetGroupBy()) {
				if (!tr(item)) {
					result.Add(item, OperationRank.Grouping);
				}
			}
			foreach (SqlOrderSpec order in statement.GetOrderBy()) {
				result.Add(order, OperationRank.OrderBy);
			}
			if (statement.GetOffsetExpr() != null) {
				result.Add(statement.GetOffsetExpr(), OperationRank.Offset);
			}
			return result;
		}

		protected internal virtual bool tn(SqlColumn column) {
			return false;
		}

		protected internal virtual bool ts(SqlExpression criteria) {
			return false;
		}

		/// <summary>Whether the criteria is one to tell about (base: any).</summary>
		protected internal virtual bool tt(SqlExpression criteria) {
			return criteria != null;
		}

		/// <summary>Whether the GROUP BY item is one the source may group by (base: a plain column).</summary>
		protected internal virtual bool tr(SqlExpression item) {
			return item is SqlGeneralColumn;
		}

		/// <summary>Keeps a part of the query (a criteria, or H) for the client to evaluate.</summary>
		protected void Y(object element) {
			result.Add(element, element is OperationRank ? (OperationRank)element : OperationRank.Where);
		}

		protected void q(ResultInfo info) {
			result.Info = info;
		}

		private sealed class Result : IQueryEvaluationResult
		{
			private readonly SQLQuery query;
			private readonly ItemList<object> elements = new ItemList<object>();
			private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();
			internal ResultInfo? Info;

			public Result(SQLQuery query) {
				this.query = query;
			}

			internal void Add(object element, OperationRank rank) {
				elements.Add(element);
				if (!operations.Contains(rank)) {
					operations.Put(rank, new ItemList<object>());
				}
				operations.Get(rank).Add(element);
			}

			public ResultInfo GetResultInfo() {
				return Info ?? (elements.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial);
			}

			public SQLQuery GetExecutableQuery() {
				return query;
			}

			public ItemList<object> GetUnsupportedElements() {
				return elements;
			}

			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
				return operations;
			}

			public KeyValueMap<object, object> GetExecutionTips() {
				return new KeyValueMap<object, object>();
			}
		}
	}

	/// <summary>The base of a function resolver (DbOptions.FunctionResolverExtension).</summary>
	internal abstract class FunctionResolverBase : IFunctionResolver
	{
		public abstract IFunction ResolveFunction(SqlFormulaColumn formula);

		public abstract IFunction Lookup(string name, int searchOption, string resolvesFunctionBehavior);

		public abstract void Register(IFunction function);

		public abstract bool IsServerSideFunction(SqlTable table, SqlFormulaColumn formula);
	}

	/// <summary>A function's argument or result: bound to a column (dynamic) or to a value (static).</summary>
	internal sealed class tw : IFunctionArg
	{
		private readonly ColumnInfo column;
		private readonly SqlValue value;

		public tw(ColumnInfo column, SqlValue value) {
			this.column = column;
			this.value = value;
		}

		public ColumnInfo GetDynamicBinding() {
			return column;
		}

		public SqlValue GetStaticBinding() {
			return value;
		}
	}

	/// <summary>The SQL statement-level helpers the provider's files call on the engine's classes.</summary>
	internal static class Statements
	{
		/// <summary>A column's name qualified by its table name (a function's full name, udf.name).</summary>
		public static string GetFullName(this SqlColumn column) {
			return FS.iS(column.GetTableName()) ? column.GetColumnName() : column.GetTableName() + "." + column.GetColumnName();
		}

		/// <summary>The data type (DbType) of a value expression's value: 16 text, 11 whole number, 8 other number, 3 boolean, 6 date.</summary>
		public static int GetParameterDataType(this SqlValueExpression expression) {
			switch (expression.Evaluate().GetValueType()) {
				case SqlValueType.NUMBER:
					string text = expression.GetParameterValueAsString();
					return FS.rb(text == null ? null : text.TrimStart('-')) ? 11 : 8;
				case SqlValueType.BOOLEAN:
					return 3;
				case SqlValueType.DATETIME:
					return 6;
				default:
					return 16;
			}
		}

		/// <summary>Takes the alias, table and value of another column.</summary>
		public static void Copy(this SqlColumn target, SqlColumn source) {
			target.SetAlias(source.GetAlias());
			target.SetTableName(source.GetTableName());
			target.SetTable(source.GetTable());
			target.SetValueExpr(source.GetValueExpr() == null ? null : (SqlExpression)source.GetValueExpr().Clone());
		}

		/// <summary>Adds a condition to the statement's criteria (with AND).</summary>
		public static void AddCondition(this SqlStatement statement, SqlConditionNode condition) {
			if (condition != null) {
				statement.SetCriteria(statement.GetCriteria() == null ? condition : new SqlCondition(statement.GetCriteria(), SqlLogicalOperator.And, condition));
			}
		}

		public static void AddTable(this SqlStatement statement, SqlTable table) {
			statement.GetTables().Add(table);
		}

		/// <summary>Whether a query is a SELECT DISTINCT.</summary>
		public static bool IsDistinct(this SqlQueryStatement statement) {
			SqlSelectStatement select = statement as SqlSelectStatement;
			return select != null && select.IsDistinct();
		}

		/// <summary>The engine keeps no per-group (EACH GROUP BY) items: an empty list.</summary>
		public static SqlCollection<SqlExpression> GetEachGroupBy(this SqlQueryStatement statement) {
			return new SqlCollection<SqlExpression>();
		}

		/// <summary>The engine reads no FROM LAST: false.</summary>
		public static bool GetFromLast(this SqlQueryStatement statement) {
			return false;
		}
	}
}

namespace EvdeFen.Sql.Support.Expressions
{
	/// <summary>The SQL types a function's result is given as.</summary>
	internal enum SqlTypes
	{
		Bit,
		Decimal,
		Double,
		Float,
		NVarChar
	}

	/// <summary>
	/// A function the service runs: its name, result type and least and most arguments. H registers one; Check refuses
	/// a call of a registered function with a number of arguments outside its range.
	/// </summary>
	internal sealed class FunctionInformation
	{
		private static readonly Dictionary<string, FunctionInformation> functions = new Dictionary<string, FunctionInformation>(StringComparer.OrdinalIgnoreCase);
		private readonly string name;
		private readonly int least;
		private readonly int most;

		public FunctionInformation(string name, SqlTypes type, int least, int most, bool aggregate) {
			this.name = name;
			this.least = least;
			this.most = most;
		}

		public static void H(FunctionInformation function) {
			lock (functions) {
				functions[function.name] = function;
			}
		}

		internal static void Check(SqlFormulaColumn formula) {
			FunctionInformation function;
			lock (functions) {
				functions.TryGetValue(formula.GetColumnName(), out function);
			}
			int count = formula.GetParameters().Size();
			if (function != null && (count < function.least || count > function.most)) {
				throw ehp220I.BBB.i("500", "The function {0} takes from {1} to {2} arguments.", function.name, function.least, function.most);
			}
			foreach (SqlExpression parameter in formula.GetParameters()) {
				if (parameter is SqlFormulaColumn) {
					Check((SqlFormulaColumn)parameter);
				}
			}
		}
	}
}

namespace EvdeFen.Sql.Support.Evaluators
{
	/// <summary>
	/// The query evaluation the provider names (DbOptions.QueryEvaluation): the provider's evaluation (SelectCriteriaEvaluator) of what
	/// the service runs, the rest being what the client evaluates in memory.
	/// </summary>
	internal sealed class MemoryEvaluator : ehp220I.SelectCriteriaEvaluator
	{
	}
}
