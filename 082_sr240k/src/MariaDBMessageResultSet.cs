/*
 * Wraps a statement outcome that carries no server rows: a rows-affected count plus, optionally,
 * one string value exposed as a single row. Column metadata is filtered from the given list once
 * in the constructor. Next walks at most that one row, and every GetValue call returns the same
 * converted value whatever the index.
 */
using System;

using EvdeFen.Sql;

namespace sr240k {
    class MariaDBMessageResultSet:ResultSetBase {
        public MariaDBMessageResultSet(Int32 rowsAffected):this(rowsAffected, null, null) {}
        public MariaDBMessageResultSet(Int32 rowsAffected, TableColumns columnList, String value) {
            this.rowsAffected=rowsAffected;
            OtW<ColumnInfo> e=new OtW<ColumnInfo>();
            Int32 f;
            if(columnList!=null) {
                for(f=0; f<columnList.f(); f++) {
                    // Only entries for which rp returns true are kept, so GetMetadata and
                    // GetColumnCount report the filtered count, not columnList.f().
                    if(columnList.rp(f)) e.Add(((FX<ColumnInfo>)columnList).H(f));
                }
            }
            columns=e.O(typeof(ColumnInfo));
            this.value=value;
            position=-1;
        }
        public override Boolean Previous() {
            Boolean a=false;
            return a;
        }
        public override Boolean Next() {
            Boolean a;
            // position starts at -1, so the first call returns true and moves it to 0, and every
            // later call returns false. That gives exactly one row when value is set and none when
            // it is null.
            if(value!=null) a=position++<0;
            else a=false;
            return a;
        }
        public override Boolean Absolute(Int32 row) {
            Boolean c=false;
            return c;
        }
        public override void Close() {}
        public override ColumnInfo[] GetMetadata() {
            ColumnInfo[] a=columns;
            return a;
        }
        public override Object GetValue(Int32 index) {
            Object c;
            if(value!=null) c=Wr.OP(value, 0);
            else c=null;
            return c;
        }
        public override Object GetValue(Int32 index, Int32 type) {
            Object d=this.GetValue(index);
            return d;
        }
        public override Int32 GetColumnCount() {
            Int32 a=columns.Length;
            return a;
        }
        public override Int32 GetRowsAffected() {
            Int32 a=rowsAffected;
            return a;
        }
        public override void AddNextPageWatcher(INextPageWatcher watcher) {}
        public String GetRawValue() {
            String a=value;
            return a;
        }
        Int32 rowsAffected;
        ColumnInfo[] columns;
        String value;
        Int32 position;
    }
}
