/*
 * Models a tree of nested SQL statements, where each node keeps its statement, an owner and its
 * child nodes. V is the entry point. It first registers this node's tables with the state under
 * the node's depth from MC, then runs the level passes through ProcessLevel, then calls DQ(true)
 * on the state. Subclasses supply the per-level work in sb and can override which tables are
 * registered (sQ) or which table is used (bJ). Visiting with Qk is post-order: all children are
 * visited before sA is called for this node.
 */
using System;
using EvdeFen.Sql;
namespace bz220n
{
internal abstract class NestedStatementNode<T> : XBU<T> {
    private afe<StatementTreeNodeBase<T>> children;
    private SqlStatement statement;
    private T owner;
    protected NestedStatementNode(T owner, SqlStatement statement, StatementTreeNodeBase<T> parent) : base ( parent) {
        children = new afe<StatementTreeNodeBase<T>>();
        this.statement = statement;
        this.owner = owner;
    }
    private SqlTable GetStatementTable () {
        return bJ(Ms());
    }

    protected T Ml () {
        return owner;
    }
    public afe<StatementTreeNodeBase<T>> Mt () {
        return children;
    }
    public SqlStatement Ms () {
        return this.statement;
    }
    /// <summary>
    /// Counts ancestors through bH. A node whose parent has no parent gets 1, and a node with no
    /// parent gets 0.
    /// </summary>
    protected int MC () {
        int depth = 0;
        StatementTreeNodeBase<T> current = bH ();
        while (current != null) {
            current = current.bH ();
            depth++;
        }
        return depth;
    }
    protected void MA () {
        // Any exception from bF, including one from an override, is swallowed, so the children may
        // not be cleared.
        try {
            bF(children);
        } catch (Exception) {}
    }
    protected virtual void bF(afe<StatementTreeNodeBase<T>> items) {
        items.Clear();
    }

    protected override void Qk<TVisit>(IStatementTreeVisitor<TVisit, T> visitor) {
        Xqe<StatementTreeNodeBase<T>> items = Mt().W();
        try {
            while (items.MoveNext()) {
                StatementTreeNodeBase<T> child = items.Current;
                child.QI<TVisit>(visitor);
            }
        } finally {
            if (items != null) {
                ((IDisposable)items).Dispose();
            }
        }
        // Runs after every child has been visited, so children are always reported before their
        // owner.
        visitor.sA ( this, Ml ());
    }
    public void V(EvaluationState state) {
        this.B (state);
        // The level here is relative and starts at 0 for this node whatever MC returns. Child
        // nodes that are not NestedStatementNode are skipped.
        ProcessLevel(0, state);
        state.DQ(true);
    }
    public void B(EvaluationState state) {
        afe<SqlTable> tables = sQ( state, Ms());
        state.tI (MC (), tables);
    }
    /// <summary>
    /// Depth-first: nested NestedStatementNode children run with level + 1 before sb runs for this level, so the
    /// deepest level is handled first.
    /// </summary>
    private void ProcessLevel(int level, EvaluationState state) {
        Xqe<StatementTreeNodeBase<T>> items = Mt().W();
        try {
            while (items.MoveNext()) {
                StatementTreeNodeBase<T> child = items.Current;
                if (child is NestedStatementNode<T>) {
                    ((NestedStatementNode<T>)child).ProcessLevel( level + 1, state);
                }
            }
        } finally {
            if (items != null) {
                ((IDisposable)items).Dispose();
            }
        }
        sb (level, state);
    }
    protected abstract void sb (int level, EvaluationState state);
    /// <summary>
    /// Gives a list with the statement's table, or an empty list when bJ returns null. The
    /// sqlStatement argument is not used here, because the table comes from Ms.
    /// </summary>
    protected virtual afe<SqlTable> sQ (EvaluationState state, SqlStatement sqlStatement) {
        afe<SqlTable> tables = new afe<SqlTable>();
        SqlTable table = GetStatementTable ();
        if (table != null) {
            tables.Add(table);
        }
        return tables;
    }
    protected virtual SqlTable bJ (SqlStatement sqlStatement) {
        return sqlStatement.GetTable ();
    }
}
}
