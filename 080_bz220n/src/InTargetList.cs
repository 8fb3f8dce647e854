/*
 * Represents an IN list of target expressions that can be turned into SQL column expressions for
 * one table. r returns those column expressions only when every item is a column of that table.
 * When the list holds more than one item, Dl builds an aHS from the weights that d fills with 1
 * for each item.
 */
using System;
using EvdeFen.Sql;
namespace bz220n
{
internal sealed class InTargetList : ListNode {
    /// <summary>
    /// Null until d runs. After that it holds one entry per item, each set to 1.
    /// </summary>
    private int[] weights;
    public InTargetList(ExpressionNode node) : base("IN(targets)", node, true) {
    }
    public SqlExpression[] r(SqlTable table) {
        SqlExpression[] expressions = new SqlExpression[AF()];
        int index = 0;
        Xqe<IEvaluatorValue> items = W();
        try {
            while (items.MoveNext()) {
                IEvaluatorValue item = items.Current;
                // Stops at the first item that is not a ColumnValue or whose alias XJp.r does not
                // match the table alias. A partly filled array is never returned.
                if (!(item is ColumnValue) || !XJp.r(((ColumnValue)item).QI().GetAlias(), table.GetAlias())) {
                    return null;
                }
                expressions[index++] = ((ColumnValue)item).QR();
            }
        } finally {
            if (items != null) {
                ((IDisposable)items).Dispose();
            }
        }
        return expressions;
    }
    public override bool Ds() {
        return true;
    }
    public override bool DC() {
        ExpressionNode node = this;
        while (node.DX() != null) {
            node = node.DX();
        }
        // Follows DX to the end of the chain. If that end is this node itself, the result is
        // false.
        return node != this && node.DC();
    }
    public override bool Dk() {
        Xqe<aHB> children = Dl().W();
        try {
            while (children.MoveNext()) {
                aHB child = children.Current;
                if (child.Dk()) {
                    return true;
                }
            }
        } finally {
            if (children != null) {
                ((IDisposable)children).Dispose();
            }
        }
        return false;
    }
    public override aHo Dl(bool flag) {
        // With one item or none, base handling applies. For two or more, weights is passed as it
        // stands.
        return AF() > 1 ? new aHS(weights) : base.Dl(flag);
    }
    public void d() {
        weights = new int[AF ()];
        for (int index = 0; index < AF(); index++) {
            weights[index] = 1;
        }
    }
}
}
