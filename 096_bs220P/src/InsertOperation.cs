/*
 * Inserts rows into a Smartsheet table, or uploads to Info_Attachments. Attachments use a
 * FileUpload request to the table URL. Other tables get a POST whose body is built for either a
 * plain insert or an INSERT ... SELECT. For INSERT ... SELECT, Gh collects each response record
 * into insertedRows, which is then handed to IM.B.
 */
using System;
using EvdeFen.Sql;
namespace bs220P {
    internal class InsertOperation : SmartsheetOperationBase, eD, hD {
        internal bool isInsertSelect = false;
        internal string tableName = "";
        internal Cgn<Record> insertedRows = new Cgn<Record>();
        public void GF(OperationContext context) {
            I(context);
            a(context);
            string url = ddb + dcy.n();
            this.tableName = dcy.B().GetTableName();
            bool condition;
            condition = WK.hf(this.tableName, "Info_Attachments");
            if (condition) {
                m.tP("url", url);
                m.tP("requesttype", "FileUpload");
                m.tP("jsonPath", "/json/result");
                dcx.et(new ApiCallOperation(), m, this);
                U();
                return;
            }

            this.isInsertSelect = dda.GetInsert().GetSelect() != null;
            m.tP("url", url);
            m.tP("requesttype", "POST");
            m.tP("jsonPath", "/json/result");
            m.tP("postdata", I(this.isInsertSelect, "insert"));
            dcx.et(new ApiCallOperation(), m, this);
            condition = this.isInsertSelect;
            if (condition) {
                IM.B(null, dcw.eu(), insertedRows);
            } else {
                U();
            }

        }

        public void Gh(Record row) {
            R = "id";
            v = row.Pi(R);
            row.PS("*");
            // R stays "id" only when Cxg.V matches the table name against Info_Attachments;
            // otherwise it becomes "RowId".
            bool condition = Cxg.V(tableName, "Info_Attachments");
            if (!condition) {
                R = "RowId";
            }

            condition = this.isInsertSelect;
            if (condition) {
                row.tP("Success", "true");
                row.tP("@affectedrows", "1");
                insertedRows.Add(row);
            }

        }

        public string GQ() {
            return null;
        }

    }

}
