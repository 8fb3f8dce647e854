/*
 * Subquery node that reads one scalar value from a result set and keeps that column's info.
 */
using EvdeFen.Sql;
namespace bz220n
{
internal class Xmm : XaJ {
    private ColumnInfo columnInfo;
    internal Xmm(SqlSubQueryExpression subQuery, string alias, aWH node, bool flag, XBW owner, XaU context) : base(subQuery, alias, node, flag, true, owner, context) {}
    protected override aZa D(SqlSubQueryExpression subQuery, string alias, aWH node, bool flag, XBW owner, XaU context) {
        return new Xmm(subQuery, alias, node, flag, owner, context);
    }
    protected override bool Qw(IResultSet resultSet) {
        // Accepts only a single-column result that reports at most one affected row.
        return resultSet.GetColumnCount() == 1 && !(resultSet.GetRowsAffected() > 1);
    }
    protected override aWr Qz(IResultSet resultSet) {
        int dataType = resultSet.GetMetadata()[0].GetDataType();
        columnInfo = a (0, dataType);
        // Column info comes from the first column's data type before reading. With no row, aHf.V
        // is returned.
        return resultSet.Next() ? new aWV(resultSet.GetValue(0, dataType), dataType, B().gH()) : aHf.V;
    }
    public override void AN (aHr state) {
        O();
    }
    public override ColumnInfo tD (int index, int dataType) {
        // Uses the base column info until Qz has stored one.
        return columnInfo != null ? columnInfo : base.tD (index, dataType);
    }
}
}
