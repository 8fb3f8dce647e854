/*
 * Result set for stored procedure calls that can also fetch OUT and INOUT parameter values. On
 * first request, LoadOutputParameters drains the remaining results. QueryOutputParameters then
 * runs a SELECT of session variables named after the parameters, and its first row supplies both
 * the parameter descriptions and the values read by GetOutputValue.
 */
using System;

using EvdeFen.Sql;

namespace sr240k {
    class MariaDBProcedureResultSet:MariaDBResultSet, ISPResultSet {
        OutputParameterList outputParameters;
        IResultSet outputValues;
        QueryParameterCollection parameters;
        public MariaDBProcedureResultSet(MariaDBStatement statement, MariaDBProtocolConnection connection):base(statement, connection) {}
        public override Boolean IsSPResult() {
            Boolean c=true;
            return c;
        }
        public void SetParameters(QueryParameterCollection value) {
            parameters=value;
        }
        IResultSet QueryOutputParameters(QueryParameterCollection value) {
            IResultSet result=null;
            Boolean first, hasOutput;
            SqlTextBuilder query;
            ConnectionLog log;
            SessionState context;
            MariaDBResultSet resultSet;
            QueryCommand executor;
            if(value!=null) {
                first=true;
                hasOutput=false;
                query=new SqlTextBuilder("SELECT ");
                foreach(QueryParameter p in value) {
                    // Directions 1 and 2 are selected. For parameters a and b the text becomes
                    // SELECT @a AS a,@b AS b; and when no parameter qualifies nothing is run and
                    // null is returned.
                    if(p.GetDirection()==1||p.GetDirection()==2) {
                        hasOutput=true;
                        if(!first) query.Xc(",");
                        else first=false;
                        query.Xc("@");
                        query.Xc(p.GetName());
                        query.Xc(" AS ");
                        query.Xc(p.GetName());
                    }
                }
                query.Xc(";");
                if(hasOutput) {
                    log=this.A.Fu();
                    context=y;
                    if(log!=null) log.H(2, "MySQLQuerySPResult", "Retrieve Stored Procedure Out Parameters");
                    resultSet=new MariaDBResultSet(null, this.A);
                    executor=new QueryCommand();
                    executor.S(context, query.ToString(), log);
                    executor.O(resultSet);
                    result=resultSet;
                }
            }
            return result;
        }
        public SpParameterInfo[] GetOutputParameters() {
            SpParameterInfo[] c;
            if(d()) {
                LoadOutputParameters();
                c=outputParameters.J();
            }
            else c=null;
            return c;
        }
        public Object GetOutputValue(String name, Int32 type) {
            LoadOutputParameters();
            // The list index equals the column position in outputValues, since both come from the
            // same metadata order; a missing name gives -1 and a null result.
            Int32 j=outputParameters.Q(name);
            Object k;
            if(j>-1) k=outputValues.GetValue(j, type);
            else k=null;
            return k;
        }
        public Object GetReturnValue(Int32 type) {
            Object h=null;
            return h;
        }
        protected internal override Boolean sI() {
            Boolean c;
            Next();
            // Advances once and reports true whatever Next returned.
            c=true;
            return c;
        }
        protected internal override Boolean sk() {
            Boolean c=true;
            return c;
        }
        protected internal override Boolean Ic(Byte[] packet) {
            OkPacket h=ServerPackets.f(new VSP(packet), y.R(), y.ql());
            dfh=h.t(8);
            W=h.S();
            Int32 j=h.f();
            Boolean k;
            // A non-positive value from h.f() is stored as null rather than as a number.
            if(j>0) X=j;
            else X=null;
            dff=true;
            k=false;
            return k;
        }
        void LoadOutputParameters() {
            ColumnInfo[] columns;
            Int32 h;
            ColumnInfo column;
            // The list is assigned before the work starts, so loading happens at most once. If
            // anything throws, the exception is swallowed and the list keeps whatever was added,
            // possibly nothing.
            if(outputParameters==null) {
                outputParameters=new OutputParameterList();
                try {
                    // Remaining result sets are consumed first, since the follow-up SELECT runs on
                    // the same connection A.
                    while(NextResult()) {}
                    outputValues=QueryOutputParameters(parameters);
                    if(outputValues!=null&&outputValues.Next()) {
                        columns=outputValues.GetMetadata();
                        for(h=0; h<columns.Length; h++) {
                            column=columns[h];
                            // Each column becomes an output parameter numbered by its position h,
                            // with name, type, size, precision and scale copied from the column.
                            outputParameters.v(new SpParameterInfo(h, "", null, null, null, column.GetColumnName(), 4, column.GetDataType(), column.GetColumnSize(), column.GetPrecision(), column.GetScale(), false, true, column.GetDataTypeName(), null, null));
                        }
                    }
                }catch(Exception) {}
            }
        }
    }
}
