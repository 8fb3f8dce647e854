/*
 * Inserts rows into a worksheet through PATCH requests, on one of two paths. A plain INSERT either
 * hands a pZi wrapper of this object to batchRow.Gf, or puts the new row one past the index d
 * reports and sends a single JSON request. INSERT…SELECT reads the rows of the table named by the
 * select, writes them as one "values" array to a range, then turns the collected status rows into
 * a LastResultInfo table. Because this object is passed to ckh.mT as the IRowTaker, aj handles
 * each response row. It assigns ids from nextId and, when isBatch is set, keeps a copy of the row
 * for InsertFromSelect.
 */
using System;
using EvdeFen.Sql;
using System.Data.Common;
using System.Security.Cryptography;
using System.Net.Sockets;
using EvdeFen.Internal;

namespace fx220L {
    internal class InsertRowsOperation : WorksheetOperationBase, IOperation, IRowTaker {
        
        /// <summary>
        /// Set only on the INSERT…SELECT path, before that path sends its request, so that aj
        /// stores each response row in statusRows instead of calling ckh.Ge.
        /// </summary>
        private bool isBatch = false;
        
        /// <summary>
        /// Filled by aj in batch mode and read back by InsertFromSelect once its request returns.
        /// </summary>
        private pET<ValueRow> statusRows = new pET<ValueRow>();
        
        // the current ID (if we can't find the ID it will be 0 based)
        private int nextId = -1;
        
        public void aI(OperationContext batchRow) {
            x(batchRow);
            // Inserting into a range is rejected up front with a 500 error, before any request
            // setting is written.
            if (a != null) {
                throw OperationErrors.r("500", "[{0}] statement with range is not supported", new object[] { "INSERT" });
            }
            // The elementpath#/elementname# pair maps json/rowIndex onto rss:rowIndex, which is
            // the field aj reads to seed nextId.
            ckg.TG("repeatelementxpath", "/json/values[i]");
            ckg.TG("pushprefix", "excel");
            ckg.TG("requesttype", "PATCH");
            ckg.TG("elementpath#", "json/rowIndex");
            ckg.TG("elementname#", "rss:rowIndex");
            this.p(ckg, q);
            
            
            // With no select part, this is a single-row insert. With a select part, the rows come
            // from the named table instead.
            if (cki.GetInsert() == null || cki.GetInsert().GetSelect() == null) {
                if (!pZi.F(batchRow.Gc()))
                {
                    batchRow.Gf(new pZi(this));
                }
                else
                {
                    // The new row goes one past the index d returns for the worksheet ckl. VY and
                    // t are both given that index before the request is built.
                    string url = C(null) + "/items/" + ckm + "/workbook/worksheets/";
                    int rowIndex = d(ckh, ckg, url, ckl) + 1;
                    VY(rowIndex);
                    
                    string cellRange = t(rowIndex);
                    
                    string reqUrl = C(null) + "/items/" + ckm + "/workbook/worksheets/" + ckl + "/" + ckn;
                    ckg.TG("url", reqUrl);
                    ckg.TG("postdata", cellRange);
                    ckh.mT(new JsonRequest(), ckg, this);
                }
            }else
            {
                // This flag has to be set before InsertFromSelect sends its request, because aj
                // checks it for every row that comes back.
                isBatch = true;
                try {
                    InsertFromSelect();
                }
                catch (Exception e) {
                    // Any failure in the batch is rethrown as a 500 ProviderException that carries
                    // the formatted "Batch Insert failed." text and bh.Wr of the cause.
                    throw new ProviderException("500", bh.Un("Batch {0} failed.", "Insert") + " " + bh.Wr(e));
                }
            }
            
        }
        
