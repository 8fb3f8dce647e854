using System;

namespace bj220w {
    /// <summary>
    /// System table reporting one row per record touched by the last insert, update, delete or
    /// upsert on this connection, with its key, batch, operation and any error.
    /// </summary>
    internal sealed class IdentityTable : VNL {

        #region Constants & Read-only Variables
        public static readonly int C = 0;
        public static readonly int L = 1;
        public static readonly int v = 2;
        public static readonly int K = 3;
        #endregion

        public IdentityTable()
            : base("sys_identity") {
        }
        /// <summary>
        /// Field count must equal the number of column slots filled below; with no extra SystemTableColumn
        /// columns the array is exactly four wide and indexed by C, L, v and K.
        /// </summary>
        public override void un() {
            bhn = 4; // NOTE: Properties must be set: FieldCount, and Fields
            s = new SystemTableColumn[0];
            bhm = new EvdeFen.Sql.ColumnInfo[bhn + s.Length];
            bhm[IdentityTable.C] = K(IdentityTable.C, "Id", 255);
            bhm[IdentityTable.L] = K(IdentityTable.L, "Batch", 255);
            bhm[IdentityTable.v] = K(IdentityTable.v, "Operation", 255);
            bhm[IdentityTable.K] = K(IdentityTable.K, "Message", 255);
            base.un();
        }
        public override VBA<ValueRow> gx(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement query, EvdeFen.Sql.QueryParameterCollection parameters) {
            // Assumes the data access is an IDataConnectionSource whose connection is a DataConnectionBase; any other implementation
            // fails the casts with an exception.
            DataConnectionBase connection = (DataConnectionBase)((IDataConnectionSource)dataAccess).GetConnection();
            LastBatchInfo lastExecution = connection.Bx();

            VBA<ValueRow> rows = new VBA<ValueRow>();

            // With no previous execution the table is empty rather than an error.
            if (lastExecution != null) {
                // Empty when the affected table is unknown or has no key column; rows then read
                // their Id from a column literally named "Id".
                string idColumn = IdentityTable.r(lastExecution.r(), connection);
                VBA<ValueRow> batchResults = lastExecution.N();
                string batch = lastExecution.V();
                EvdeFen.Sql.SqlParser parser = lastExecution.a();
                // Statement types other than the four recognised ones are reported as "UNKNOWN".
                string operation = "UNKNOWN";
                if (parser != null) {
                    if (parser.GetStatementType() == EvdeFen.Sql.StatementType.INSERT) {
                        operation = "INSERTED";
                    }
                    else if (parser.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE) {
                        operation = "UPDATED";
                    }
                    else if (parser.GetStatementType() == EvdeFen.Sql.StatementType.DELETE) {
                        operation = "DELETED";
                    }
                    else if (parser.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT) {
                        operation = "UPSERTED";
                    }
                }

                // Results held in memory are preferred; only when none were kept is the
                // LastResultInfo table queried.
                if (batchResults != null) {
                    using (SnapshotEnumerator<ValueRow> enumerator = batchResults.X()) {
                        while (enumerator.MoveNext()) {
                            ValueRow result = enumerator.get_Current();
                            NDI row = new NDI(bhm.Length);
                            row.r(bhm.Length);
                            row.i(IdentityTable.C, result.Hn(gp.Va(idColumn) ? "Id" : idColumn));
                            row.i(IdentityTable.L, batch);
                            row.i(IdentityTable.v, operation);

                            // A missing Success value counts as false, so such rows are treated as
                            // failed.
                            if (!gp.vb(result.Hn("Success"), false)) {
                                String errorMessage = result.Hn("ErrorMessage");
                                String errorStatusCode = result.Hn("ErrorStatusCode");
                                // A failed row with an empty message keeps the Message column
                                // unset; the status code is shown only when present, for example
                                // "404:Not found", otherwise just "FAILED".
                                if (!gp.Va(errorMessage)) {
                                    String message = gp.Va(errorStatusCode) ? String.Intern("FAILED") : (errorStatusCode + ":" + errorMessage);
                                    row.i(IdentityTable.K, message);
                                }
                            }

                            ValueRow record = new NLW(new NIF("", new NLR(false, T, row, null)), true);
                            rows.Add(record);
                        }
                    }
                }
                else {
                    // Read from LastResultInfo and create records from there
                    LastResultInfoProvider provider = connection.Bf();

                    EvdeFen.Sql.IDataStatement statement = null;
                    EvdeFen.Sql.IResultSet resultSet = null;
                    TZ metadata;
                    try {
                        EvdeFen.Sql.SqlTable table = new EvdeFen.Sql.SqlTable("LastResultInfo");
                        statement = provider.F(table);
                        EvdeFen.Sql.IDataAccess tableAccess = provider.J(table);
                        resultSet = tableAccess.ExecuteQuery(statement, null, 0);
                        metadata = new TZ(resultSet.GetMetadata());
                    }
                    catch (Exception) {
                        if (resultSet != null) {
                            resultSet.Close();
                        }
                        if (statement != null) {
                            statement.Close();
                        }
                        return rows;
                    }

                    try {
                        int successIndex = metadata.Q("Success", null);
                        int statusCodeIndex = metadata.Q("ErrorStatusCode", null);
                        int messageIndex = metadata.Q("ErrorMessage", null);

                        // -1 marks "no key column", which leaves the Id cell unset on every row.
                        int idIndex = gp.Va(idColumn) ? -1 : metadata.Q(idColumn, null);

                        while (resultSet.Next()) {
                            NDI row = new NDI(bhm.Length);
                            row.r(bhm.Length);
                            if (idIndex >= 0) {
                                row.i(IdentityTable.C, (String)resultSet.GetValue(idIndex, EvdeFen.Sql.EvdeFenTypeCode.String));
                            }
                            row.i(IdentityTable.L, batch);
                            row.i(IdentityTable.v, operation);

                            // Success is read as a non-null boolean; a null value here would throw
                            // on the unboxing cast.
                            if (!(bool)resultSet.GetValue(successIndex, EvdeFen.Sql.EvdeFenTypeCode.Boolean)) {
                                String errorMessage = (String)(resultSet.GetValue(messageIndex, EvdeFen.Sql.EvdeFenTypeCode.String));
                                String errorStatusCode = (String)(resultSet.GetValue(statusCodeIndex, EvdeFen.Sql.EvdeFenTypeCode.String));
                                if (!gp.Va(errorMessage)) {
                                    String message = gp.Va(errorStatusCode) ? String.Intern("FAILED") : (errorStatusCode + ":" + errorMessage);
                                    row.i(IdentityTable.K, message);
                                }
                            }

                            ValueRow record = new NLW(new NIF("", new NLR(false, T, row, null)), true);
                            rows.Add(record);
                        }
                    }
                    finally {
                        try { resultSet.Close(); }
                        catch (Exception) { }
                    }
                }
            }

            return rows;
        }
        /// <summary>
        /// Returns the name of the first key column of the table, or an empty string when the table
        /// is null, has no key, or metadata lookup throws.
        /// </summary>
        public static string r(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.IDataConnection connection) {
            string keyColumn = String.Intern("");
            try {

                if (table != null) {
                    EvdeFen.Sql.ColumnInfo[] columns = connection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                    foreach (EvdeFen.Sql.ColumnInfo column in columns) {
                        if (column.GetIsKey()) {
                            keyColumn = column.GetColumnName();
                            break;
                        }
                    }
                }
            }
            catch (Exception) {
            }
            return keyColumn;
        }
    }
}
