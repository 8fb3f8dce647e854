/*
 * Runs an insert, update or delete against a file by staging it in a temporary local copy. Exec
 * finds the target file from the table metadata or, for inserts, from the folder plus the jY name.
 * It may first bring the current content into the temp file, then calls the el, eO or ez operation
 * with an item whose stream URIs point at that copy. The result is written back to the target
 * through the same file store, and the store and temp path are released on every exit. Failures
 * become error rows through WriteErrorResults or are rethrown, depending on au.om for the
 * statement.
 */
using MelmeTro;
using System;

namespace dwo220E
{
    /// The FileModifyCommandBase class provides method stubs to implement a command that runs an insert, update or delete statement against a file through a temporary copy.
    internal abstract class FileModifyCommandBase : MIRORELOperation
    {
        /// Return a command that will perform the insert operation.
        protected internal abstract MIRORELOperation el();
        /// Return a command that will perform the update operation.
        protected internal abstract MIRORELOperation eO();
        /// Return a command that will perform the delete operation.
        protected internal abstract MIRORELOperation ez();

        /// Get the file extension appended to the target when it has none.
        /// 
        protected internal abstract string jw();
        /// Get the name of the target file for inserts.
        /// 
        protected internal abstract string jY(MIRORELContext context);
        /// Method to run this command.
        /// 
        public virtual void Exec(MIRORELContext context)
        {
            rg connection = (rg)context.GetObject("connection");
            EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)context.GetObject("query");
            string tableName = parser.GetStatement().GetTableName();
            // Starts true so updates and deletes always work on the existing content; only the
            // insert branch can turn it off.
            bool copyExisting = true;
            string folder = FuS.X(connection, (MIRORELItem)null);
            // The temp-copy path is taken only when FuS.U accepts the folder resolved from the
            // connection; otherwise the operation runs directly on the input item.
            if (FuS.U(folder))
            {
                string targetUri = null;
                Ogx tables = connection.E(connection.GetCatalogName(), connection.GetSchemaName(), tableName);
                bool tableExists = tables.L(tableName);
                if (tableExists)
                {
                    EvdeFen.Sql.TableInfo tableInfo = tables.k(tableName);
                    // The target comes from the table's other:uri extra info, with
                    // other:absolutepath passed to Vn.Or as its alternative.
                    targetUri = Vn.Or(tableInfo.GetExtraInfo("other:uri"), tableInfo.GetExtraInfo("other:absolutepath"));
                }
                if (parser.GetStatementType() == EvdeFen.Sql.StatementType.INSERT)
                {
                    folder = Vn.Kb(folder, "/", false) ? folder : folder + "/";
                    // Existing content is kept for inserts only when the table exists and
                    // InsertMode is none of Overwrite, Batch or FilePerBatch.
                    copyExisting = tableExists && !Vn.KO(new string[] { "Overwrite", "Batch", "FilePerBatch" }, connection.GetConnectionProperty("InsertMode"), true);
                    targetUri = folder + jY(context);
                }
                else
                {
                    // Updates and deletes need an existing table to read from, so a missing one
                    // raises an error naming the table.
                    if (!tableExists)
                    {
                        string source = "ListTables";
                        string format = "A table could not be found that matches {0}.";
                        object[] args = new object[] { tableName };
                        throw xT.E(source, format, args);
                    }

                }
                // When Vn.G of the target gives an empty value, a dot and the jw extension are
                // appended, e.g. "data/orders" with jw returning "csv" becomes "data/orders.csv".
                if (Vn.cm(Vn.G(targetUri)))
                {
                    targetUri = targetUri + "." + jw();
                }

                string tempPath = null;
                FileStore store = null;
                try
                {
                    tempPath = Vn.Q(Vn.U(), Vn.y(targetUri)) + "_" + Vn.G();
                    ByteWriter tempFile = FPh.T(tempPath, true);
                    MIRORELItem item = context.CreateItem();
                    Vn.Cn(context.GetInputItem(), item, false);
                    FuS.F(context, item, connection);
                    FileSystemRequest fileContext = new FileSystemRequest(context, item, targetUri);
                    fileContext.G(tempFile);
                    store = FileStoreFactory.o().a(fileContext);
                    FileEntry target = new FileEntry(fileContext.W(), fileContext.C());
                    try
                    {
                        // Existing content is fetched into the staged file only when copyExisting
                        // holds.
                        if (copyExisting)
                        {
                            store.qt(target);
                        }
                    }
                    finally
                    {
                        // tempFile is closed even if the copy fails, before the called operation
                        // opens tempPath by URI.
                        tempFile.cx();
                    }
                    item.SetAttr("URI", tempPath);
                    // Inserts get no InputStreamURI because they only write; other statements read
                    // and write the same temp file.
                    if (parser.GetStatementType() != EvdeFen.Sql.StatementType.INSERT)
                    {
                        item.SetAttr("InputStreamURI", tempPath);
                    }
                    item.SetAttr("OutputStreamURI", tempPath);
                    item.SetAttr("GetUriFromTableInfo", "false");
                    item.SetAttr("ConnectionType", ConnectionKind.CSVWriteConnection.ToString());
                    // The upload below runs only after this call returns without an exception.
                    context.Call(GetOperation(parser.GetStatementType()), item);
                    EnT tempSource = new EnT(tempPath);
                    try
                    {
                        // The staged file, now holding the operation's output, is sent back to the
                        // target, and the reader is closed even if that fails.
                        store.xV(target, tempSource);
                    }
                    finally
                    {
                        tempSource.Vg();
                    }
                }
                catch (System.Exception ex)
                {
                    string errorMessage = Vn.yI(ex);
                    if (connection.GetLogger() != null)
                    {
                        connection.GetLogger().Log(3, "500", errorMessage);
                    }
                    // When au.om holds for the statement the error is recorded as failure rows and
                    // Exec returns normally; otherwise it is rethrown with an empty code.
                    if (au.om(parser.GetStatement()))
                    {
                        WriteErrorResults(context, errorMessage);
                    }
                    else {
                        throw new MIRORELException("", errorMessage);
                    }
                }
                finally
                {
                    // tempPath is null only if building its name threw, so Vn.dK is skipped then.
                    if (store != null)
                    {
                        store.cx();
                    }
                    if (tempPath != null)
                    {
                        Vn.dK(tempPath);
                    }
                }
            }
            else
            {
                context.Call(GetOperation(parser.GetStatementType()), context.GetInputItem());
            }
        }
        public virtual string Info()
        {
            string info = null;
            return info;
        }
        /// <summary>
        /// Maps the statement type to the el, eO or ez override; any other type yields null.
        /// </summary>
        private MIRORELOperation GetOperation(EvdeFen.Sql.StatementType statementType)
        {
            MIRORELOperation operation;
            if (statementType == EvdeFen.Sql.StatementType.INSERT)
            {
                operation = el();
            }
            else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
            {
                operation = eO();
            }
            else if (statementType == EvdeFen.Sql.StatementType.DELETE)
            {
                operation = ez();
            }
            else
            {
                operation = null;
            }
            return operation;
        }

