/*
 * Runs a DELETE against Smartsheet in one of two ways. Without a SELECT part, it sends one DELETE
 * to a URL built from dcy.n() and dcy.s() and reports one affected row. With a SELECT part, it
 * reads RowId values from a stored result for the named table and sends them in batches as an ids
 * query string. Per-row success is tracked in rowResults and then written to a LastResultInfo
 * table. The object passes itself to dcx.et, and its Gh marks the ids it reads from a response
 * record.
 */
using System;
using System.Threading;
using EvdeFen.Sql;
namespace bs220P {
    internal class DeleteOperation : SmartsheetOperationBase, eD, hD {
        /// <summary>
        /// Maps each row id to a success string. AppendId stores WK.hK(false), and Gh overwrites
        /// that with WK.hK(true).
        /// </summary>
        internal CxL rowResults = new CxL();
        public void GF(OperationContext context) {
            I(context);
            a(context);
            bool condition;
            condition = dda.GetDelete() != null;
            if (condition) {
                condition = dda.GetDelete().GetSelect() != null;
                if (condition) {
                    DeleteSelectedRows();
                    return;
                }

                string url = ddb + dcy.n() + dcy.s();
                m.tP("url", url);
                m.tP("requesttype", "DELETE");
                m.tP("jsonPath", "/json/result");
                dcx.et(new ApiCallOperation(), m, this);
                // The affected count is set to "1" whatever the response holds.
                dcx.Xh("@affectedrows", "1");
                dcx.PK();
            }
        }

        void DeleteSelectedRows() {
            string idColumn = "RowId";
            Record[] rows;
            string tableName = dda.GetDelete().GetSelect().GetTable().GetName();
            jQ store = dcw.eu();
            bool ignoreNotFound = dcw.FS("IgnoreRowsNotFound", false);
            // The lengths of the fixed URL parts, including the optional ignoreRowsNotFound flag,
            // make up the base of the running URL length estimate.
            int ignoreLength = "&ignoreRowsNotFound=true".Length;
            try {
                rows = WK.hq(tableName) ? null : store.f(tableName);
            }
            catch (Exception ex) {
                throw new BU(CIQ.E(ex));
            }

            int count = rows.Length;
            bool condition;
            condition = rows != null && count > 0;
            if (condition) {
                CxP ids = new CxP();
                int baseLength = ddb.Length + dcy.n().Length + "?ids=".Length + (ignoreNotFound ? ignoreLength : 0);
                int length = baseLength;
                for (int index = 0; index < count; index++) {
                    String id = rows[index].Pi(idColumn);
                    Boolean last = count - 1 == index;
                    // Before an id is added, if the running length plus the id's length would
                    // reach 7430, the pending ids are sent first and the count restarts at
                    // baseLength. For example, at 7420 a 15-character id gives 7435, so the batch
                    // goes out and that id begins the next one.
                    Boolean full = length + id.Length >= 7430;
                    if (full) {
                        DeleteBatch(ignoreNotFound, ids);
                        length = baseLength;
                    }

                    length = AppendId(ids, length, id);
                    // The last id triggers a final send, so the remaining pending ids also go out.
                    if (last) {
                        DeleteBatch(ignoreNotFound, ids);
                    }
                }
            }

            EvdeFen.Sql.ColumnInfo[] columns = new EvdeFen.Sql.ColumnInfo[]{new EvdeFen.Sql.ColumnInfo(idColumn, EvdeFen.Sql.SqlDbType.NVarChar, 30)};
            try {
                // LastResultInfo is given a single RowId column before any result records are
                // added.
                store.l("LastResultInfo");
                store.x(columns);
            }
            catch (Exception ex) {
                throw new BU(CIQ.E(ex));
            }

            // One record is stored per id, carrying its success string and the id itself.
            CxY keys = rowResults.g();
            while (keys.Jb()) {
                Object key = keys.Jo();
                Record result = dcx.Ph();
                result.tP("Success", (String) rowResults.B(key));
                result.tP(idColumn, (String) key);
                try {
                    store.a("LastResultInfo", result);
                }
                catch (Exception ex) {
                    throw new ProviderException("", CIQ.E(ex));
                }
            }
        }

        int AppendId(CxP ids, int length, string id) {
            // Every id starts out marked as failed until Gh sees it listed in a response.
            rowResults.B(id, WK.hK(false));
            int newLength = length;
            bool condition = ids.V() > 0;
            if (condition) {
                // A comma is counted only between ids, so the length estimate matches the joined
                // list.
                ids.JP(",");
                newLength++;
            }

            ids.JP(id);
            newLength += id.Length;
            return newLength;
        }

        void DeleteBatch(Boolean ignoreNotFound, CxP ids) {
            string url = ddb + dcy.n() + "?ids=" + ids.ToString() + (ignoreNotFound ? "&ignoreRowsNotFound=true" : "");
            m.tP("url", url);
            m.tP("requesttype", "DELETE");
            m.tP("jsonPath", "/json");
            dcx.et(new ApiCallOperation(), m, this);
            ids.q(0);
            try {
                // Each batch is followed by a 300 ms pause, and any exception from the pause is
                // ignored.
                Thread.Sleep(300);
            }
            catch (Exception) {
            }
        }

        public void Gh(Record row) {
            int index = 0;
            // Reads "result" entries by increasing index until one is null, marking each listed id
            // as succeeded.
            string id = row.tL("result", index);
            while (id != null) {
                index++;
                rowResults.B(id, WK.hK(true));
                id = row.tL("result", index);
            }
        }

        public string GQ() {
            return null;
        }

    }

}
