namespace SquareConnector {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using EvdeFen.Sql;

	/// <summary>
	/// A value of a request's query (name v, value L); Used marks one a path's {name} took.
	/// </summary>
	internal class QueryParameter2 {
		public readonly string v;
		public readonly string L;
		internal bool Used;

		public QueryParameter2(string name, string value) {
			v = name;
			L = value;
		}
	}

	/// <summary>
	/// A criterion the service takes (StatementTranslatorBase.QJ collects them).
	/// </summary>
	internal class FilterExpression {
		public readonly SqlCriteria Criteria;

		public FilterExpression(SqlCriteria criteria) {
			Criteria = criteria;
		}
	}

	/// <summary>
	/// Receives a statement value (TypeMapper.i).
	/// </summary>
	internal interface IValueSink {
		void Put(string value);
	}

	/// <summary>
	/// One side of a comparison: the column (no) or the value (nX; nK the values of an IN list).
	/// </summary>
	internal class ExpressionValue : IValueSink {
		private ColumnInfo column;
		private string value;
		private readonly ResultList<string> values = new ResultList<string>();

		public ExpressionValue() {
		}

		public ExpressionValue(ColumnInfo column) {
			this.column = column;
		}

		public void Put(string value) {
			this.value = value;
			values.Add(value);
		}

		public ColumnInfo no() {
			return column;
		}

		public string nX() {
			return value;
		}

		public ResultList<string> nK() {
			return values;
		}
	}

	/// <summary>
	/// The kinds of a JSON value the request bodies write (JsonBuilder.i): A text, K number, x boolean, c and apb
	/// JSON text written as it is.
	/// </summary>
	internal static class FieldTypes<T> {
		public const int A = 0;
		public const int K = 1;
		public const int x = 2;
		public const int c = 3;
		public const int apb = 4;
	}

	/// <summary>
	/// The type argument the part's files give FieldTypes.
	/// </summary>
	internal sealed class FieldType {
	}

	/// <summary>
	/// The criteria the service takes (DbOptions.SQLCapabilityCriteria): the comparisons of its filters.
	/// </summary>
	internal static class onT {
		public static readonly string[] R = { "=", ">", ">=", "<", "<=", "IN", "AND" };
	}

	/// <summary>
	/// Turns a statement into the service's request path: its table (v), statement (dnj), kind (dnk), columns (y) and,
	/// for an INSERT, the values of its columns (dnm). tI reads the criteria through QJ and dB (the subclass says what
	/// the service takes), tc gives the path; Y gives the path the statement makes.
	/// </summary>
	internal abstract class StatementTranslatorBase {
		protected internal SqlStatement dnj;
		protected internal TableMetadata y;
		protected internal StatementType dnk;
		protected internal string v;
		protected internal ResultList<QueryParameter2> dnm = new ResultList<QueryParameter2>();
		protected internal ResultList<FilterExpression> Filters = new ResultList<FilterExpression>();
		protected internal bool Supported = true;

		public void XJ(StatementType type) {
			dnk = type;
		}

		/// <summary>Reads the statement: an INSERT's column values, and whether the service takes its criteria.</summary>
		public virtual void tI() {
			dnm = new ResultList<QueryParameter2>();
			if (dnk == StatementType.INSERT) {
				foreach (SqlColumn column in dnj.GetColumns()) {
					SqlExpression value = column.GetValueExpr();
					if (value != null) {
						dnm.Add(new QueryParameter2(column.GetColumnName().ToLowerInvariant(), value.Evaluate().GetValueAsString(null)));
					}
				}
			}
			Filters = new ResultList<FilterExpression>();
			Supported = dnj.GetCriteria() == null || QJ(dnj.GetCriteria(), Filters, true);
		}

		public abstract string tc();

