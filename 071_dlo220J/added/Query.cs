using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace dlo220J {
	/// <summary>A request parameter from a statement: its name (N), value (f), comparison (u) and column (o).</summary>
	internal sealed class RequestParameter {
		private readonly string name;
		private readonly string value;
		private readonly ComparisonType comparison;
		private readonly ColumnInfo column;

		public RequestParameter(string name, string value) : this(name, value, ComparisonType.NONE, null) {
		}

		public RequestParameter(string name, string value, ComparisonType comparison, ColumnInfo column) {
			this.name = name;
			this.value = value;
			this.comparison = comparison;
			this.column = column;
		}

		public string N() {
			return name;
		}

		public string f() {
			return value;
		}

		public ComparisonType u() {
			return comparison;
		}

		public ColumnInfo o() {
			return column;
		}
	}

	/// <summary>
	/// One side of a comparison of the WHERE clause (OperationHelpers.X fills it): its text (t: the column's name or the value),
	/// its column (X) and the values of an IN list (vF).
	/// </summary>
	internal sealed class ComparisonSide {
		public string t;
		public ColumnInfo X;
		private QDH<string> values;

		public string vS() {
			return t;
		}

		public ColumnInfo vj() {
			return X;
		}

		public QDH<string> vF() {
			return values;
		}

		internal void SetValues(QDH<string> list) {
			values = list;
		}
	}

	/// <summary>A part of a query (an element and the clause it is in) that a request carries.</summary>
	internal sealed class PZv {
		public readonly object Element;
		public readonly OperationRank Rank;

		public PZv(object element, OperationRank rank) {
			Element = element;
			Rank = rank;
		}
	}

	/// <summary>How a column gets its value on insert (mT; ServerGenerated: the service gives it).</summary>
	internal sealed class InsertValueSource {
		public enum mT {
			ServerGenerated
		}

		public readonly mT Kind;
		public readonly int Ordinal;

		public InsertValueSource(mT kind, int ordinal) {
			Kind = kind;
			Ordinal = ordinal;
		}
	}

	/// <summary>An analyzer of a statement's WHERE clause: SW tells whether the request can carry the expression.</summary>
	internal interface IWhereClauseAnalyzer {
		bool SW(SqlExpression expression, QDH<RequestParameter> filters, bool isCaseSensitive);
	}

	/// <summary>
	/// The base of a statement's analysis into a request of the service (GmailQueryAnalyzer): N reads the selected columns (MX), the
	/// values the statement sets (Q, by lower-case column name), the comparisons of the WHERE clause (SW, cz: into
	/// the request parameters R, by lower-case name) and then builds the request (MB: its path che). d lists the
	/// parts of the query the request carries. A (static) fills an endpoint's placeholders from the parameters.
	/// </summary>
	internal abstract class RequestAnalyzerBase : IWhereClauseAnalyzer {
		protected internal readonly SqlStatement statement;
		protected internal readonly TableColumns schema;
		protected internal StatementType chf = StatementType.SELECT;
		protected internal string che;
		protected internal TableInfo u;
		protected internal NameValueMap R = new NameValueMap();
		protected internal NameValueMap Q = new NameValueMap();
		protected internal QDH<PZv> d = new QDH<PZv>();

		protected RequestAnalyzerBase(SqlStatement statement, TableColumns schema) {
			this.statement = statement;
			this.schema = schema;
		}

		public void e(StatementType statementType) {
			chf = statementType;
		}

		public void f(TableInfo table) {
			u = table;
		}

		public string w() {
			return che;
		}

		public NameValueMap G() {
			return R;
		}

		public void N() {
			foreach(SqlColumn column in statement.GetColumns()) {
				if(chf == StatementType.SELECT) {
					MX(column);
				} else if(column.GetValueExpr() != null) {
					string name = column.GetColumnName();
					Q.Y(name.ToLowerInvariant(), new RequestParameter(name, OperationHelpers.ValueOf(column.GetValueExpr()), ComparisonType.EQUAL, schema.q(name)));
				}
			}
			if(statement.GetCriteria() != null) {
				SW(statement.GetCriteria(), new QDH<RequestParameter>(), false);
			}
			MB();
		}

		public virtual bool MX(SqlColumn column) {
			return true;
		}

		protected internal virtual void MB() {
		}

		/// <summary>A comparison of a column with a value (or an AND of them) goes to cz; anything else is not carried.</summary>
		public virtual bool SW(SqlExpression expression, QDH<RequestParameter> filters, bool isCaseSensitive) {
			if(expression is SqlCondition) {
				SqlCondition condition = (SqlCondition)expression;
				return condition.GetLogicOp() == SqlLogicalOperator.And
					&& SW(condition.GetLeft(), filters, isCaseSensitive) & SW(condition.GetRight(), filters, isCaseSensitive);
			}
			SqlCriteria criteria = expression as SqlCriteria;
			ComparisonSide left = new ComparisonSide();
			ComparisonSide right = new ComparisonSide();
			if(criteria == null || !OperationHelpers.X(criteria, left, right, schema, criteria.GetOperator(), null)) {
				return false;
			}
			if(!cz(criteria.GetOperator(), left, right, isCaseSensitive)) {
				return false;
			}
			filters.Add(new RequestParameter(left.t, right.t, criteria.GetOperator(), left.X));
			return true;
		}

		public virtual bool cz(ComparisonType comparison, ComparisonSide left, ComparisonSide right, bool isCaseSensitive) {
			R.Y(left.t.ToLowerInvariant(), new RequestParameter(left.t, right.t, comparison, left.X));
			return true;
		}

		/// <summary>
		/// The path of the most specific endpoint whose placeholders ("{id}") the parameters all give, with them
		/// filled in (they stay among the parameters, for the columns that mirror them); the other parameters follow
		/// as the query string.
		/// </summary>
		public static string A(NameValueMap parameters, string[] endpoints, bool appendQuery, bool encode) {
			if(endpoints == null) {
				throw new ProviderException("400", "The statement is not supported on this table.");
			}
			string chosen = null;
			int chosenCount = -1;
			foreach(string endpoint in endpoints) {
				List<string> names = Placeholders(endpoint);
				if(names.Count > chosenCount && names.TrueForAll(name => parameters.ContainsKey(name.ToLowerInvariant()))) {
					chosen = endpoint;
					chosenCount = names.Count;
				}
			}
			if(chosen == null) {
				throw new ProviderException("400", "The WHERE clause must give " + string.Join(", ", Placeholders(endpoints[0]).ToArray()) + ".");
			}
			StringBuilder path = new StringBuilder(chosen);
			foreach(string name in Placeholders(chosen)) {
				RequestParameter value = (RequestParameter)parameters.N(name.ToLowerInvariant());
				path.Replace("{" + name + "}", Encode(value.f(), encode));
			}
			if(appendQuery) {
				string separator = "?";
				foreach(string key in parameters.Names()) {
					RequestParameter value = (RequestParameter)parameters.N(key);
					if(Placeholders(chosen).Exists(name => TextHelpers.Lr(name, key))) {
						continue;
					}
					path.Append(separator).Append(Encode(value.N(), encode)).Append('=').Append(Encode(value.f(), encode));
					separator = "&";
				}
			}
			return path.ToString();
		}

		private static List<string> Placeholders(string endpoint) {
			List<string> names = new List<string>();
			int start;
			int end = 0;
			while((start = endpoint.IndexOf('{', end)) >= 0 && (end = endpoint.IndexOf('}', start)) > 0) {
				names.Add(endpoint.Substring(start + 1, end - start - 1));
			}
			return names;
		}

		private static string Encode(string value, bool encode) {
			return encode ? Uri.EscapeDataString(value ?? "") : value;
		}
	}

	/// <summary>
	/// The provider's query evaluation (DbOptions.QueryEvaluation): which parts of a SELECT the source runs. A
	/// WHERE clause the source does not take whole (vM false; the parts it leaves are named with f) makes the result
	/// partial, or none (D) when the query can't run on the source at all (vg false). i stands for the WHERE clause
	/// in the parts a request carries.
	/// </summary>
	internal class QueryEvaluationBase : IQueryEvaluation {
		public static readonly object i = "WHERE";

		protected internal GmailConnection beo;
		protected internal SqlQueryStatement current;
		private SQLQuery query;
		private ItemList<object> unsupported;
		private KeyValueMap<OperationRank, ItemList<object>> operations;
		private ResultInfo info;

		public IQueryEvaluationResult CanExecute(SQLQuery sqlQuery) {
			SqlQueryStatement select = sqlQuery.GetQuery().GetStatement() as SqlQueryStatement;
			if(select == null) {
				return CanExecuteCUD(sqlQuery);
			}
			Start(sqlQuery);
			current = select;
			return vB(select);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery sqlQuery) {
			Start(sqlQuery);
			return Result();
		}

		public IDataConnection GetConnection() {
			return beo;
		}

		public void SetConnection(IDataConnection connection) {
			beo = (GmailConnection)connection;
		}

		protected internal virtual IQueryEvaluationResult vB(SqlQueryStatement select) {
			SqlExpression criteria = select.GetCriteria();
			if(criteria != null && !vM(criteria) && !vg(criteria)) {
				D(ResultInfo.None);
			}
			return Result();
		}

		protected internal virtual bool vM(SqlExpression expression) {
			return true;
		}

		protected internal virtual bool vg(SqlExpression expression) {
			return true;
		}

		protected internal void D(ResultInfo resultInfo) {
			info = resultInfo;
		}

		protected internal void f(object element, OperationRank rank) {
			unsupported.Add(element);
			if(!operations.ContainsKey(rank)) {
				operations.Put(rank, new ItemList<object>());
			}
			operations.Get(rank).Add(element);
			if(info == ResultInfo.Complete) {
				info = ResultInfo.Partial;
			}
		}

		private void Start(SQLQuery sqlQuery) {
			query = sqlQuery;
			unsupported = new ItemList<object>();
			operations = new KeyValueMap<OperationRank, ItemList<object>>();
			info = ResultInfo.Complete;
		}

		private IQueryEvaluationResult Result() {
			return new Evaluation(query, info, unsupported, operations);
		}

		private sealed class Evaluation : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly ResultInfo info;
			private readonly ItemList<object> unsupported;
			private readonly KeyValueMap<OperationRank, ItemList<object>> operations;

			public Evaluation(SQLQuery query, ResultInfo info, ItemList<object> unsupported, KeyValueMap<OperationRank, ItemList<object>> operations) {
				this.query = query;
				this.info = info;
				this.unsupported = unsupported;
				this.operations = operations;
			}

			public ResultInfo GetResultInfo() { return info; }
			public SQLQuery GetExecutableQuery() { return query; }
			public ItemList<object> GetUnsupportedElements() { return unsupported; }
			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return operations; }
			public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
		}
	}

	/// <summary>
	/// The query evaluation of a provider whose requests an analyzer builds (UB): the WHERE clause is taken when the
	/// analyzer carries it whole; Op tells how a column gets its value on insert (null: from the statement).
	/// </summary>
	internal abstract class AnalyzerQueryEvaluation : QueryEvaluationBase {
		protected internal abstract IWhereClauseAnalyzer UB(TableColumns schema, SqlStatement statement);

		protected internal override bool vM(SqlExpression expression) {
			IWhereClauseAnalyzer analyzer = UB(OperationHelpers.C(beo, current.GetTableName()), current);
			bool taken = analyzer.SW(expression, new QDH<RequestParameter>(), false);
			if(!taken) {
				f(expression, OperationRank.Where);
			}
			return taken;
		}

		protected internal virtual object Op(string tableName, string columnName) {
			return null;
		}
	}

	/// <summary>The base of the translators of a query's criteria into a service's search (MailSearchTranslator); it adds nothing to them.</summary>
	internal abstract class SearchTranslatorBase {
	}
}

namespace dlo220J {
	/// <summary>The type codes of the columns (the System.Data.DbType numbers) the analyzers compare with.</summary>
	internal static class DataTypeId {
		public const int Datetime = 6;
	}
}