        /// <summary>
        /// Builds one PATCH body of the form {"values": [...]} from every row of the select table.
        /// Once ckh.mT has run, each status row gathered by aj becomes a LastResultInfo row with
        /// ErrorMessage, Success and id.
        /// </summary>
        private void InsertFromSelect() {
            string tableName = cki.GetInsert().GetSelect().GetTableName();
            hG logicalConnection = N.mh();
            hl resultSet = logicalConnection.i(new SqlTable(tableName));
            pEZ requestbody = new pEZ();
            // if there are rows, build the body and add it to our batch
            if (resultSet != null && resultSet.aT() > 0)
            {
                AZf<int, WorksheetOperationBase.SheetRow> columns = new AZs<int, WorksheetOperationBase.SheetRow>();
                InsertHeader iOperation =
                  new InsertHeader(resultSet, 
                        cki.GetInsert().GetSelect().GetColumns(),
                        cki.GetInsert().GetColumns(), 
                        cki.GetInsert().GetTable(), 
                        N);
                // Loops while resultSet.aq() holds, using i as the zero-based key for each
                // SheetRow added to columns.
                for (int i = 0; resultSet.aq() ; i ++) {
                    WorksheetOperationBase.SheetRow column = t(iOperation, resultSet, -1);
                    columns.qI(i, column);
                }
                String url = C(null) + "/items/" + ckm + "/workbook/worksheets/";
                int rowIndex = d(ckh, ckg, url, ckl) + 1;
                WorksheetOperationBase.RowRange frw = new WorksheetOperationBase.RowRange(columns);
                // ckn is replaced by the range that frw.U builds from the first free row and
                // resultSet.aT() - 1, and the request URL below uses it as the address.
                ckn = frw.U(rowIndex, resultSet.aT() - 1);
                string arr = VP(frw);
                requestbody.cG("{");
                requestbody.cG(bh.GH("values", true)).cG(":");
                requestbody.cG(arr);
                requestbody.cG("}");
            }
            // The request is sent either way. When the result set is null or empty, the body is
            // empty and ckn keeps whatever value it already had.
            string reqUrl = C(null) + "/items/" + ckm + "/workbook/worksheets/" + ckl + "/range(address='" + ckn + "')";
            
            ckg.TG("url", reqUrl);
            ckg.TG("postdata", requestbody.ToString());
            ckh.mT(new JsonRequest(), ckg, this);

            //now that we have the request body, we build a table from the response (last operation)
            ColumnInfo[] values = new ColumnInfo[] {
                new ColumnInfo("id", 11, 7)
            };
            // extraRow[i] names the status-row field copied into values[i]. The two arrays must
            // keep the same length and order.
            String[] extraRow = new String[] { "id" };

            // Failures here and in the two blocks below are rethrown as ProviderException with an
            // empty code and pNi.b of the cause.
            try {
                logicalConnection.M("LastResultInfo");
                logicalConnection.J(values);
            } catch (Exception e) {
                throw new ProviderException("", pNi.b(e));
            }
            // row must become the results
            for (int x2 = 0; x2 < statusRows.y(); x2++) {
                ValueRow row = statusRows.b(x2);
                ValueRow newRow = ckh.GR();

                string errorMessage = row.GV("message");
                newRow.TG("ErrorMessage", errorMessage);
                // Success is "True" exactly when bh.GX holds for the message the status row
                // carried.
                newRow.TG("Success", bh.GX(errorMessage) ? "True" : "False");
                for (int i = 0; i < extraRow.Length; i++) {
                    if (!bh.GX(extraRow[i])) {
                        newRow.TG(values[i].GetColumnName(), row.GV(extraRow[i]));

                    }
                }

                try {
                    logicalConnection.r("LastResultInfo", newRow);
                } catch (Exception e) {
                    throw new ProviderException("", pNi.b(e));
                }

            }

            //reset our table and send our ResultSet (if any)
            try {
                logicalConnection.M(tableName);
            } catch (Exception e) {
                throw new ProviderException("", pNi.b(e));
            }
        }
        
        /// <summary>
        /// nextId is seeded once, from the first response row's rss:rowIndex through bh.H, plus
        /// one. After that it only increments, so later rows get consecutive ids whatever their own
        /// rowIndex is.
        /// </summary>
        public void aj(ValueRow row) {
            if (nextId < 0) {
                nextId = bh.H(row.GV("rss:rowIndex"), 0) + 1;
            }
            
            // we don't know how the indeces start, as a fallback we match the order they are returned to do the same ID
            ckh.Bj("Id", "" + (nextId++));
            
            // In batch mode the current row is copied into statusRows so that InsertFromSelect can
            // report it. Otherwise ckh.Ge is called for the row right away.
            if(isBatch)
            {
                // if we're doing a batch of inserts, keep the status rows.
                ValueRow newRow = ckh.GR();
                newRow.Gz(true);
                bh.io(ckh.Gh(), newRow, false);
                statusRows.Add(newRow);
            }else
            {
                ckh.Ge();
            }
        }

        /// <summary>
        /// Returns null, unlike the other operations shown, which return an empty string.
        /// </summary>
        public string au() {
            string result = null;
            return result;
        }
        
    }
}