		/// <summary>
		/// A comparison of a column with a value (or an IN list) goes to dB; other expressions are not taken.
		/// </summary>
		public virtual bool QJ(SqlExpression expression, ResultList<FilterExpression> filters, bool option) {
			SqlCriteria criteria = expression as SqlCriteria;
			SqlColumn column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
			ColumnInfo info = column == null ? null : y.j(column.GetColumnName());
			if (info == null) {
				return false;
			}
			ExpressionValue right = new ExpressionValue();
			SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
			if (list != null) {
				foreach (SqlExpression item in list.GetExprList()) {
					if (!(item is SqlValueExpression)) {
						return false;
					}
					TypeMapper.i((SqlValueExpression)item, right);
				}
			} else if (criteria.GetRight() is SqlValueExpression) {
				TypeMapper.i((SqlValueExpression)criteria.GetRight(), right);
			} else {
				return false;
			}
			bool taken = dB(criteria.GetOperator(), new ExpressionValue(info), right, option);
			if (taken) {
				filters.Add(new FilterExpression(criteria));
			}
			return taken;
		}

		public abstract bool dB(ComparisonType comparison, ExpressionValue left, ExpressionValue right, bool option);

		/// <summary>The request path of the statement.</summary>
		public string Y() {
			return tc();
		}

		/// <summary>The path (of paths) whose {names} the values fill (the one with the most of them).</summary>
		public static string b(ResultList<QueryParameter2> values, string[] paths, bool escape) {
			return TypeMapper.oa(values, paths);
		}
	}

	/// <summary>
	/// The provider's query evaluation (DbOptions.QueryEvaluation): tm makes the translator (a) that says whether the
	/// service takes a query's criteria; a query whose criteria it does not take is partial, with those criteria.
	/// </summary>
	internal abstract class TranslatorFactoryBase : IQueryEvaluation {
		protected internal StatementTranslatorBase a;
		private IDataConnection connection;

		public abstract void tm();

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlStatement statement = query.GetQuery().GetStatement();
			if (query.GetQuery().GetStatementType() != StatementType.SELECT || statement.GetCriteria() == null) {
				return new EvaluationResult(query, new ItemList<object>());
			}
			tm();
			a.dnj = statement;
			a.y = TypeMapper.P(connection, statement.GetTableName());
			a.dnk = StatementType.SELECT;
			a.v = statement.GetTableName();
			a.tI();
			ItemList<object> unsupported = new ItemList<object>();
			if (!a.Supported) {
				CollectUnsupported(statement.GetCriteria(), unsupported);
			}
			return new EvaluationResult(query, unsupported);
		}

		/// <summary>The comparisons the translator did not take.</summary>
		private void CollectUnsupported(SqlConditionNode node, ItemList<object> unsupported) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				CollectUnsupported(condition.GetLeft(), unsupported);
				CollectUnsupported(condition.GetRight(), unsupported);
			} else if (!a.Filters.Fy().Any(filter => filter.Criteria == node)) {
				unsupported.Add(node);
			}
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new EvaluationResult(query, new ItemList<object>());
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection connection) {
			this.connection = connection;
		}

		private sealed class EvaluationResult : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly ItemList<object> unsupported;

			public EvaluationResult(SQLQuery query, ItemList<object> unsupported) {
				this.query = query;
				this.unsupported = unsupported;
			}

			public ResultInfo GetResultInfo() {
				return unsupported.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial;
			}

			public SQLQuery GetExecutableQuery() {
				return query;
			}

			public ItemList<object> GetUnsupportedElements() {
				return unsupported;
			}

			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
				return new KeyValueMap<OperationRank, ItemList<object>>();
			}

			public KeyValueMap<object, object> GetExecutionTips() {
				return new KeyValueMap<object, object>();
			}
		}
	}

	/// <summary>
	/// The provider's query slicer rules (DbOptions.QuerySlicer): te fills v with the columns of a table (n) whose
	/// values the service takes one per request, and H with how many values a request takes (1 unless te says so).
	/// </summary>
	internal abstract class ColumnRulesBase {
		protected internal ContextVariableMap<string, string[]> v = new ContextVariableMap<string, string[]>();
		protected internal string n;
		protected internal int H = 1;

		public abstract void te();

		/// <summary>The columns of the table whose values are sent one request at a time (none: an empty list).</summary>
		public string[] Columns(string table) {
			v = new ContextVariableMap<string, string[]>();
			n = table;
			H = 1;
			te();
			return v.T(table.ToLowerInvariant()) ?? new string[0];
		}
	}
}
