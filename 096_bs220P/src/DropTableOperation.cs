/*
 * Deletes the sheet behind a DROP TABLE statement. Only TABLE targets are accepted. The table is
 * looked up for its "other:viewid" sheet id, and one DELETE is sent to that sheet's URL.
 */
using System;
using EvdeFen.Sql;

namespace bs220P {
    internal class DropTableOperation : SmartsheetOperationBase, eD {
        public void GF(OperationContext context) {
            I(context);
            n(context);
            EvdeFen.Sql.SqlDropStatement drop;
            bool condition = "TABLE".Equals(dda.GetDrop().DropTargetType());
            if (!condition) {
                throw new ProviderException("500", "Only Tables can be used as DDL targets.");
            }

            drop = dda.GetDrop();
            condition = drop != null;
            if (condition) {
                EvdeFen.Sql.TableInfo table;
                string sheetId, url;
                try {
                    table = IM.D(context, drop.GetTableName(), false);
                }
                catch (ProviderException ex) {
                    // A lookup failure is swallowed only for DROP ... IF EXISTS when its message
                    // reports that no matching table was found. Every other failure is rethrown.
                    condition = drop.GetDropIfExist() && (WK.sO(ex).Contains("A table could not be found that matches"));
                    if (condition) {
                        return;
                    }

                    throw ex;
                }

                sheetId = table.GetExtraInfo("other:viewid");
                url = ddb + "sheets/" + sheetId;
                m.tP("url", url);
                m.tP("requesttype", "DELETE");
                m.tP("jsonpath", "/json");
                dcx.Xv(new ApiCallOperation(), m);
            }

        }

        public string GQ() {
            return null;
        }

    }

}
