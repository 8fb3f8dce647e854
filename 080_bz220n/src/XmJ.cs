/*
 * Abstract tree node tied to one SQL statement and an owner value, holding a list of XBS<T>
 * children. Visiting handles children before the node itself. V reports this node's depth and
 * tables to the state, runs sb bottom-up over nested XmJ children, then calls DQ(true).
 */
using System;
using EvdeFen.Sql;
namespace bz220n
{
internal abstract class XmJ<T> : XBU<T> {
    private afe<XBS<T>> children;
    private SqlStatement statement;
    private T owner;
    protected XmJ(T owner, SqlStatement statement, XBS<T> parent) : base ( parent) {
        children = new afe<XBS<T>>();
        this.statement = statement;
        this.owner = owner;
    }
    private SqlTable GetStatementTable () {
        return bJ(Ms());
    }

    protected T Ml () {
        return owner;
    }
    public afe<XBS<T>> Mt () {
        return children;
    }
    public SqlStatement Ms () {
        return this.statement;
    }
    /// <summary>
    /// Counts steps along the bH chain until null. A node whose bH returns P, where P.bH returns
    /// null, gets 1; a node whose bH is null gets 0.
    /// </summary>
    protected int MC () {
        int depth = 0;
        XBS<T> current = bH ();
        while (current != null) {
            current = current.bH ();
            depth++;
        }
        return depth;
    }
    protected void MA () {
        // Any exception from bF, including from an override, is caught and dropped.
        try {
            bF(children);
        } catch (Exception) {}
    }
    protected virtual void bF(afe<XBS<T>> items) {
        items.Clear();
    }

    /// <summary>
    /// Children go first and sA is called for this node last, so the visitor gets a post-order
    /// walk.
    /// </summary>
    protected override void Qk<TVisit>(XaZ<TVisit, T> visitor) {
        Xqe<XBS<T>> items = Mt().W();
        try {
            while (items.MoveNext()) {
                XBS<T> child = items.Current;
                child.QI<TVisit>(visitor);
            }
        } finally {
            if (items != null) {
                ((IDisposable)items).Dispose();
            }
        }
        visitor.sA ( this, Ml ());
    }
    public void V(aHr state) {
        this.B (state);
        ProcessLevel(0, state);
        state.DQ(true);
    }
    public void B(aHr state) {
        afe<SqlTable> tables = sQ( state, Ms());
        state.tI (MC (), tables);
    }
    /// <summary>
    /// Only XmJ children are recursed into, each at level+1. sb runs after all descendants, so with
    /// one XmJ child the order is sb(1) on the child, then sb(0) on the root.
    /// </summary>
    private void ProcessLevel(int level, aHr state) {
        Xqe<XBS<T>> items = Mt().W();
        try {
            while (items.MoveNext()) {
                XBS<T> child = items.Current;
                if (child is XmJ<T>) {
                    ((XmJ<T>)child).ProcessLevel( level + 1, state);
                }
            }
        } finally {
            if (items != null) {
                ((IDisposable)items).Dispose();
            }
        }
        sb (level, state);
    }
    protected abstract void sb (int level, aHr state);
    /// <summary>
    /// The result is empty when the statement has no table; otherwise it holds exactly that one
    /// table.
    /// </summary>
    protected virtual afe<SqlTable> sQ (aHr state, SqlStatement sqlStatement) {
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
