using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace dlo220J {
	// The bases of the SQL evaluator (values, nodes, subqueries, statement trees and their visitors, the evaluation's
	// context and state) that the part's evaluator files (TypedValue, ValueSet, ScalarSubqueryValue, InTargetList, NestedStatementNode) stand on. They name nothing of
	// the provider (only the engine's statement classes), so other parts' copies of those files can stand on them.

	/// <summary>
	/// A value of the evaluator: Uc is the raw value (FQ replaces it; FX lets an operator hand a converted form
	/// back), UW tells SQL null, SK orders it against another value in a context, UO is its kind (TypedValue.ValueKind), US its
	/// type code (the System.Data.DbType numbers).
	/// </summary>
	internal interface IEvaluatorValue {
		object Uc();

		void FQ(object value);

		void FX(object value);

		bool UW();

		int SK(IEvaluatorValue other, EvaluationContext context);

		int UO();

		int US();
	}

	/// <summary>A plain value (of the type code given, else the code of its runtime type).</summary>
	internal class PlainValue : TypedValue {
		private readonly int dataType;

		public PlainValue(object value) : base(value, false) {
			dataType = TypeCodeOf(Uc());
		}

		public PlainValue(object value, int dataType, bool preferTime) : base(value, preferTime) {
			this.dataType = dataType;
		}

		public override int US() {
			return dataType;
		}

		private static int TypeCodeOf(object value) {
			if(value is TimeOfDayValue) {
				return 17;
			}
			if(value == null) {
				return 13;
			}
			switch(Type.GetTypeCode(value.GetType())) {
				case TypeCode.Byte: return 2;
				case TypeCode.Int16: return 10;
				case TypeCode.Int32: return 11;
				case TypeCode.Int64: return 12;
				case TypeCode.Single: return 15;
				case TypeCode.Double: return 8;
				case TypeCode.Decimal: return 7;
				case TypeCode.Boolean: return 3;
				case TypeCode.String: return 16;
				case TypeCode.DateTime: return 6;
				default: return value is byte[] ? 1 : 13;
			}
		}
	}

	/// <summary>The value of no row (c): SQL null.</summary>
	internal static class SqlNullValue {
		public static readonly IEvaluatorValue c = new PlainValue((object)null);
	}

	/// <summary>
	/// The context of an evaluation: whether strings compare ignoring case (tQ), whether times are kept as times of
	/// day (tp), and its literal parser (Lp).
	/// </summary>
	internal class EvaluationContext {
		private readonly bool ignoreCase;
		private readonly bool preferTime;

		public EvaluationContext(bool ignoreCase, bool preferTime) {
			this.ignoreCase = ignoreCase;
			this.preferTime = preferTime;
		}

		public bool tQ() {
			return ignoreCase;
		}

		public bool tp() {
			return preferTime;
		}

		/// <summary>The parser of literals (strict: a literal must be of the type asked).</summary>
		public LiteralParser Lp(bool strict) {
			return new LiteralParser(strict);
		}

		/// <summary>
		/// Turns literals into values: w a date, time or date-time literal (type code 6, 5 or 17) into a DateTimeValue (null
		/// when it is none), aY a value into the text form the evaluator keeps string sets in.
		/// </summary>
		internal sealed class LiteralParser {
			private readonly bool strict;

			public LiteralParser(bool strict) {
				this.strict = strict;
			}

			public object w(string literal, int sqlType, int flags) {
				DateTimeValue parsed = literal == null ? null : DateTimeValue.Parse(literal.Trim());
				if(parsed == null) {
					return null;
				}
				if(sqlType == 17 && parsed.dc() != 2) {
					if(strict && parsed.dc() == 1) {
						return null;
					}
					parsed.Cs(2);
				} else if(sqlType == 5) {
					parsed.Cs(1);
				}
				return parsed;
			}

			public object aY(object value) {
				return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// A sorted map (by the comparer given): vg puts, f is the count. The evaluator's value sets (ValueSet) are ones.
	/// </summary>
	internal class PJf<TKey, TValue> : SortedDictionary<TKey, TValue> {
		public PJf(IComparer<TKey> comparer) : base(comparer) {
		}

		public void vg(TKey key, TValue value) {
			this[key] = value;
		}

		public int f() {
			return Count;
		}
	}

	/// <summary>
	/// A node of an expression tree: its name, parent (Uj), children (UF) and the values it holds (C walks them, FQ
	/// counts them). Ud, UL and Uy are the node's answers to the evaluator's questions (whether it stands for a list,
	/// whether its tree is an aggregate's, whether a child is one); Un groups its values.
	/// </summary>
	internal class ExpressionNode {
		private readonly string name;
		private readonly ExpressionNode parent;
		private readonly QDH<ExpressionNode> children = new QDH<ExpressionNode>();
		private readonly QDH<IEvaluatorValue> values = new QDH<IEvaluatorValue>();

		public ExpressionNode(string name, ExpressionNode parent) {
			this.name = name;
			this.parent = parent;
			if(parent != null) {
				parent.children.Add(this);
			}
		}

		public string Name() {
			return name;
		}

		public ExpressionNode Uj() {
			return parent;
		}

		public QDH<ExpressionNode> UF() {
			return children;
		}

		public void Add(IEvaluatorValue value) {
			values.Add(value);
		}

		public PfA<IEvaluatorValue> C() {
			return values.C();
		}

		public int FQ() {
			return values.FQ();
		}

		public virtual bool Ud() {
			return false;
		}

		public virtual bool UL() {
			return false;
		}

		public virtual bool Uy() {
			return false;
		}

		/// <summary>The values as one group.</summary>
		public virtual ValueGrouping Un(bool forComparison) {
			return new ValueGrouping(new[] { FQ() });
		}
	}

	/// <summary>How a node's values fall into groups: the size of each group.</summary>
	internal class ValueGrouping {
		private readonly int[] sizes;

		public ValueGrouping(int[] sizes) {
			this.sizes = sizes;
		}

		public int[] Sizes() {
			return sizes;
		}
	}

	/// <summary>Groups of values of the sizes given (one group a target of an IN list: InTargetList).</summary>
	internal sealed class FixedValueGrouping : ValueGrouping {
		public FixedValueGrouping(int[] sizes) : base(sizes) {
		}
	}

	/// <summary>A list node (the targets of an IN): a node whose values are its items, in order (the flag says so).</summary>
	internal class ListNode : ExpressionNode {
		public ListNode(string name, ExpressionNode parent, bool ordered) : base(name, parent) {
		}
	}

	/// <summary>
	/// A value that is a column of a table in the statement (dK the table, dz the column's expression); its value is
	/// the row's, set with FQ.
	/// </summary>
	internal class ColumnValue : TypedValue {
		private readonly SqlTable table;
		private readonly SqlExpression column;
		private readonly int dataType;

		public ColumnValue(SqlTable table, SqlExpression column, int dataType) : base(null, false) {
			this.table = table;
			this.column = column;
			this.dataType = dataType;
		}

		public SqlTable dK() {
			return table;
		}

		public SqlExpression dz() {
			return column;
		}

		public override int US() {
			return dataType;
		}
	}

	/// <summary>Runs the subqueries of an evaluation.</summary>
	internal interface ISubqueryRunner {
		IResultSet Run(SqlSubQueryExpression query);
	}

	/// <summary>
	/// The state of an evaluation: the tables of each level of nested statements (vU) and whether they are all in
	/// (UX).
	/// </summary>
	internal class EvaluationState {
		private readonly Dictionary<int, QDH<SqlTable>> tables = new Dictionary<int, QDH<SqlTable>>();
		private bool complete;

		public void vU(int level, QDH<SqlTable> levelTables) {
			QDH<SqlTable> known;
			if(!tables.TryGetValue(level, out known)) {
				known = new QDH<SqlTable>();
				tables[level] = known;
			}
			foreach(SqlTable table in levelTables) {
				known.Add(table);
			}
		}

		public void UX(bool isComplete) {
			complete = isComplete;
		}

		public QDH<SqlTable> Tables(int level) {
			QDH<SqlTable> known;
			return tables.TryGetValue(level, out known) ? known : new QDH<SqlTable>();
		}

		public bool Complete() {
			return complete;
		}
	}

	/// <summary>
	/// A node that stands for a subquery (U makes another one like it; Uc readies it for a new evaluation).
	/// </summary>
	internal abstract class SubqueryNode : ExpressionNode {
		protected SubqueryNode(string name, ExpressionNode parent) : base(name, parent) {
		}

		protected abstract SubqueryNode U(SqlSubQueryExpression query, string name, ExpressionNode parent, bool isExpression, ISubqueryRunner runner, EvaluationContext context);

		public abstract void Uc(EvaluationState state);
	}

	/// <summary>
	/// A subquery (an expression's, or a condition's) whose result is a value (single) or a set: runs the query
	/// through the runner once (Value), checks the result's shape (LL) and reads it (Lt); f forgets the value read;
	/// Si and H describe a column of the result; k is the evaluation's context.
	/// </summary>
	internal abstract class PPO : SubqueryNode {
		private readonly SqlSubQueryExpression query;
		private readonly bool single;
		private readonly ISubqueryRunner runner;
		private readonly EvaluationContext context;
		private IEvaluatorValue value;

		protected PPO(SqlSubQueryExpression query, string name, ExpressionNode parent, bool isExpression, bool single, ISubqueryRunner runner, EvaluationContext context) : base(name, parent) {
			this.query = query;
			this.single = single;
			this.runner = runner;
			this.context = context;
		}

		protected abstract bool LL(IResultSet result);

		protected abstract IEvaluatorValue Lt(IResultSet result);

		public IEvaluatorValue Value() {
			if(value == null) {
				IResultSet result = runner.Run(query);
				try {
					if(!LL(result)) {
						throw new ProviderException("", "The subquery " + Name() + " returns more than one " + (single ? "value." : "column."));
					}
					value = Lt(result);
				} finally {
					result.Close();
				}
			}
			return value;
		}

		public override void Uc(EvaluationState state) {
			f();
		}

		protected void f() {
			value = null;
		}

		protected EvaluationContext k() {
			return context;
		}

		public virtual ColumnInfo Si(int index, int dataType) {
			return H(index, dataType);
		}

		protected ColumnInfo H(int index, int dataType) {
			return new ColumnInfo(index == 0 ? Name() : Name() + index, dataType, 0);
		}
	}

	/// <summary>A node of a tree of nested statements (Lp its parent); LS lets a visitor visit it (Lv).</summary>
	internal interface IStatementTreeNode<TOwner> {
		IStatementTreeNode<TOwner> Lp();

		void LS<TItem>(IStatementTreeVisitor<TItem, TOwner> visitor);
	}

	/// <summary>Visits the nodes of a tree of nested statements (vy: a node and the owner of its tree).</summary>
	internal interface IStatementTreeVisitor<TItem, TOwner> {
		void vy(IStatementTreeNode<TOwner> node, TOwner owner);
	}

	/// <summary>The base of a node of a tree of nested statements: its parent, and the visit (Lv) that LS runs.</summary>
	internal abstract class StatementTreeNodeBase<TOwner> : IStatementTreeNode<TOwner> {
		private readonly IStatementTreeNode<TOwner> parent;

		protected StatementTreeNodeBase(IStatementTreeNode<TOwner> parent) {
			this.parent = parent;
		}

		public IStatementTreeNode<TOwner> Lp() {
			return parent;
		}

		public void LS<TItem>(IStatementTreeVisitor<TItem, TOwner> visitor) {
			Lv(visitor);
		}

		protected abstract void Lv<TItem>(IStatementTreeVisitor<TItem, TOwner> visitor);
	}
}
