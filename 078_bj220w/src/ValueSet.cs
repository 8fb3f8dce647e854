/*
 * Builds query-evaluation pieces: a sorted set of evaluator values, a subquery node that yields at
 * most one value, and an abstract query-tree node that keeps children, a statement and an item.
 * ValueSet stores values as keys under a shared placeholder object and orders them with CO.
 * UncorrelatedSubquery caches the column info of the single result column so eq can return it
 * later. NuX walks its subtree in post-order, handling children before the node itself.
 */
using EvdeFen.Sql;
using System.Collections.Generic;
using System;

namespace bj220w
{
	class ValueSet : NjK<IEvaluatorValue, object>, IEvaluatorValue
	{
		private int entityType;
		private NOV h;
		private static object NULL = new object();

		/// <summary>
		/// Sorts values whose cI() is true before all others and treats two such values as equal;
		/// only when neither is, ordering comes from x.ec(y, w).
		/// </summary>
		public sealed class CO : IComparer<IEvaluatorValue>
		{
			NOV w;

			public CO(NOV i) { this.w = i; }

			public int Compare (IEvaluatorValue x, IEvaluatorValue y)
			{
				return (x.cI () ? (y.cI () ? 0 : -int.MaxValue) : (y.cI () ? int.MaxValue : x.ec (y, w)));
			}
		}

		public ValueSet (int i, NOV h) : base (new ValueSet.CO (h))
		{
			this.entityType = i;
			this.h = h;
		}

		public virtual bool Dj(IEvaluatorValue j)
		{
			// For entityType 16, a value whose cI() is false is rebuilt through h before the
			// lookup, so it matches keys stored in that form.
			if (entityType == 16 && !j.cI())
				j = new EvaluatorValue(h.Du(false).Vw(j.cY()));

			return (ContainsKey(j));
		}

		/// <summary>
		/// Adds only when Dj finds no match, so duplicates are skipped; every key maps to the same
		/// NULL object.
		/// </summary>
		public void L(IEvaluatorValue j)
		{
			if (!Dj(j))
				xg(j, NULL);
		}

		public object cY()
		{
			return null;
		}

		public void cq(object o) { }

		public void cD(object o) { }

		public bool cI()
		{
			return V() == 0;
		}

		public int ec(IEvaluatorValue a_oOperandRight, NOV pV)
		{
			return 0;
		}

		public int cT()
		{
			return VZV.Op.B.K();
		}

		public int cZ()
		{
			return -99;
		}
	}
	sealed class ExactValueSet : ValueSet
	{
		public ExactValueSet(NOV pV) : base(-99, pV) { }

		/// <summary>
		/// Looks up the value as given, without the entityType 16 rebuild.
		/// </summary>
		public override bool Dj(IEvaluatorValue x)
		{
			return (ContainsKey(x));
		}
	}

	class UncorrelatedSubquery : SubqueryNode
	{
		internal UncorrelatedSubquery (SqlSubQueryExpression querySubQuery, string functionName, IExpressionNode parent, bool isSubqueryExpression, NNO j, NOV h) :
			base(querySubQuery, functionName, parent, isSubqueryExpression, true, j, h)
		{

		}

		protected override Njg M (SqlSubQueryExpression a, string tV, IExpressionNode a_rParent, bool a_bIsSubqueryExpression, NNO a_pAVManager, NOV pV)
		{
			Njg relation;

			relation = new UncorrelatedSubquery(a, tV, a_rParent, a_bIsSubqueryExpression, a_pAVManager, pV);

			return (relation);
		}

		/// <summary>
		/// Accepts the result set only when it has exactly one column and reports at most one
		/// affected row.
		/// </summary>
		protected override bool qZ (IResultSet a_rSet)
		{
			int nEstimatedRecords = a_rSet.GetRowsAffected();

			return a_rSet.GetColumnCount() == 1 && nEstimatedRecords <= 1;
		}
        ColumnInfo resultColumn;
		/// <summary>
		/// Stores the column info for column 0 so eq can return it; returns VZh.G when there is no
		/// row.
		/// </summary>
		protected override IEvaluatorValue Do (IResultSet a_rSet)
		{
			int type = a_rSet.GetMetadata()[0].GetDataType();
            resultColumn = K(0, type);
			return (a_rSet.Next() ? (IEvaluatorValue)(new EvaluatorValue(a_rSet.GetValue(0, type), type, L().AH())) : VZh.G);
		}

		public override void cj (Njj indices)
		{
			d ();
		}
        public override ColumnInfo eq(int columnIndex, int i)
        {
            return (resultColumn != null ? resultColumn : base.eq(columnIndex, i));
        }
	}

	abstract class NuX<TItem> : NNV<TItem>
	{
		private VBA<QueryTreeNode<TItem>> children;
		private SqlStatement statement;
		private TItem item;


		protected NuX(TItem a, SqlStatement a_rSelect, QueryTreeNode<TItem> r) :
			base(r)

		{
			this.children = new VBA<QueryTreeNode<TItem>>();
			this.statement = a_rSelect;
			this.item = a;
		}

		private SqlTable GetFirstTable () { return (DP (i())); }

		protected TItem d() { return (item); }

		public VBA<QueryTreeNode<TItem>> L() { return children; }

		public SqlStatement i() { return (statement); }

		/// <summary>
		/// Counts the steps along the DH() chain until it reaches null; a node whose DH() is null
		/// gives 0.
		/// </summary>
		protected int X ()
		{
			int n = 0;
			for (QueryTreeNode<TItem> rChild = DH(); rChild != null; rChild = rChild.DH(), n++) ;

			return (n);
		}

		/// <summary>
		/// Any exception thrown while clearing the children is swallowed.
		/// </summary>
		protected void G ()
		{
			try { Ds (children); } catch (Exception) { }
		}

		protected virtual void Ds (VBA<QueryTreeNode<TItem>> e)
		{
			e.Clear();
		}

		/// <summary>
		/// Children handle q first, then this node, giving post-order.
		/// </summary>
		protected override void qn<Q> (NOu<Q,TItem> q)
		{

			foreach (var cFor in L())
			{
				cFor.ql(q);
			}

			q.xq(this,d());
		}

		public void i(Njj a)
		{
			G (a);
			VisitChildren (0, a);
			a.MD (true);
		}

		public void G(Njj a)
		{
			VBA<SqlTable> aTables = xA(a, i());

			a.el(X(), aTables);
		}

		/// <summary>
		/// Only NuX children are descended into, each one level deeper; xH runs for a node after
		/// its whole subtree.
		/// </summary>
		void VisitChildren (int depth, Njj indices)
		{
			foreach (var cFor in L())
			{
				if (cFor is NuX<TItem>)
					(cFor as NuX<TItem>).VisitChildren (depth + 1, indices);
			}

			xH (depth, indices);
		}

		protected abstract void xH(int a, Njj a_oIndices);

		/// <summary>
		/// Returns a list holding the statement's first table, or an empty list when that table is
		/// null.
		/// </summary>
		protected virtual VBA<SqlTable> xA (Njj a, SqlStatement t)
		{
			VBA<SqlTable> aTables = new VBA<SqlTable> ();

			SqlTable first = GetFirstTable ();
			if (first != null)
				aTables.Add (first);

			return (aTables);
		}

		protected virtual SqlTable DP(SqlStatement a)
		{
			return a.GetTable();
		}
	}
}