        private static void WriteErrorResults(MIRORELContext context, string errorMessage)
        {
            try
            {
                ResultTables results = ((rg)context.GetObject("connection")).Md();
                EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)context.GetObject("query");
                // The result table is named by au.of for the statement, with the plain table name
                // as the Vn.Or alternative; with zero rows nothing is written.
                int rowCount = results.U(new EvdeFen.Sql.SqlTable(Vn.Or(au.of(parser.GetStatement()), parser.GetStatement().GetTableName()))).cg();
                if (rowCount > 0)
                {
                    ResultTableWriter table = results.b();
                    Ogr<EvdeFen.Sql.ColumnInfo> resultColumns = results.T();
                    // table.k() is called once per counted row before the same number of failure
                    // rows are written.
                    for (int i = 0; i < rowCount; i++)
                    {
                        table.k();
                    }
                    // One TextRow is written for every row: AffectedRows 0, Success false, the
                    // error message, and null for every other column.
                    TextRow values = new TextRow(resultColumns.xt());
                    using (EnF<EvdeFen.Sql.ColumnInfo> columnEnum = resultColumns.k())
                    {
                        while (columnEnum.MoveNext())
                        {
                            EvdeFen.Sql.ColumnInfo column = columnEnum.Current;
                            string columnName = column.GetColumnName();
                            string value = null;
                            if (columnName.Equals("AffectedRows"))
                            {
                                value = "0";
                            }
                            else if (columnName.Equals("Success"))
                            {
                                value = "false";
                            }
                            else if (columnName.Equals("ErrorMessage"))
                            {
                                value = errorMessage;
                            }
                            values.Add(value);
                        }
                    }
                    for (int i = 0; i < rowCount; i++)
                    {
                        table.b(values);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new MIRORELException("", ErrorMessages.P(ex), ex);
            }
        }
    }
}
