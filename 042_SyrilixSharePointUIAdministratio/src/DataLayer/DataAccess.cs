/*
 * Reads, validates and writes back tabular data for a connection, either through an ADO.NET
 * provider chosen by invariant name or through ListProvider when the provider equals the
 * list-provider constant. DataAccess stores the connection settings. Each operation builds a new
 * DataFactory and connection, opens it inside SPSecurity.RunWithElevatedPrivileges when
 * WindowsImpersonation.ElevationNeeded says so, and closes it before returning. Preview reads may
 * rewrite the statement with a TOP clause, and ValidateSelectStatement reuses that rewrite later.
 * DataFactory wraps DbProviderFactories and creates new adapters, command builders and connections
 * on demand; DataConnection wraps one connection that its caller opens and disposes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;

using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.Security;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices;

using Microsoft.SharePoint;

using SPSecurity = Microsoft.SharePoint.SPSecurity;
using TraceSeverity = Microsoft.SharePoint.Administration.TraceSeverity;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    /// <summary>
    /// This class buffers an BDC entity with its connection
    /// informations. We take only 1 based science all entities
    /// must have DISTINCT primary keys. This class encapsulates
    /// connections and their used .NET datacomponents.
    /// 
    /// Level2 specialties are taken into account.
    /// </summary>
    internal class DataAccess
    {
        #region Fields
        
        /// <summary>
        /// Connection string passed unchanged to every DataFactory, to
        /// WindowsImpersonation.ElevationNeeded and, for the list provider, to ListProvider.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Provider invariant name; IsLayer2Provider compares it with the list-provider constant
        /// and CheckAdapterUsabilityOfProvider with the OData name, so its exact text selects the
        /// data path.
        /// </summary>
        private string _provider;
        /// <summary>
        /// The statement as configured; sync reads, write-back and full reads always use it
        /// unchanged.
        /// </summary>
        private string _statement;
        /// <summary>
        /// Starts equal to _statement and is replaced only by SetLimitedStatement, so
        /// ValidateSelectStatement tests a TOP-rewritten form only after a preview read on this
        /// same instance took the rewrite path.
        /// </summary>
        private string _limitedstatement;
        /// <summary>
        /// Column names that ValidatePrimaryKeys requires in the result set.
        /// </summary>
        private string[] _primaryKeys;
        /// <summary>
        /// Set as CommandTimeout on every DbCommand this class creates; ADO.NET reads that value in
        /// seconds.
        /// </summary>
        private int _timeout;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAccess"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="statement">The statement.</param>
        /// <param name="primaryKeys">The primary keys.</param>
        /// <param name="timeout">The timeout.</param>
        internal DataAccess(string connectionString, string provider, string statement, string[] primaryKeys, int timeout)
        {
            this._connectionString = connectionString;
            this._provider = provider;
            this._statement = statement;
            // Copying the statement here gives ValidateSelectStatement a usable statement even
            // when no preview read has rewritten it.
            this._limitedstatement = statement;
            this._primaryKeys = primaryKeys;
            this._timeout = timeout;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Changes the statement to a limited amount of rows.
        /// </summary>
        /// <param name="numberOfData">The number of rows to limit the statement to.</param>
        private void SetLimitedStatement(NumberOfData numberOfData)
        {
            // Rewrites _statement into _limitedstatement so that the server returns at most the
            // requested number of rows; with a cast result of 10, "select * from T" becomes
            // "select top 10 * from T".
            int number = (int)numberOfData;

            string temporaryStatementString = _statement;

            // A cap of zero or less leaves the statement unchanged, with no TOP clause added.
            if ((number > 0 == false))
            {
                _limitedstatement = temporaryStatementString;
                return;
            }

            string statementString = "select ";
            string topString = "select top ";
            string topBracketString = "select top(";
            string closeBracketString = ")";
            string percentString = "PERCENT";

            // Only statements that begin with "select " (any case, ignoring outer whitespace) are
            // rewritten; a null or empty statement, or any other statement, is copied through as
            // it is.
            if (string.IsNullOrEmpty(temporaryStatementString) ||
                temporaryStatementString.Trim().StartsWith(statementString, StringComparison.InvariantCultureIgnoreCase) == false)
            {
                _limitedstatement = temporaryStatementString;
                return;
            }
            else if (temporaryStatementString.Trim().StartsWith(topString, StringComparison.InvariantCultureIgnoreCase))
            {
                // An existing TOP is kept only if it is smaller. For "select top 50 * from T" with
                // a cap of 10, removing the prefix gives "50 * from T". The space at index 2
                // bounds "50", the cap stays min(10, 50) = 10, and "* from T" is left.
                temporaryStatementString = CheckForStringAndRemove(temporaryStatementString, topString);
                int indexOfSpace = temporaryStatementString.IndexOf(" ", StringComparison.Ordinal);
                number = AdjustNumberIfTopIsLesser(temporaryStatementString, number, indexOfSpace);
                temporaryStatementString = temporaryStatementString.Remove(0, indexOfSpace).Trim();
            }
            else if (temporaryStatementString.Trim().StartsWith(topBracketString, StringComparison.InvariantCultureIgnoreCase))
            {
                // In the bracket form the number ends at the closing bracket instead of a space.
                // The remainder is then passed to CheckForStringAndRemove with PERCENT.
                temporaryStatementString = CheckForStringAndRemove(temporaryStatementString, topBracketString);
                int indexOfSpace = temporaryStatementString.IndexOf(closeBracketString, StringComparison.Ordinal);
                number = AdjustNumberIfTopIsLesser(temporaryStatementString, number, indexOfSpace);
                temporaryStatementString = temporaryStatementString.Remove(0, indexOfSpace).Trim();
                temporaryStatementString = CheckForStringAndRemove(temporaryStatementString, percentString);
            }
            else if (temporaryStatementString.Trim().StartsWith(statementString, StringComparison.InvariantCultureIgnoreCase))
            {
                // For a plain select only the keyword is stripped, so "select a, b from T" becomes
                // "a, b from T" before the new prefix is added.
                temporaryStatementString = CheckForStringAndRemove(temporaryStatementString, statementString);
            }

            // All branches end here. What remains after the old prefix is appended to a fresh
            // "select top N " prefix, where N is the requested cap or a smaller existing TOP.
            string returnStatement = string.Format("select top {0} ", number);
            temporaryStatementString = string.Format("{0}{1}", returnStatement, temporaryStatementString);

            _limitedstatement = temporaryStatementString;
        }
             
        private static int AdjustNumberIfTopIsLesser(string limitedStatementString, int number, int index)
        {
            // Returns the smaller of the requested cap and the number found in the first index
            // characters, so a cap of 10 with "5" gives 5, and with "50" gives 10. If that text is
            // not an int, the cap is returned unchanged.
            string substringBeforeClose = limitedStatementString.Substring(0, index).Trim();
            int found;

            if ((int.TryParse(substringBeforeClose, out found)))
            {
                number = (number > found) ? found : number;
            }

            return number;
        }

        public static string CheckForStringAndRemove(string value, string pattern)
        {
            // The prefix test uses the trimmed value, but the removal index comes from the
            // untrimmed one, so leading whitespace is removed too. "  SELECT a" with "select "
            // gives index 2 + 7 = 9 and leaves "a". Without a match the value is returned as
            // given.
            if (value.Trim().StartsWith(pattern, StringComparison.InvariantCultureIgnoreCase))
            {
                int indexEnd = value.IndexOf(pattern, StringComparison.InvariantCultureIgnoreCase) + pattern.Length;
                value = value.Remove(0, indexEnd);
            }
            return value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the primary keys as an string-array.
        /// </summary>
        /// <value>The primary keys.</value>
        internal string[] PrimaryKeys
        {
            get
            {
                // Returns the stored array itself, so a caller's changes to its elements are seen
                // by ValidatePrimaryKeys.
                return this._primaryKeys;
            }
        }

        #endregion

        /// <summary>
        /// Loads the table that write-back edits. SynchronisationType.Add loads only the source
        /// schema, giving an empty table with columns; every other type loads all rows of
        /// _statement.
        /// </summary>
        internal DataTable GetSyncDataTable(SynchronisationType synchronisationType)
        {
            Logger.LogMessage(LogCategory.WriteBack, "DataAccess.GetSyncDataTable...", TraceSeverity.Verbose);

            // Set before filling, so string comparisons within the table, such as searches and
            // filters, distinguish case.
            DataTable dt = new DataTable("BDLC Writeback")
            {
                CaseSensitive = true
            };

            // A new factory and connection are made for each call; the using block disposes the
            // connection even when the catch throws.
            DataFactory dataCore = new DataFactory(_provider, _connectionString);
            using (System.Data.Common.DbConnection cnn = dataCore.Connection)
            {
                try
                {
                    // dt is captured by the elevation delegate and reassigned inside it, which is
                    // how the filled table leaves the delegate.
                    if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                    {
                        SPSecurity.RunWithElevatedPrivileges(delegate
                        {
                            dt = GetSyncDataTableInternal(synchronisationType, dt, dataCore, cnn);
                        });
                    }
                    else
                    {
                        dt = GetSyncDataTableInternal(synchronisationType, dt, dataCore, cnn);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and replaced by a new Exception with a readable
                    // message from ExceptionMessage.GetUserFriendly; the original exception stays
                    // reachable as InnerException.
                    Logger.LogError(LogCategory.WriteBack, "Error in GetSyncDataTable", TraceSeverity.Unexpected, ex);

                    throw new Exception("An error occurred while retrieving data from the data source." + Environment.NewLine + "Your provider / driver responded: " +
                                        Environment.NewLine + ExceptionMessage.GetUserFriendly(ex), ex);
                }
                finally
                {
                    cnn.Close();
                }
            }

            return dt;
        }

        private DataTable GetSyncDataTableInternal(SynchronisationType synchronisationType, DataTable dt, DataFactory dataCore, System.Data.Common.DbConnection cnn)
        {
            // The connection is opened here, inside any elevation the caller applied, so opening
            // and querying run under the same identity.
            cnn.Open();
            System.Data.Common.DbCommand command = cnn.CreateCommand();
            command.CommandText = _statement;
            command.CommandTimeout = _timeout;

            System.Data.Common.DbDataAdapter adapter = dataCore.Adapter;
            adapter.SelectCommand = command;

            // FillSchema returns the table it filled, and that table replaces dt; Fill adds rows
            // into dt in place. Either way the connection is closed by the caller's finally.
            if (synchronisationType == SynchronisationType.Add)
                dt = adapter.FillSchema(dt, SchemaType.Source);
            else
                adapter.Fill(dt);
            adapter.Dispose();

            return dt;
        }

        internal int SyncToDataSource(DataTable syncedTable)
        {
            // The list provider is never written through this method: it returns 0 affected rows
            // before any connection is made.
            if (IsLayer2Provider())
                return 0;

            // Declared outside the elevation delegate because the delegate assigns it.
            int affectedRows = 0;
            DataFactory dataCore = new DataFactory(_provider, _connectionString);
            using (System.Data.Common.DbConnection cnn = dataCore.Connection)
            {
                try
                {
                    if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                    {
                        SPSecurity.RunWithElevatedPrivileges(delegate
                        {
                            affectedRows = SyncDataSourceInternal(syncedTable, dataCore, cnn);
                        });
                    }
                    else
                    {
                        affectedRows = SyncDataSourceInternal(syncedTable, dataCore, cnn);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in SyncToDataSource", TraceSeverity.Unexpected, ex);

                    throw new Exception("An error occurred while executing a BDLC write back command against the data source." + Environment.NewLine +
                                        "Your provider / driver responded: " + Environment.NewLine + ExceptionMessage.GetUserFriendly(ex), ex);
                }
                finally
                {
                    cnn.Close();
                }
            }

            return affectedRows;
        }

        private int SyncDataSourceInternal(DataTable syncedTable, DataFactory dataCore, System.Data.Common.DbConnection cnn)
        {
            cnn.Open();
            int affectedRows;
            System.Data.Common.DbCommand command = cnn.CreateCommand();
            command.CommandText = _statement;
            command.CommandTimeout = _timeout;

            System.Data.Common.DbDataAdapter adapter = dataCore.Adapter;
            adapter.SelectCommand = command;

            // Attaching the command builder to the adapter lets it derive INSERT, UPDATE and
            // DELETE commands from _statement when Update runs. ADO.NET requires the select to
            // read one table and return a primary key or unique column for this; otherwise Update
            // throws.
            System.Data.Common.DbCommandBuilder cmdb = dataCore.CommandBuilder;
            cmdb.DataAdapter = adapter;

            // Update sends added, modified and deleted rows by their RowState, skips unchanged
            // ones and returns the total number of affected rows.
            affectedRows = adapter.Update(syncedTable);
            cmdb.Dispose();
            adapter.Dispose();

            return affectedRows;
        }

        /// <summary>
        /// Retrieve a data table with a connection associated.
        /// </summary>
        /// <returns>
        /// Returns a data table.
        /// </returns>
        internal DataTable GetData(NumberOfData maxItems)
        {
            // List-provider connections go to ListProvider. All others use ADO.NET, where maxItems
            // also chooses between preview, TOP-rewritten and full reads.
            DataTable dt = IsLayer2Provider() ? GetDataFromLayer2Provider(maxItems) : GetDataFromNetProvider(maxItems);

            return dt;
        }

        internal Dictionary<string, FieldSchema> GetFieldSchemata()
        {
            // Only the list provider reports field schemata; for any other provider the result is
            // null.
            return GetFieldSchemataInternal();
        }

        /// <summary>
        /// Validates a given SQL connection.
        /// </summary>
        internal void ValidateConnection()
        {
            if (IsLayer2Provider())
            {
                // For the list provider the check goes to ListProvider, and no DbConnection is
                // created.
                ListProvider listProvider = new ListProvider(_connectionString);
                listProvider.ValidateConnection();
            }
            else
            {
                // Here the factory is disposed by a using block along with the connection, unlike
                // in the other methods.
                using (DataFactory dataCore = new DataFactory(_provider, _connectionString))
                {
                    using (System.Data.Common.DbConnection cnn = dataCore.Connection)
                    {
                        try
                        {
                            // A successful Open is the whole test; nothing is run on the
                            // connection.
                            Logger.LogToFile("ValidateConnection: Connection.Open");

                            if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                            {
                                SPSecurity.RunWithElevatedPrivileges(delegate
                                {
                                    cnn.Open();
                                });
                            }
                            else
                                cnn.Open();
                        }
                        catch (Exception ex)
                        {
                            // The message and stack trace of the exception and of its first inner
                            // exception go to the file log before the general error log. The bare
                            // throw keeps the original stack trace for the caller.
                            Logger.LogToFile("ERROR IN ValidateConnection Connection.Open / MESSAGE: " + ex.Message);
                            Logger.LogToFile("ERROR IN ValidateConnection Connection.Open / STACK TRACE: " + ex.StackTrace);
                            if (ex.InnerException != null)
                            {
                                Exception inner = ex.InnerException;
                                Logger.LogToFile("INNER ERROR IN ValidateConnection Connection.Open / MESSAGE: " + inner.Message);
                                Logger.LogToFile("INNER ERROR IN ValidateConnection Connection.Open / STACK TRACE: " + inner.StackTrace);
                            }

                            Logger.LogError(LogCategory.Internal, "Error while validating connection: ", ex);
                            throw;
                        }
                        finally
                        {
                            cnn.Close();
                        }
                    }
                }
            }
        }

        internal string GetConnectionInformation()
        {
            //do not test time consuming l2 data connection
            if (IsLayer2Provider())
                return Helpers.GetResource(Constants.RESOURCE_VALIDATION_L2CONNECTION_SUCCESS);

            DataFactory dataCore = new DataFactory(_provider, _connectionString);
            using (System.Data.Common.DbConnection cnn = dataCore.Connection)
            {
                try
                {
                    // The resource text is a format string: GetConnectionInformationInternal fills
                    // {0} with the database description and {1} with the server version.
                    string messageConnectionToDataTable = Helpers.GetResource(Constants.RESOURCE_MESSAGE_CONNECTION_TO_DATA_TABLE);

                    if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                    {
                        SPSecurity.RunWithElevatedPrivileges(delegate
                        {
                            messageConnectionToDataTable = GetConnectionInformationInternal(cnn, messageConnectionToDataTable);
                        });
                    }
                    else 
                    {
                        messageConnectionToDataTable = GetConnectionInformationInternal(cnn, messageConnectionToDataTable);
                    }

                    // Returning inside try still runs the finally, so the connection is closed
                    // before the caller receives the text.
                    return messageConnectionToDataTable;
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.Internal, "Error while retrieving connection information: ", ex);
                    throw;
                }
                finally
                {
                    cnn.Close();
                }
            }
        }

        private string GetConnectionInformationInternal(System.Data.Common.DbConnection cnn, string messageConnectionToDataTable)
        {
            cnn.Open();
            // With Database "Sales", DataSource "srv01" and provider "System.Data.SqlClient", this
            // gives "Sales-srv01 (System.Data.SqlClient)". ServerVersion needs an open connection,
            // which is why Open comes first.
            string databaseName = cnn.Database + "-" + cnn.DataSource + " (" + _provider + ")";
            string serverVersion = cnn.ServerVersion;
            messageConnectionToDataTable = string.Format(messageConnectionToDataTable, databaseName, serverVersion);
            return messageConnectionToDataTable;
        }

        /// <summary>
        /// Validates a given SQL connection combined with a
        /// select statement and throws if this
        /// select statement could not be executed.
        /// </summary>
        internal void ValidateSelectStatement()
        {
            // The list provider has no statement to test, so validation passes at once.
            if (IsLayer2Provider())
                return;

            // Only the leading keyword is checked, so any statement that starts differently passes
            // this test.
            if (HasSelectStatementInvalidCommands(_statement))
            {
                throw new Exception("Select Statement has invalid commands: ALTER, UPDATE, DELETE, DROP or INSERT commands are invalid at this point. (L2) ");
            }

            DataFactory dataCore = new DataFactory(_provider, _connectionString);
            using (System.Data.Common.DbConnection cnn = dataCore.Connection)
            {
                // Thrown before the try, so the fallback attempt below is not made for a null
                // connection.
                if (cnn == null)
                    throw new Exception("Unable to connect to database: CurrentConnection is null (L2)");

                try
                {
                    // The TOP-limited form is tried first. If it fails for any reason, the plain
                    // statement is tried on the same connection, and only that second failure is
                    // logged and reaches the caller. The using block closes the connection.
                    ValidateSelectStatement(_limitedstatement, cnn);
                }
                catch (Exception)
                {
                    ValidateSelectStatementCatch(_statement, cnn);
                }
            }
        }

        private void ValidateSelectStatement(string statement, System.Data.Common.DbConnection connection)
        {
            // Same elevation rule as the other methods, based on the stored connection string and
            // provider.
            if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
            {
                SPSecurity.RunWithElevatedPrivileges(delegate
                {
                    ValidateSelectStatementInternal(statement, connection);
                });
            }
            else
                ValidateSelectStatementInternal(statement, connection);
        }

        private void ValidateSelectStatementInternal(string statement, System.Data.Common.DbConnection connection)
        {
            // Opens only when not already open, because the fallback attempt reuses the connection
            // the first attempt may have opened.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            System.Data.Common.DbCommand command = connection.CreateCommand();
            command.CommandText = statement;
            command.CommandTimeout = _timeout;
            // ExecuteNonQuery runs the statement on the server and discards any rows. A statement
            // the server rejects throws, which is the validation result.
            command.ExecuteNonQuery();
        }

        private void ValidateSelectStatementCatch(string statement, System.Data.Common.DbConnection connection)
        {
            try
            {
                if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                {
                    SPSecurity.RunWithElevatedPrivileges(delegate
                    {
                        ValidateSelectStatementInternal(statement, connection);
                    });
                }
                else
                    ValidateSelectStatementInternal(statement, connection);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "Error while validating select statement: ", ex);
                throw;
            }
        }

        /// <summary>
        /// Validates the designated primary keys.
        /// </summary>
        /// <param name="containsDouble">containsDouble</param>
        /// <returns>
        /// TRUE if all columns are existing within the dataset.
        /// FALSE if a single columns could not be found.
        /// </returns>
        internal bool ValidatePrimaryKeys(ref bool containsDouble)
        {
            DataTable dt;

            if (IsLayer2Provider())
            {
                ListProvider listProvider = new ListProvider(_connectionString);
                // For the list provider, key validation goes to ListProvider, and containsDouble
                // is left untouched.
                return listProvider.ValidatePrimaryKeys(_primaryKeys);
            }

            //default possbile for it all provider to use getdata and validate the primary keys
            dt = GetData(NumberOfData.Validation);
            // Every key must be a column of the result, and the first missing key returns false at
            // once. containsDouble is only ever set to true here, never reset, so the caller's
            // starting value carries through. An empty key array returns true.
            for (int i = 0; i < _primaryKeys.Length; i++)
            {
                if (!dt.Columns.Contains(_primaryKeys[i]))
                {
                    return false;
                }
                else
                    if (dt.Columns[_primaryKeys[i]].DataType == typeof(double))
                        containsDouble = true;
            }
            return true;
        }

        /// <summary>
        /// Requests the field schemata from the from the entity if possible.
        /// Intended for a Layer2DataComponents only.
        /// </summary>
        private Dictionary<string, FieldSchema> GetFieldSchemataInternal()
        {
            if (IsLayer2Provider())
            {
                ListProvider lp = new ListProvider(_connectionString);
                // ListProvider fills FieldSchemata when GetFieldSchemata runs, so that call must
                // come before the property is read.
                lp.GetFieldSchemata();
                return lp.FieldSchemata;
            }

            // Null rather than an empty dictionary for non-list providers, so callers must check
            // for it.
            return null;
        }

        private static DataTable GetShrinkedTable(DataTable sourceTable, NumberOfData maxItems)
        {
            // Deletes the row at index maxItems until the count falls to the cap, changing and
            // returning the same table. Twelve rows with a cap of 10 lose index 10 twice, leaving
            // rows 0 to 9; a cap of zero empties the table.
            while (sourceTable.Rows.Count > (int)maxItems)
            {
                sourceTable.Rows.RemoveAt((int)maxItems);
            }

            return sourceTable;
        }

        private static bool HasSelectStatementInvalidCommands(string selectStatement)
        {
            // ToLower uses the current culture. Only the first word is checked, and it must be
            // followed by a space to match.
            selectStatement = selectStatement.ToLower().Trim();

            return selectStatement.StartsWith("drop ") || selectStatement.StartsWith("update ") ||
                   selectStatement.StartsWith("delete ") || selectStatement.StartsWith("insert ") ||
                   selectStatement.StartsWith("alter ");
        }

        /// <summary>
        /// Executes the embedded statement with a specific connection.
        /// </summary>
        /// <param name="statement"></param>
        /// <returns>
        /// Returns the resultset within a DataTable.
        /// </returns>
        /// <param name="maxItems"></param>
        private DataTable GetTable(NumberOfData maxItems, string statement)
        {
            Logger.LogMessage(LogCategory.Internal, "DataAccess.GetTable...", TraceSeverity.Verbose);
            DataTable rawTable = new DataTable();

            // For validation the adapter is tried first because it can load the schema alone. If
            // that throws, the error is logged and the reader path below is used instead.
            if (maxItems == NumberOfData.Validation)
            {
                try
                {
                    return GetTableFromAdapter(maxItems, statement);
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.Internal, "Unable to use DataAdapter for validation, switching to DataReader...", TraceSeverity.Unexpected, ex);
                }
            }

            // The OData provider is read only through the adapter.
            bool switchToAdapter = CheckAdapterUsabilityOfProvider();

            if (switchToAdapter)
                return GetTableFromAdapter(maxItems, statement);

            DataFactory dataCore = new DataFactory(_provider, _connectionString);
            // This connection is not in a using block; the finally below closes and disposes it.
            System.Data.Common.DbConnection cnn = dataCore.Connection;

            try
            {
                if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                {
                    SPSecurity.RunWithElevatedPrivileges(delegate
                    {
                        GetTableInternal(statement, rawTable, cnn);
                    });
                }
                else
                {
                    GetTableInternal(statement, rawTable, cnn);
                }

                // The reader loads every row of the statement and the table is trimmed afterwards,
                // except in SharewareMode, which keeps all rows that came back.
                if (maxItems != NumberOfData.SharewareMode)
                {
                    rawTable = GetShrinkedTable(rawTable, maxItems);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "Error in DataAccess.GetTable", TraceSeverity.Unexpected, ex);
                // A reader failure is not thrown; it sends the call to the adapter path, whose own
                // errors are wrapped and thrown.
                switchToAdapter = true;
            }
            finally
            {
                cnn.Close();
                cnn.Dispose();
            }

            if (switchToAdapter)
            {
                return GetTableFromAdapter(maxItems, statement);
            }

            // Reached only when the reader path succeeded.
            return rawTable;
        }

        private void GetTableInternal(string statement, DataTable rawTable, System.Data.Common.DbConnection cnn)
        {
            cnn.Open();

            System.Data.Common.DbCommand command = cnn.CreateCommand();
            command.CommandText = statement;
            command.CommandTimeout = _timeout;

            System.Data.Common.DbDataReader reader = command.ExecuteReader();
            // Load reads the reader to its end into rawTable, creating columns from the reader's
            // schema when the table has none.
            rawTable.Load(reader);
            reader.Dispose();
            command.Dispose();
        }

        private bool CheckAdapterUsabilityOfProvider()
        {
            // With ODATA we can only use Adapter
            if (_provider.Equals(Layer2ProviderNames.OData.Description(), StringComparison.CurrentCultureIgnoreCase))
                return true;

            return false;
        }

        private DataTable GetTableFromAdapter(NumberOfData maxItems, string statement)
        {
            Logger.LogMessage(LogCategory.Internal, "DataAccess.GetTableFromAdapter...", TraceSeverity.Verbose);

            DataFactory dataFactory = new DataFactory(_provider, _connectionString);
            System.Data.Common.DbConnection cnn = dataFactory.Connection;
            DataTable rawTable = new DataTable()
            {
                CaseSensitive = true
            };

            try
            {
                if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                {
                    SPSecurity.RunWithElevatedPrivileges(delegate
                    {
                        GetTableFromAdapterInternal(maxItems, statement, dataFactory, cnn, rawTable);
                    });
                }
                else
                {
                    GetTableFromAdapterInternal(maxItems, statement, dataFactory, cnn, rawTable);
                }
                // Validation and shareware results are kept as filled. Other modes are trimmed to
                // the cap, which matters only if Fill returned more rows than that.
                if (maxItems != NumberOfData.SharewareMode && maxItems != NumberOfData.Validation)
                {
                    rawTable = GetShrinkedTable(rawTable, maxItems);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "Error in DataAccess.GetTableFromAdapter", TraceSeverity.Unexpected, ex);
                Logger.LogMessage(LogCategory.Debug, ex.Message);

                // Wrapped the same way as in GetSyncDataTable, with the original exception as
                // InnerException.
                throw new Exception("An error occurred while retrieving data from the data source." + Environment.NewLine + "The connected data provider / driver responded: " +
                                    Environment.NewLine + ExceptionMessage.GetUserFriendly(ex), ex);
            }
            finally
            {
                cnn.Close();
                cnn.Dispose();
            }

            return rawTable;
        }

        private void GetTableFromAdapterInternal(NumberOfData maxItems, string statement, DataFactory dataFactory, System.Data.Common.DbConnection cnn, DataTable rawTable)
        {
            cnn.Open();

            System.Data.Common.DbCommand command = cnn.CreateCommand();
            command.CommandText = statement;
            command.CommandTimeout = _timeout;

            System.Data.Common.DbDataAdapter adapter = dataFactory.Adapter;
            adapter.SelectCommand = command;

            // In validation mode FillSchema loads only column definitions, and Fill then runs only
            // if no columns came back. Other modes read from record 0 up to the cap; in ADO.NET a
            // maxRecords of 0 means all rows.
            if (maxItems == NumberOfData.Validation)
                adapter.FillSchema(rawTable, SchemaType.Source);

            //the following is not needed for validate and may cause exceptions with some drivers (eg: oracle)
            if (rawTable.Columns.Count == 0 || maxItems != NumberOfData.Validation)
                adapter.Fill(0, (int)maxItems, rawTable);

            adapter.Dispose();
            command.Dispose();
        }

        /// <summary>
        /// Unlike the other read paths, errors here are neither logged nor wrapped;
        /// GetDataFromNetProvider catches them and falls back.
        /// </summary>
        private DataTable GetPreviewTable(NumberOfData numberOfData, string statement)
        {
            Logger.LogMessage(LogCategory.Internal, "DataAccess.GetPreviewTable...", TraceSeverity.Verbose);

            DataFactory dataCore = new DataFactory(_provider, _connectionString);
            System.Data.Common.DbConnection cnn = dataCore.Connection;
            DataTable dt = new DataTable()
            {
                CaseSensitive = true
            };

            try
            {
                if (WindowsImpersonation.ElevationNeeded(_connectionString, _provider))
                {
                    SPSecurity.RunWithElevatedPrivileges(delegate
                    {
                        GetPreviewTableInternal(numberOfData, statement, dataCore, cnn, dt);
                    });
                }
                else
                {
                    GetPreviewTableInternal(numberOfData, statement, dataCore, cnn, dt);
                }
            }
            finally
            {
                cnn.Close();
                cnn.Dispose();
            }

            return dt;
        }

        private void GetPreviewTableInternal(NumberOfData numberOfData, string statement, DataFactory dataCore, System.Data.Common.DbConnection cnn, DataTable dt)
        {
            System.Data.Common.DbCommand command = cnn.CreateCommand();
            command.CommandText = statement;
            command.CommandTimeout = _timeout;

            System.Data.Common.DbDataAdapter adapter = dataCore.Adapter;
            adapter.SelectCommand = command;
            // The connection is not opened first: DbDataAdapter.Fill opens a closed connection
            // itself and closes it when done, reading at most the cap in records from record 0.
            adapter.Fill(0, (int)numberOfData, dt);
            adapter.Dispose();
            command.Dispose();
        }

        /// <summary>
        /// Checks the calling provider.
        /// </summary>
        /// <returns></returns>
        private bool IsLayer2Provider()
        {
            // Exact, case-sensitive comparison with the configured constant; any other value,
            // including null, counts as an ADO.NET provider.
            return this._provider == Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_VALUE;
        }

        /// <summary>
        /// Gets the data from syrilix provider.
        /// </summary>
        /// <param name="maxItems">The max items.</param>
        /// <returns></returns>
        private DataTable GetDataFromLayer2Provider(NumberOfData maxItems)
        {
            ListProvider listProvider = new ListProvider(_connectionString);
            // The cap is set on ListProvider as its RowLimit before GetData runs.
            listProvider.RowLimit = (uint)maxItems;

            return listProvider.GetData();
        }

        /// <summary>
        /// Gets the data from net provider.
        /// </summary>
        /// <param name="maxItems">The max items.</param>
        /// <returns></returns>
        private DataTable GetDataFromNetProvider(NumberOfData maxItems)
        {
            // Preview and shareware reads can make up to three attempts: an adapter fill limited
            // to the cap, then the statement rewritten with TOP, then the full statement. Each
            // failure is logged before the next attempt, and only an exception from the last
            // attempt reaches the caller.
            if ((maxItems == NumberOfData.SharewareMode) || (maxItems == NumberOfData.Preview))
            {
                try
                {
                    return GetPreviewTable(maxItems, _statement);
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.Internal, "Error in DataAccess.GetPreviewTable", TraceSeverity.Unexpected, ex);
                }

                try
                {
                    // This changes shared state: _limitedstatement keeps the rewrite, and a later
                    // ValidateSelectStatement on this instance tries it first.
                    SetLimitedStatement(maxItems);
                    return GetTable(maxItems, _limitedstatement);
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.Internal, "Error in DataAccess.GetDataFromNetProvider", TraceSeverity.Unexpected, ex);
                }
            }

            // Modes other than preview and shareware come straight here and read the unmodified
            // statement.
            return GetTable(maxItems, _statement);
        }

        public WindowsImpersonationContext InitializeImpersonation()
        {
            Logger.LogToFile("DataFactory.InitializeImpersonation");

            // The log line after the constructor marks the identity as impersonated; disposing the
            // returned WindowsImpersonationContext ends the impersonation.
            WindowsImpersonation wi = new WindowsImpersonation();
            Logger.LogToFile("DataFactory.InitializeImpersonation (impersonated)");
            return wi.ImpersonationContext;
        }
    }

    /// <summary>
    /// Domain object for open connections.
    /// </summary>
    internal class DataConnection : IDisposable
    {
        #region Fields

        /// <summary>
        /// Holds the database connection object.
        /// </summary>
        private System.Data.Common.DbConnection _dbConnection = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataConnection"/> class.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="connectionString">The connection string.</param>
        public DataConnection(string providerName, string connectionString)
        {
            // The factory's Connection already carries this connection string; it is set once more
            // here. The factory itself is not kept or disposed.
            DataFactory dataCore = new DataFactory(providerName, connectionString);
            this._dbConnection = dataCore.Connection;
            this._dbConnection.ConnectionString = connectionString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataConnection"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public DataConnection(DataFactory factory)
        {
            // Takes a new connection from the given factory; the factory stays owned by the
            // caller.
            this._dbConnection = factory.Connection;
            this._dbConnection.ConnectionString = this._dbConnection.ConnectionString;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current connection.
        /// </summary>
        /// <value>The current connection.</value>
        public System.Data.Common.DbConnection CurrentConnection
        {
            get
            {
                // Null after Dispose.
                return _dbConnection;
            }
        }

        #endregion

        #region IDisposable Member

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Closes only if the connection is not already closed, then disposes it and clears the
            // field, so a second Dispose does nothing.
            if (this._dbConnection != null && this._dbConnection.State != ConnectionState.Closed)
                this._dbConnection.Close();

            if (this._dbConnection != null)
            {
                this._dbConnection.Dispose();
                this._dbConnection = null;
            }
        }

        #endregion

        #region Methodes

        internal void Open()
        {
            // Opens only if not already open; the field is null after Dispose, so Open must not be
            // called then.
            if (this._dbConnection.State != ConnectionState.Open)
                this._dbConnection.Open();
        }
        #endregion
    }

    /// <summary>
    /// This is the main factory class for each provider.
    /// </summary>
    public class DataFactory : IDisposable
    {
        #region Fields

        /// <summary>
        /// Holds the current factory instance.
        /// </summary>
        private System.Data.Common.DbProviderFactory _factory;

        /// <summary>
        /// Holds the current connection stirngs.
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Holds the current name of the provider.
        /// </summary>
        private string _providerName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFactory"/> class.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="connectionString">The connection string.</param>
        public DataFactory(string providerName, string connectionString)
        {
            // All setup runs inside SPSecurity.RunWithElevatedPrivileges. When ElevationNeeded is
            // also true, a Windows impersonation is added around the factory lookup, and the using
            // block ends it before the delegate returns.
            SPSecurity.RunWithElevatedPrivileges(delegate
            {
                if (WindowsImpersonation.ElevationNeeded(connectionString, providerName))
                {
                    using (InitializeImpersonation())
                    {
                        // DbProviderFactories.GetFactory resolves the invariant name among the
                        // registered providers and throws an ArgumentException for an unknown
                        // name, which leaves the constructor.
                        this._factory = System.Data.Common.DbProviderFactories.GetFactory(providerName);

                        // Factories that implement ILicensable get ApplyLicense called before any
                        // connection is created from them.
                        if (this._factory is global::Syrilix.License.Interfaces.ILicensable)
                            ((this._factory as global::Syrilix.License.Interfaces.ILicensable)).ApplyLicense(string.Empty);

                        this._connectionString = connectionString;
                        this._providerName = providerName;
                    }
                }
                else
                {
                    this._factory = System.Data.Common.DbProviderFactories.GetFactory(providerName);

                    if (this._factory is global::Syrilix.License.Interfaces.ILicensable)
                        ((this._factory as global::Syrilix.License.Interfaces.ILicensable)).ApplyLicense(string.Empty);

                    this._connectionString = connectionString;
                    this._providerName = providerName;
                }
            });
        }

        #endregion

        #region Methodes

        public WindowsImpersonationContext InitializeImpersonation()
        {
            // Identical to DataAccess.InitializeImpersonation; the constructor above disposes the
            // returned context through using.
            Logger.LogToFile("DataFactory.InitializeImpersonation");

            WindowsImpersonation wi = new WindowsImpersonation();
            Logger.LogToFile("DataFactory.InitializeImpersonation (impersonated)");
            return wi.ImpersonationContext;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        /// <value>The name of the provider.</value>
        public string ProviderInvariantName
        {
            get
            {
                return this._providerName;
            }
        }

        /// <summary>
        /// Gets the adapter.
        /// </summary>
        /// <value>The adapter.</value>
        public System.Data.Common.DbDataAdapter Adapter
        {
            get
            {
                // Each access creates a new adapter, which the caller owns and disposes, as
                // DataAccess does after each fill.
                System.Data.Common.DbDataAdapter adapter = _factory.CreateDataAdapter();
                return adapter;
            }
        }

        /// <summary>
        /// Gets the command builder.
        /// </summary>
        /// <value>The command builder.</value>
        public System.Data.Common.DbCommandBuilder CommandBuilder
        {
            get
            {
                // Each access creates a new command builder, which has no adapter until the caller
                // sets DataAdapter.
                System.Data.Common.DbCommandBuilder cmdb = _factory.CreateCommandBuilder();
                return cmdb;
            }
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>The connection.</value>
        public System.Data.Common.DbConnection Connection
        {
            get
            {
                // Each access creates a new, closed connection with the stored connection string;
                // the caller opens, closes and disposes it.
                System.Data.Common.DbConnection connection = _factory.CreateConnection();
                connection.ConnectionString = this._connectionString;
                return connection;
            }
        }

        #endregion

        #region IDisposable Member

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose only drops the factory reference, after which Adapter, CommandBuilder and
            // Connection can no longer be used. Objects already handed out are not affected.
            if (this._factory != null)
            {
                this._factory = null;
            }
        }

        #endregion
    }
}
