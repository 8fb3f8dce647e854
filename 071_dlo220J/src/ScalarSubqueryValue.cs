/*
 * Runs a subquery expected to produce one value and turns the first column of its first row into a
 * PlainValue, remembering that column's description for Si.
 */
namespace dlo220J
{
    internal class ScalarSubqueryValue : PPO
    {
        private EvdeFen.Sql.ColumnInfo valueColumn = null;

        internal ScalarSubqueryValue(EvdeFen.Sql.SqlSubQueryExpression a, string d, ExpressionNode g, bool h, ISubqueryRunner i, EvaluationContext n) : base(a, d, g, h, true, i, n)
        {
            
        }

        protected override SubqueryNode U(EvdeFen.Sql.SqlSubQueryExpression a, string d, ExpressionNode g, bool h, ISubqueryRunner i, EvaluationContext n)
        {
            // Copies are made as the same type with the same arguments, so a copy keeps the scalar
            // behaviour.
            return new ScalarSubqueryValue(a, d, g, h, i, n);
        }

        protected override bool LL(EvdeFen.Sql.IResultSet a)
        {
            // Accepted only with exactly one column and at most one affected row; two columns or
            // two rows fail the check.
            return (a.GetColumnCount() == 1 && a.GetRowsAffected() <= 1);
        }

        /// <summary>
        /// Records the column type before reading, so Si can report it even when no row comes back;
        /// an empty result yields SqlNullValue.c.
        /// </summary>
        protected override IEvaluatorValue Lt(EvdeFen.Sql.IResultSet a)
        {
            var dataType = a.GetMetadata()[0].GetDataType();
            this.valueColumn = H(0, dataType);

            if( a.Next() ){
                return new PlainValue(a.GetValue(0, dataType), dataType, k().tp());
            }

            return SqlNullValue.c;
        }

        public override void Uc(EvaluationState a)
        {
            this.f();
        }

        public override EvdeFen.Sql.ColumnInfo Si(int a, int d)
        {
            // Falls back to base.Si until Lt has run.
            return (this.valueColumn != null) ? this.valueColumn : base.Si(a, d);
        }
    }
}
