using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace bz220n
{
	/// <summary>
	/// A value of the statement evaluator: Ao reads it, AD/AQ set it, Aw tells whether it is empty, tC compares it with
	/// another (in a context), Az gives its data type, Dv its rank.
	/// </summary>
	internal interface IEvaluatorValue
	{
		object Ao();
		void AD(object value);
		void AQ(object value);
		bool Aw();
		int tC(IEvaluatorValue other, EvaluationContext context);
		int Az();
		int Dv();
	}

	/// <summary>A plain value of the evaluator, of a data type (a System.Data.DbType value) and the text format it came in.</summary>
	internal class PlainValue : IEvaluatorValue
	{
		private object value;
		private readonly int dataType;
		private readonly string format;

		public PlainValue(object value) : this(value, (int)System.Data.DbType.Object, null) {
		}

		public PlainValue(object value, int dataType, string format) {
			this.value = value is DBNull ? null : value;
			this.dataType = dataType;
			this.format = format;
		}

		public object Ao() {
			return value;
		}

		public void AD(object value) {
			this.value = value;
		}

		public void AQ(object value) {
			this.value = value;
		}

		public bool Aw() {
			return value == null;
		}

		/// <summary>Compares the values: two of one comparable type as that type, else as invariant text.</summary>
		public int tC(IEvaluatorValue other, EvaluationContext context) {
			object right = other.Ao();
			if (value is IComparable && right != null && value.GetType() == right.GetType()) {
				return ((IComparable)value).CompareTo(right);
			}
			return string.CompareOrdinal(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
		}

		public int Az() {
			return dataType;
		}

		public int Dv() {
			return 0;
		}
	}

	/// <summary>The evaluator's empty value (V).</summary>
	internal static class SqlNullValue
	{
		public static readonly IEvaluatorValue V = new PlainValue(null);
	}

	/// <summary>The kinds of evaluator values: BH the registry, P the kind of a set of values (G its code).</summary>
	internal sealed class aWU
	{
		public static readonly aWU BH = new aWU();
		public readonly ValueKind P = new ValueKind(-98);
	}

	/// <summary>A kind of evaluator value: G gives its code.</summary>
	internal sealed class ValueKind
	{
		private readonly int code;

		public ValueKind(int code) {
			this.code = code;
		}

		public int G() {
			return code;
		}
	}

	/// <summary>The context of an evaluation: bs gives its value converter, gH the text format of its values.</summary>
	internal class EvaluationContext
	{
		private readonly string format;

		public EvaluationContext(string format) {
			this.format = format;
		}

		public ValueText bs(bool strict) {
			return new ValueText();
		}

		public string gH() {
			return format;
		}
	}

	/// <summary>Turns an evaluator value into its text form (vG), so that equal values of other forms compare equal.</summary>
	internal sealed class ValueText
	{
		public object vG(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A value of the evaluator that is a column of a table (QI) given by an expression (QR).</summary>
	internal class ColumnValue : PlainValue
	{
		private readonly SqlTable table;
		private readonly SqlExpression expression;

		public ColumnValue(SqlTable table, SqlExpression expression) : base(expression) {
			this.table = table;
			this.expression = expression;
		}

		public SqlTable QI() {
			return table;
		}

		public SqlExpression QR() {
			return expression;
		}
	}

	/// <summary>Name comparisons of the evaluator: r tells whether two names (aliases) are the same, ignoring case.</summary>
	internal static class XJp
	{
		public static bool r(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>A part of the evaluator's tree that may hold a table's column (Dk).</summary>
	internal abstract class aHB
	{
		public virtual bool Dk() {
			return false;
		}
	}

	/// <summary>The order in which the evaluator tries the targets of a node.</summary>
	internal class aHo
	{
	}

	/// <summary>An order of targets by their weights.</summary>
	internal sealed class aHS : aHo
	{
		internal readonly int[] Weights;

		public aHS(int[] weights) {
			Weights = weights;
		}
	}

	/// <summary>
	/// A node of the evaluator's tree: its name, its parent (DX), its children (Dl()), whether it can be handed to the
	/// source (DC), whether it holds targets (Ds), and the order of its targets (Dl(flag)).
	/// </summary>
	internal abstract class ExpressionNode : aHB
	{
		private readonly string name;
		private readonly ExpressionNode parent;
		private readonly afe<aHB> children = new afe<aHB>();

		protected ExpressionNode(string name, ExpressionNode parent) {
			this.name = name;
			this.parent = parent;
		}

		public ExpressionNode DX() {
			return parent;
		}

		public afe<aHB> Dl() {
			return children;
		}

		public virtual bool DC() {
			return false;
		}

		public virtual bool Ds() {
			return false;
		}

		public virtual aHo Dl(bool flag) {
			return new aHo();
		}

		public override string ToString() {
			return name;
		}
	}

	/// <summary>A node that holds a list of target values (AF counts them, W walks them, Add adds one).</summary>
	internal abstract class ListNode : ExpressionNode
	{
		private readonly afe<IEvaluatorValue> targets = new afe<IEvaluatorValue>();
		private readonly bool distinct;

		protected ListNode(string name, ExpressionNode parent, bool distinct) : base(name, parent) {
			this.distinct = distinct;
		}

		public int AF() {
			return targets.AF();
		}

		public Xqe<IEvaluatorValue> W() {
			return targets.W();
		}

		public void Add(IEvaluatorValue target) {
			targets.Add(target);
		}
	}

	/// <summary>The statement node a value node belongs to.</summary>
	internal class XBW
	{
	}

	/// <summary>A value node of the evaluator (D makes one like it).</summary>
	internal abstract class SubqueryNode
	{
	}

	/// <summary>
	/// A value node over a subquery: the subquery's result (Qw tells whether it fits, Qz reads its value) gives the
	/// node's value (Evaluate). a describes a result column (the part's ColumnInfo), B is the context, O forgets the value read.
	/// </summary>
	internal abstract class XaJ : SubqueryNode
	{
		private readonly SqlSubQueryExpression subQuery;
		private readonly string alias;
		private readonly ExpressionNode node;
		private readonly EvaluationContext context;
		private IEvaluatorValue value;

		protected XaJ(SqlSubQueryExpression subQuery, string alias, ExpressionNode node, bool flag, bool single, XBW owner, EvaluationContext context) {
			this.subQuery = subQuery;
			this.alias = alias;
			this.node = node;
			this.context = context;
		}

		protected abstract SubqueryNode D(SqlSubQueryExpression subQuery, string alias, ExpressionNode node, bool flag, XBW owner, EvaluationContext context);

		protected abstract bool Qw(IResultSet resultSet);

		protected abstract IEvaluatorValue Qz(IResultSet resultSet);

		/// <summary>The node's value from the subquery's result; an error when the result does not fit.</summary>
		internal IEvaluatorValue Evaluate(IResultSet resultSet) {
			if (value == null) {
				if (!Qw(resultSet)) {
					throw new mo("500", "The subquery [" + subQuery + "] must give one column and at most one row.");
				}
				value = Qz(resultSet);
			}
			return value;
		}

		public virtual void AN(EvaluationState state) {
		}

		public virtual ColumnInfo tD(int index, int dataType) {
			return a(index, dataType);
		}

		/// <summary>The result column's description (the part's ColumnInfo): its name (the alias) and type.</summary>
		protected ColumnInfo a(int index, int dataType) {
			ColumnInfo column = new ColumnInfo();
			column.Name = alias ?? "column" + index;
			column.DataType = DbTypeNames.i(dataType);
			return column;
		}

		protected EvaluationContext B() {
			return context;
		}

		protected void O() {
			value = null;
		}
	}

	/// <summary>The state of a walk over statement nodes: tI records the tables of a depth, DQ marks the walk done.</summary>
	internal class EvaluationState
	{
		internal readonly Dictionary<int, afe<SqlTable>> Tables = new Dictionary<int, afe<SqlTable>>();
		internal bool Done;

		public void tI(int depth, afe<SqlTable> tables) {
			Tables[depth] = tables;
		}

		public void DQ(bool done) {
			Done = done;
		}
	}

	/// <summary>Visits the nodes of a statement tree (sA: a node and its owner).</summary>
	internal interface IStatementTreeVisitor<TVisit, T>
	{
		void sA(StatementTreeNodeBase<T> node, T owner);
	}

	/// <summary>A node of a statement tree: its parent (bH); QI hands it to a visitor (Qk).</summary>
	internal abstract class StatementTreeNodeBase<T>
	{
		private readonly StatementTreeNodeBase<T> parent;

		protected StatementTreeNodeBase(StatementTreeNodeBase<T> parent) {
			this.parent = parent;
		}

		public StatementTreeNodeBase<T> bH() {
			return parent;
		}

		public void QI<TVisit>(IStatementTreeVisitor<TVisit, T> visitor) {
			Qk<TVisit>(visitor);
		}

		protected abstract void Qk<TVisit>(IStatementTreeVisitor<TVisit, T> visitor);
	}

	/// <summary>A node of a statement tree with children.</summary>
	internal abstract class XBU<T> : StatementTreeNodeBase<T>
	{
		protected XBU(StatementTreeNodeBase<T> parent) : base(parent) {
		}
	}
}
