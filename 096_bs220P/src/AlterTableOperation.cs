/*
 * Turns an ALTER TABLE statement into Smartsheet column API calls. GF checks the statement type,
 * then looks up the table's columns and its sheet id. It then dispatches on the alter option to
 * add, update, drop or rename columns. The sheet id comes from the table's "other:viewid" extra
 * info, and each column id comes from "other:columnid". Each helper sets url, request type, JSON
 * path and, where needed, the body before running an ApiCallOperation. Add and alter share
 * BuildColumnBody, which writes into the requestBody field that their callers then serialize.
 */
using System;
using EvdeFen.Sql;

namespace bs220P {
    internal class AlterTableOperation : SmartsheetOperationBase, eD {
        /// <summary>
        /// Filled by BuildColumnBody or by the rename branch, then turned into the request body
        /// with ToString.
        /// </summary>
        private JsonBodyWriter requestBody = new JsonBodyWriter();

        public void GF(OperationContext context) {
            I(context);
            n(context);
            // Any statement other than ALTER TABLE is refused with a "500" ProviderException
            // before any lookup or request is made.
            if (dda.GetStatementType() != StatementType.ALTERTABLE) {
                throw new ProviderException("500", "Only Tables can be used as DDL targets.");
            }

            SqlAlterTableStatement alterTable = dda.GetAlterTable();
            // A statement with no ALTER TABLE part ends the operation quietly, and no request is
            // sent.
            if (alterTable == null) {
                return;
            }

            AlterTableAction action = alterTable.GetAlterTableAction();
            ColumnDefinitions table = IM.p(context, alterTable.GetTableName());
            TableInfo tableInfo = IM.D(context, alterTable.GetTableName(), false);
            string sheetId = tableInfo.GetExtraInfo("other:viewid");
            if (action.GetAlterOption() == SqlAlterOptions.ADD_COLUMN) {
                AddColumnAction addAction = (AddColumnAction)action;
                // Add passes table.k().Length as the index, so BuildColumnBody writes an index
                // entry. Alter passes -1, which skips that entry.
                BuildColumnBody(addAction.GetColumnDefinitions(), table.k().Length);
                AddColumn(sheetId, requestBody.ToString());
            } else if (action.GetAlterOption() == SqlAlterOptions.ALTER_COLUMN) {
                AlterColumnAction alterAction = (AlterColumnAction)action;
                // Column names are mapped to ids through the table's column info, and the
                // resulting string is used as a URL path segment.
                string columnIds = GetColumnIds(table, alterAction.GetColumnDefinitions());
                BuildColumnBody(alterAction.GetColumnDefinitions(), -1);
                UpdateColumn(sheetId, columnIds, requestBody.ToString());
            } else if (action.GetAlterOption() == SqlAlterOptions.DROP_COLUMN) {
                DropColumnAction dropAction = (DropColumnAction)action;
                string columnIds = GetColumnIds(table, dropAction.GetColumnDefinitions());
                // Drop gets every id in one ';'-joined string, and DropColumns issues a separate
                // DELETE for each entry.
                DropColumns(columnIds, sheetId);
            } else if (action.GetAlterOption() == SqlAlterOptions.RENAME_COLUMN) {
                ReNameColumnAction renameAction = (ReNameColumnAction)action;
                string columnId = GetColumnId(table, renameAction.GetSrcColumn());
                // Rename sends only a new title. The column is addressed by the id of its source
                // column.
                requestBody.Y("/json/title", renameAction.GetNameToColumn().GetColumnName(), JsonBodyValueKind.k);
                RenameColumn(columnId, sheetId, requestBody.ToString());
            }
        }

        private void AddColumn(string sheetId, string body) {
            // New columns are POSTed to the sheet's columns collection, using the body the caller
            // built beforehand.
            string url = ddb + "sheets/" + sheetId + "/columns";
            m.tP("url", url);
            m.tP("postdata", body);
            m.tP("requesttype", "POST");
            m.tP("jsonpath", "/json");
            dcx.Xv(new ApiCallOperation(), m);
        }

        private void UpdateColumn(string sheetId, string columnId, string body) {
            string url = ddb + "sheets/" + sheetId + "/columns/" + columnId;
            m.tP("url", url);
            m.tP("postdata", body);
            m.tP("requesttype", "PUT");
            m.tP("jsonpath", "/json");
            dcx.Xv(new ApiCallOperation(), m);
        }

        /// <summary>
        /// Request type and JSON path are set once; only the url changes on each pass, so every
        /// DELETE targets a single column id.
        /// </summary>
        private void DropColumns(string columnIds, string sheetId) {
            string sheetUrl = ddb + "sheets/" + sheetId;
            m.tP("requesttype", "DELETE");
            m.tP("jsonpath", "/json");
            string[] ids = WK.yt(columnIds, true, ";");
            for (int index = 0; index < ids.Length; index++) {
                m.tP("url", sheetUrl + "/columns/" + ids[index]);
                dcx.Xv(new ApiCallOperation(), m);
            }
        }

        private void RenameColumn(string columnId, string sheetId, string body) {
            string url = ddb + "sheets/" + sheetId + "/columns/" + columnId;
            m.tP("url", url);
            m.tP("requesttype", "PUT");
            m.tP("jsonpath", "/json");
            m.tP("postdata", body);
            dcx.Xv(new ApiCallOperation(), m);
        }

        /// <summary>
        /// Each column's id is appended with a ';' after it, the same separator DropColumns hands
        /// to WK.yt.
        /// </summary>
        private string GetColumnIds(ColumnDefinitions table, SqlCollection<SqlColumnDefinition> definitions) {
            CxP ids = new CxP();
            foreach (SqlColumnDefinition definition in definitions) {
                ColumnInfo column = table.q(definition.ColumnName);
                ids.JP(column.GetExtraInfo("other:columnid")).JP(";");
            }

            return ids.V() > 0 ? Cxg.R(ids, 0, ids.V() - 1) : "";
        }

        private string GetColumnId(ColumnDefinitions table, SqlColumn column) {
            ColumnInfo info = table.q(column.GetColumnName());
            return info.GetExtraInfo("other:columnid");
        }

        /// <summary>
        /// For each definition, title, type and primary flag are written only when present. They
        /// all use the same /json paths, so the body describes one column object rather than an
        /// array.
        /// </summary>
        private void BuildColumnBody(SqlCollection<SqlColumnDefinition> definitions, int index) {
            foreach (SqlColumnDefinition definition in definitions) {
                if (!WK.hq(definition.ColumnName)) {
                    requestBody.Y("/json/title", definition.ColumnName, JsonBodyValueKind.k);
                }

                if (!WK.hq(definition.DataType)) {
                    requestBody.Y("/json/type", C(definition.DataType), JsonBodyValueKind.k);
                }

                if (definition.IsKey) {
                    requestBody.Y("/json/primary", "true", JsonBodyValueKind.q);
                }

                // The path key "index" carries the column position.
                if (index != -1) {
                    requestBody.Y("/json/index", index.ToString(), JsonBodyValueKind.M);
                }
            }
        }

        public string GQ() {
            return null;
        }

    }

}
