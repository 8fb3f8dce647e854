/*
 * Creates a sheet from a CREATE TABLE statement. It checks the statement type and, when IF NOT
 * EXISTS finds the table already present, returns early. Otherwise it builds a JSON body holding
 * the name and one entry per column, and POSTs it to the sheets endpoint with JSON path
 * /json/result.
 */
using System;
using EvdeFen.Sql;

namespace bs220P {
    internal class CreateTableOperation : SmartsheetOperationBase, eD {
        /// <summary>
        /// Replaced with a new writer on every GF call, so content from earlier calls on the same
        /// instance is not carried into a new body.
        /// </summary>
        private JsonBodyWriter requestBody;
        public void GF(OperationContext context) {
            I(context);
            n(context);
            EvdeFen.Sql.SqlCreateTableStatement createTable;
            string tableName;
            bool condition = dda.GetStatementType() != StatementType.CREATE;
            if (condition) {
                throw new ProviderException("500", "Only Tables can be used as DDL targets.");
            }

            createTable = dda.GetCreateTable();
            requestBody = new JsonBodyWriter();
            condition = createTable.GetCreateIfNotExists();
            if (condition) {
                // The lookup name gets a "Sheet_" prefix unless it already starts with "sheet_" in
                // any letter case. For example, "Budget" is looked up as "Sheet_Budget". The body
                // below still uses the unprefixed name.
                tableName = createTable.GetTableName();
                condition = tableName.ToLower().StartsWith("sheet_");
                if (!condition) {
                    tableName = "Sheet_" + tableName;
                }

                try {
                    // For IF NOT EXISTS, a successful lookup means the table is already there; a
                    // ProviderException from the lookup means it is missing, so creation goes ahead.
                    IM.D(context, tableName, false);
                    return;
                }
                catch (ProviderException) {
                }
            }

            requestBody.Y("/json/name", createTable.GetTableName(), JsonBodyValueKind.k);
            AddColumnDefinitions(createTable.GetColumnDefinitions());
            string url = ddb + "sheets";
            m.tP("url", url);
            m.tP("requesttype", "POST");
            m.tP("jsonpath", "/json/result");
            m.tP("postdata", requestBody.ToString());
            dcx.Xv(new ApiCallOperation(), m);
        }

        /// <summary>
        /// Columns are written by position; for example, a second definition named b goes to
        /// /json/columns[1]/title. A definition with no name, type or key flag leaves that path
        /// unwritten.
        /// </summary>
        void AddColumnDefinitions(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> definitions) {
            for (int index = 0; index < definitions.Size(); index++) {
                EvdeFen.Sql.SqlColumnDefinition definition = definitions.Get(index);
                bool condition = WK.hq(definition.ColumnName);
                if (!condition) {
                    requestBody.Y("/json/columns[" + index + "]/title", definition.ColumnName, JsonBodyValueKind.k);
                }

                condition = WK.hq(definition.DataType);
                if (!condition) {
                    requestBody.Y("/json/columns[" + index + "]/type", C(definition.DataType), JsonBodyValueKind.k);
                }

                condition = definition.IsKey;
                if (condition) {
                    requestBody.Y("/json/columns[" + index + "]/primary", "true", JsonBodyValueKind.q);
                }
            }
        }

        public string GQ() {
            return null;
        }

    }

}
