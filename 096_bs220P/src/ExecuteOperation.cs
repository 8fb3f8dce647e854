/*
 * Dispatches a named stored operation. GF reads operationName from the context, passes it with
 * constraintType to the connection, and runs the matching operation class through context.Xv with
 * the shared settings. DeleteSheet first resolves the sheet id with Y. CreateSchema is built by
 * reflection from the type registered under COREOPS.CREATESCHEMA. A name that matches none of the
 * branches does nothing.
 */
using System;
using EvdeFen.Sql;

namespace bs220P {
    internal class ExecuteOperation : SmartsheetOperationBase, eD {
        public void GF(OperationContext context) {
            I(context);
            string operation = context.Pt("operationName");
            SmartsheetDataConnection connection = (SmartsheetDataConnection) context.PJ("connection");
            connection.q(context.Pt("constraintType"), operation);
            if (WK.hf(operation, "GetOAuthAccessToken")) {
                context.Xv(new GetOAuthAccessTokenOperation(), m);
            } else if (WK.hf(operation, "GetOAuthAuthorizationURL")) {
                context.Xv(new GetOAuthAuthorizationUrlOperation(), m);
            } else if (WK.hf(operation, "RefreshOAuthAccessToken")) {
                context.Xv(new RefreshOAuthAccessTokenOperation(), m);
            } else if (WK.hf(operation, "CopyRowsToAnotherSheet")) {
                context.Xv(new CopyRowsToAnotherSheetOperation(), m);
            } else if (WK.hf(operation, "CopySheet")) {
                context.Xv(new CopySheetOperation(), m);
            } else if (WK.hf(operation, "MoveRowsToAnotherSheet")) {
                context.Xv(new MoveRowsToAnotherSheetOperation(), m);
            } else if (WK.hf(operation, "ImportFile")) {
                context.Xv(new ImportFileOperation(), m);
            } else if (WK.hf(operation, "DownloadAttachment")) {
                context.Xv(new DownloadAttachmentOperation(), m);
            } else if (WK.hf(operation, "DeleteAttachment")) {
                context.Xv(new DeleteAttachmentOperation(), m);
            } else if (WK.hf(operation, "CreateSheet")) {
                context.Xv(new CreateSheetOperation(), m);
            } else if (WK.hf(operation, "MoveSheet")) {
                context.Xv(new MoveSheetOperation(), m);
            } else if (WK.hf(operation, "DeleteSheet")) {
                // DeleteSheet is the only branch that writes a resolved sheetId into the settings
                // before its operation runs.
                string sheetId = Y();
                m.tP("sheetId", sheetId);
                context.Xv(new DeleteSheetOperation(), m);
            } else if (WK.hf(operation, "CreateSchema")) {
                // Activator.CreateInstance needs a public parameterless constructor on the
                // registered type, and the cast fails if that type does not implement eD.
                context.Xv((eD)Activator.CreateInstance(ProviderRegistry.L.U("COREOPS.CREATESCHEMA")), m);
            }
        }

        public string GQ() {
            return null;
        }

        /// <summary>
        /// Resolves a sheet id from SheetId or SheetName, throwing when WK.hq holds for both. A
        /// SheetId for which WK.hq does not hold is returned unchanged. Otherwise the name,
        /// prefixed with "Sheet_" unless it starts with "sheet_" in any letter case, is looked up
        /// and its "other:viewid" is returned. For example, "Budget" is looked up as
        /// "Sheet_Budget".
        /// </summary>
        public string Y() {
            // A missing SheetName becomes an empty string, so the ToLower call below never runs on
            // null.
            string sheetName = m.Pi("SheetName") ?? "";
            if (WK.hq(sheetName) && WK.hq(m.Pi("SheetId"))) {
                throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", "SheetId or SheetName");
            }
            bool condition = sheetName.ToLower().StartsWith("sheet_");
            if (!condition) {
                sheetName = "Sheet_" + sheetName;
            }

            string sheetId = m.Pi("SheetId");
            condition = !WK.hq(sheetId);
            if (!condition) {
                try {
                    TableInfo table = IM.D(dcx, sheetName, false);
                    sheetId = table.GetExtraInfo("other:viewid");
                }
                catch (ProviderException ex) {
                    throw ex;
                }
            }

            return sheetId;
        }

    }

}
