/*
 * Handles a subquery whose result must be a single value. rk accepts a result set only when it has
 * one column and at most one affected row. rc then caches that column's ColumnInfo and returns the
 * first row's value. The u factory creates nodes of the same class.
 */
namespace rro220s {
    using EvdeFen.Sql;
    
    internal class Dsk : Dhc {
        
        private ColumnInfo columnInfo;
        
        internal Dsk(SqlSubQueryExpression query, string name, hbN parent, bool flag, Dhl handler, DDu context) : 
                base(query, name, parent, flag, true, handler, context) {
        }
        
        protected override hzo u(SqlSubQueryExpression query, string name, hbN parent, bool flag, Dhl handler, DDu context) {
            hzo result = new Dsk(query, name, parent, flag, handler, context);
            return result;
        }
        
        protected override bool rk(IResultSet resultSet) {
            // For example, a result set with 1 column and 0 rows is accepted, but one with 2
            // columns is rejected.
            bool result = ((resultSet.GetColumnCount() == 1) 
                        && (resultSet.GetRowsAffected() <= 1));
            return result;
        }
        
        protected override hbt rc(IResultSet resultSet) {
            int dataType = resultSet.GetMetadata()[0].GetDataType();
            this.columnInfo = this.mm(0, dataType);
            // If Next() finds no row, the fixed value hbI.C is returned instead of a value wrapped
            // in hbr.
            hbt result = (resultSet.Next() ? new hbr(resultSet.GetValue(0, dataType), dataType, this.J().No()) : hbI.C);
            return result;
        }
        
        public override void tu(hzt state) {
            this.p();
        }
        
        /// <summary>
        /// The base ColumnInfo is returned until rc has run and cached one.
        /// </summary>
        public override ColumnInfo sw(int index, int dataType) {
            ColumnInfo result = ((this.columnInfo != null) ? this.columnInfo : base.sw(index, dataType));
            return result;
        }
    }
}
