using EvdeFen.Sql;
namespace bz220n
{
internal class ScalarSubqueryValue : XaJ {
    private ColumnInfo columnInfo;
    internal ScalarSubqueryValue(SqlSubQueryExpression subQuery, string alias, ExpressionNode node, bool flag, XBW owner, EvaluationContext context) : base(subQuery, alias, node, flag, true, owner, context) {}
    protected override SubqueryNode D(SqlSubQueryExpression subQuery, string alias, ExpressionNode node, bool flag, XBW owner, EvaluationContext context) {
        return new ScalarSubqueryValue(subQuery, alias, node, flag, owner, context);
    }
    protected override bool Qw(IResultSet resultSet) {
        // Accepted only with exactly one column and at most one affected row.
        return resultSet.GetColumnCount() == 1 && !(resultSet.GetRowsAffected() > 1);
    }
    protected override IEvaluatorValue Qz(IResultSet resultSet) {
        int dataType = resultSet.GetMetadata()[0].GetDataType();
        // Keeps the column description of the first column so tD reports it after the value is
        // read.
        columnInfo = a (0, dataType);
        // With no row the result is SqlNullValue.V rather than a value.
        return resultSet.Next() ? new PlainValue(resultSet.GetValue(0, dataType), dataType, B().gH()) : SqlNullValue.V;
    }
    public override void AN (EvaluationState state) {
        O();
    }
    public override ColumnInfo tD (int index, int dataType) {
        // Falls back to the base description until Qz has run.
        return columnInfo != null ? columnInfo : base.tD (index, dataType);
    }
}
}
