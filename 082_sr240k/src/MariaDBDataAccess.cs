/*
 * Talks to a MariaDB or MySQL server through one MariaDBProtocolConnection kept in the connection
 * field. It covers connecting and reconnecting, session settings and transactions sent as short
 * SQL statements, metadata lookups against INFORMATION_SCHEMA, query execution and batching.
 * Connect opens the connection, and most other methods first require it to be non-null and then
 * pass checkConnection, which throws WO with "[RETRY]" so that Bm can disconnect and reconnect.
 * The metadata methods share one rule: ClientPackets.u on the data connection decides whether a
 * database name is reported as a catalog or as a schema, and a missing database argument falls
 * back to connection.M(). ExecuteQuery takes a server-prepared path when the statement's w()
 * result is present and otherwise a text path that branches on statement type. AddBatch groups
 * parameter sets that share the same SQL into BatchExecutor entries, which ExecuteBatch runs in
 * order and flattens into one array.
 */
using System;
using System.Threading;
using EvdeFen.Sql;

namespace sr240k
{
    /// <summary>
    /// Holds one protocol connection plus the batch state built up by AddBatch. Everything
    /// configurable, from server address to the catalog/schema switch, is read from the
    /// IDataConnection passed to the constructor, so two instances over the same data connection
    /// open separate protocol connections.
    /// </summary>
    internal class MariaDBDataAccess : EvdeFen.Sql.IDataAccess, EvdeFen.Sql.IBatchOperationMgr, EvdeFen.Sql.IRelationalDataAccess, OAW
    {
        /// <summary>
        /// Null until Connect succeeds and set back to null by Disconnect. Almost every public
        /// member tests it before doing anything. CreateStatement may give a statement its own new
        /// connection instead of this one, and ExecuteQuery then works on that statement's
        /// connection.
        /// </summary>
        protected internal MariaDBProtocolConnection connection;
        /// <summary>
        /// Supplies the connection properties, the logger used by Bm, the column lookup used for
        /// identity handling, and the ClientPackets.u switch that decides catalog versus schema in
        /// every metadata result.
        /// </summary>
        private EvdeFen.Sql.IDataConnection dataConnection;
        /// <summary>
        /// Created by the first AddBatch. Each entry covers one run of consecutive AddBatch calls
        /// with the same original SQL text. ClearBatch empties the list but keeps the object, and
        /// ExecuteBatch returns an empty array while it is still null.
        /// </summary>
        private OtW<BatchExecutor> nExecuter;
        private string sqlForeignKeysQuery_double_evaluation;
        private string sqlForeignKeysQuery_single_evaluation;
        /// <summary>
        /// Total number of parameter sets added since the last ClearBatch. It sizes the array
        /// ExecuteBatch returns and bounds the index accepted by GetBatchAffectedRows and
        /// GetBatchError. ExecuteBatch does not reset it, so running the same batch again without
        /// ClearBatch keeps the count.
        /// </summary>
        private int nBatchCount = 0;
        /// <summary>
        /// Starts at 0. GetColumns reads it, and only the value 1 makes UNI keys count as primary
        /// keys there.
        /// </summary>
        private int nDbmsVersion = 0;

        /// <summary>
        /// The foreign-key SQL templates are built at once, so ClientPackets.u is read for them
        /// here. The templates keep that choice until InitSqlStatements runs again.
        /// </summary>
        public MariaDBDataAccess(EvdeFen.Sql.IDataConnection connection)
        {
            this.dataConnection = connection;
            InitSqlStatements();
        }

        public void InitSqlStatements()
        {
            // Both foreign-key templates leave {0} for a schema predicate and {1} for a table
            // predicate. GetForeignKeys fills them with Wr.UU and puts the literal "1" where there
            // is no filter, so the WHERE clause always stays valid SQL. The ClientPackets.u switch decides
            // whether the database name goes into the *_SCHEM columns, with *_CAT as NULL, or the
            // other way round. It must match the same switch used by every other metadata method.
            this.sqlForeignKeysQuery_double_evaluation =
                "SELECT " +
                    (ClientPackets.u(this.dataConnection) ? "NULL" : "A.REFERENCED_TABLE_SCHEMA") +
                    " AS PKTABLE_CAT, " +
                    (ClientPackets.u(this.dataConnection) ? "A.REFERENCED_TABLE_SCHEMA" : "NULL") +
                    " AS PKTABLE_SCHEM, A.REFERENCED_TABLE_NAME AS PKTABLE_NAME, A.REFERENCED_COLUMN_NAME AS PKCOLUMN_NAME, " +
                    (ClientPackets.u(this.dataConnection) ? "NULL" : "A.TABLE_SCHEMA") +
                    " AS FKTABLE_CAT, " +
                    (ClientPackets.u(this.dataConnection) ? "A.TABLE_SCHEMA" : "NULL") +
                    " AS FKTABLE_SCHEM, A.TABLE_NAME AS FKTABLE_NAME, A.COLUMN_NAME AS FKCOLUMN_NAME, A.CONSTRAINT_NAME AS FK_NAME, " +
                    "(SELECT CONSTRAINT_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE TABLE_SCHEMA = A.REFERENCED_TABLE_SCHEMA AND TABLE_NAME = A.REFERENCED_TABLE_NAME AND CONSTRAINT_TYPE IN ('UNIQUE', 'PRIMARY KEY') LIMIT 1) AS PK_NAME, " +
                    "A.ORDINAL_POSITION AS KEY_SEQ " +
                    "FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE A " +
                    "JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS B USING (TABLE_SCHEMA, TABLE_NAME, CONSTRAINT_NAME) " +
                    "WHERE B.CONSTRAINT_TYPE = 'FOREIGN KEY' AND {0} AND {1}";
            // Unlike the first template, this one reads only KEY_COLUMN_USAGE. It keeps rows that
            // have a referenced column instead of joining TABLE_CONSTRAINTS for the constraint
            // type, and it returns NULL as PK_NAME. GetForeignKeys picks it when the server's
            // major version number is below 8.
            this.sqlForeignKeysQuery_single_evaluation =
                "SELECT " +
                    (ClientPackets.u(this.dataConnection) ? "NULL" : "A.REFERENCED_TABLE_SCHEMA") +
                    " AS PKTABLE_CAT, " +
                    (ClientPackets.u(this.dataConnection) ? "A.REFERENCED_TABLE_SCHEMA" : "NULL") +
                    " AS PKTABLE_SCHEM, A.REFERENCED_TABLE_NAME AS PKTABLE_NAME, A.REFERENCED_COLUMN_NAME AS PKCOLUMN_NAME, " +
                    (ClientPackets.u(this.dataConnection) ? "NULL" : "A.TABLE_SCHEMA") +
                    " AS FKTABLE_CAT, " +
                    (ClientPackets.u(this.dataConnection) ? "A.TABLE_SCHEMA" : "NULL") +
                    " AS FKTABLE_SCHEM, A.TABLE_NAME AS FKTABLE_NAME, A.COLUMN_NAME AS FKCOLUMN_NAME, A.CONSTRAINT_NAME AS FK_NAME, NULL AS PK_NAME, " +
                    "A.ORDINAL_POSITION AS KEY_SEQ " +
                    "FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE A " +
                    "WHERE A.REFERENCED_COLUMN_NAME IS NOT NULL AND {0} AND {1}";
        }

        #region IDataAccess

        /// <summary>
        /// Reads the session autocommit variable. The result is true only if a row comes back and
        /// its first value, read with code 11 and cast to int, equals 1; an empty result gives
        /// false. A YS failure is rethrown under "DataContext", and the finally block closes the
        /// reader on every path.
        /// </summary>
        public bool GetAutoCommit()
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            MariaDBResultSet dataReader = null;
            bool commit;

            try
            {
                MariaDBStatement cmd = new MariaDBStatement("SELECT @@session.autocommit", 1, this.connection);
                dataReader = cmd.R();

                commit = (dataReader.Next() && (1 == (int)dataReader.GetValue(0, 11)));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }

            return commit;
        }

        /// <summary>
        /// Sends SET autocommit=1 or SET autocommit=0 on the main connection through L(). No result
        /// is read, and a YS failure is rethrown under "DataContext".
        /// </summary>
        public void SetAutoCommit(bool bValue)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            try
            {
                MariaDBStatement cmd = new MariaDBStatement("SET autocommit=" + (bValue ? "1" : "0"), 1, this.connection);
                cmd.L();
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
        }

        /// <summary>
        /// BeginTransaction, CommitTransaction and RollbackTransaction share one shape: check the
        /// connection, run one fixed statement with L(), and rethrow YS under "DataContext". They
        /// act only on the main connection field, not on a separate connection that CreateStatement
        /// may have opened for a statement.
        /// </summary>
        public void BeginTransaction()
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            try
            {
                MariaDBStatement cmd = new MariaDBStatement("BEGIN", 1, this.connection);
                cmd.L();
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
        }

        public void CommitTransaction()
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            try
            {
                MariaDBStatement cmd = new MariaDBStatement("COMMIT", 1, this.connection);
                cmd.L();
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
        }

        public void RollbackTransaction()
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            try
            {
                MariaDBStatement cmd = new MariaDBStatement("ROLLBACK", 1, this.connection);
                cmd.L();
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
        }

        /// <summary>
        /// After the connection checks it returns -1 without querying the server. SetIsolationLevel
        /// accepts -1 and maps it to REPEATABLE READ.
        /// </summary>
        public int GetIsolationLevel()
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            int nLevel = -1;

            return nLevel;
        }

        /// <summary>
        /// The numeric level is mapped to an isolation name before anything is sent, so an unknown
        /// value throws without a round trip. Example: 4096 sends SET SESSION TRANSACTION ISOLATION
        /// LEVEL READ COMMITTED, 1048576 sends SERIALIZABLE, and both -1 and 65536 send REPEATABLE
        /// READ.
        /// </summary>
        public void SetIsolationLevel(int nulLevel)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            string strIsolation;

            switch (nulLevel)
            {
                case 256:
                    strIsolation = "READ UNCOMMITTED";
                    break;
                case 4096:
                    strIsolation = "READ COMMITTED";
                    break;
                case -1:
                case 65536:
                    strIsolation = "REPEATABLE READ";
                    break;
                case 1048576:
                    strIsolation = "SERIALIZABLE";
                    break;
                default:
                    throw new YS("DataContext", String.Format("Feature is not supported.", nulLevel));
            }

            try
            {
                MariaDBStatement cmd = new MariaDBStatement("SET SESSION TRANSACTION ISOLATION LEVEL " + strIsolation, 1, this.connection);
                cmd.L();
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
        }

        /// <summary>
        /// Does nothing; the connection, session settings and batch state are left as they are.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Azure schemes without a token return an empty list when initiateoauth is OFF, and throw
        /// otherwise. When ClientPackets.u holds, databases are reported as schemas, so no catalogs are
        /// listed.
        /// </summary>
        public EvdeFen.Sql.CatalogInfo[] GetCatalogs()
        {
            if (this.connection == null)
            {
                string authScheme = this.dataConnection.GetConnectionProperty("authscheme");
                if (Wr.Ol(authScheme, "AzureAD") || Wr.Ol(authScheme, "AzurePassword") || Wr.Ol(authScheme, "AzureMSI"))
                {
                    string initiateOAuth = this.dataConnection.GetConnectionProperty("initiateoauth");
                    string accessToken = this.dataConnection.GetConnectionProperty("oauthaccesstoken");
                    if (Wr.ri(accessToken))
                    {
                        if (Wr.Ol(initiateOAuth, "OFF"))
                            return new CatalogInfo[0];
                        else
                            throw new YS("DataContext", "The token for Azure doesn't exists.");
                    }
                }
                // Reached for schemes other than the three Azure ones, and for an Azure scheme
                // whose access token is present while no connection is open.
                throw new YS("DataContext", "The connection is not open.");
            }

            checkConnection(connection);

            if (ClientPackets.u(this.dataConnection))
                return new CatalogInfo[0];

            // Without the switch, each database returned by SHOW DATABASES is reported as a
            // catalog.
            return getMySqlCatalogs();
        }


        /// <summary>
        /// Only when ClientPackets.u holds does this return anything: each database from SHOW DATABASES
        /// becomes a schema with no catalog.
        /// </summary>
        public EvdeFen.Sql.SchemaInfo[] GetSchemas(string strCatalog)
        {
            if (this.connection == null)
            {
                string authScheme = this.dataConnection.GetConnectionProperty("authscheme");
                if (Wr.Ol(authScheme, "AzureAD") || Wr.Ol(authScheme, "AzurePassword") || Wr.Ol(authScheme, "AzureMSI"))
                {
                    string initiateOAuth = this.dataConnection.GetConnectionProperty("initiateoauth");
                    string accessToken = this.dataConnection.GetConnectionProperty("oauthaccesstoken");
                    if (Wr.ri(accessToken))
                    {
                        if (Wr.Ol(initiateOAuth, "OFF"))
                            return new SchemaInfo[0];
                        else
                            throw new YS("DataContext", "The token for Azure doesn't exists.");
                    }
                }
                throw new YS("DataContext", "The connection is not open.");
            }

            checkConnection(connection);

            OtW<SchemaInfo> schemas = new OtW<SchemaInfo>();

            if (ClientPackets.u(this.dataConnection))
            {
                // Reuses the SHOW DATABASES list. Each catalog name becomes a schema name with a
                // null catalog, and server order is kept.
                CatalogInfo[] catalogs = getMySqlCatalogs();
                foreach (CatalogInfo catalog in catalogs)
                    schemas.Add(new SchemaInfo(null, catalog.GetCatalogName(), null));

                return schemas.O(typeof(SchemaInfo));
            }

            // Without the switch, databases are catalogs, so there are no schemas to report.
            // strCatalog does not affect the result.
            return new SchemaInfo[0];
        }

        /// <summary>
        /// Null or empty types default to TABLE and VIEW. Each entry matched by Wr.Ol against
        /// "TABLE", "VIEW" or "SYSTEM VIEW" runs its own query, and the results are appended in the
        /// order of the types array. Entries matching none of these add nothing, and a type listed
        /// twice is queried twice.
        /// </summary>
        public EvdeFen.Sql.TableInfo[] GetTables(string strCatalog, string strSchema, string strTableNamePattern, string[] types)
        {
            if (types == null || types.Length == 0)
                types = new string[] { "TABLE", "VIEW" };

            OtK lstTables = new OtK();
            foreach (string type in types)
            {
                if (Wr.Ol("TABLE", type))
                    lstTables.R(this.getMySqlBaseTables(strCatalog, strSchema, strTableNamePattern, "TABLE"));
                else if (Wr.Ol("VIEW", type))
                    lstTables.R(this.getMySqlViews(strCatalog, strSchema, strTableNamePattern));
                else if (Wr.Ol("SYSTEM VIEW", type))
                    lstTables.R(this.getMySqlBaseTables(strCatalog, strSchema, strTableNamePattern, "SYSTEM VIEW"));
            }

            return (lstTables.t());
        }

        /// <summary>
        /// Lists rows from INFORMATION_SCHEMA.TABLES. The tableType argument picks the TABLE_TYPE
        /// filter: "TABLE" accepts both base and system-versioned tables, and "SYSTEM VIEW" accepts
        /// system views. Every row is built with the type string "TABLE" whichever filter was used.
        /// </summary>
        public TableInfo[] getMySqlBaseTables(string strCatalog, string strSchema, string strTableNamePattern, string tableType)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            // The name filter uses the schema argument when ClientPackets.u holds and the catalog argument
            // otherwise. It falls back to the connection's current database.
            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            // A null argument falls back to connection.M(). When Wr.ri(database) holds, no schema
            // predicate is added and the filter covers every database on the server.
            if (database == null)
                database = this.connection.M();

            string sqlFilter = null;
            if (Wr.Ol("TABLE", tableType))
                sqlFilter = "(TABLE_TYPE='BASE TABLE' OR TABLE_TYPE='SYSTEM VERSIONED')";
            else if (Wr.Ol("SYSTEM VIEW", tableType))
                sqlFilter = "TABLE_TYPE='SYSTEM VIEW'";

            SqlTextBuilder query = new SqlTextBuilder();
            query.Xc("SELECT TABLE_CATALOG AS `catalog`, TABLE_SCHEMA AS `schema`, TABLE_NAME AS `name`, TABLE_COMMENT AS `remarks` FROM INFORMATION_SCHEMA.TABLES");
            if (!Wr.ri(sqlFilter))
                query.Xc(" WHERE ").Xc(sqlFilter);
            // The AND relies on the WHERE added just above. GetTables calls this only with "TABLE"
            // or "SYSTEM VIEW", and both of them set sqlFilter.
            if (!Wr.ri(database))
                query.Xc(" AND TABLE_SCHEMA = ").Xc(SqlQuote(database, "'") + " ");
            MariaDBResultSet dataReader = null;

            string catalog;
            string schema;
            string name;
            string remarks;
            // Index 1 points at TABLE_SCHEMA, 2 at TABLE_NAME and 3 at TABLE_COMMENT in the select
            // list; TABLE_CATALOG at index 0 is not read.
            int nCatalogIndex = 1, nSchemaIndex = 2, nIndex3 = 3;

            EvdeFen.Sql.TableInfo[] result;

            MariaDBStatement stmt = new MariaDBStatement(query.ToString(), 1, this.connection);
            try
            {
                dataReader = stmt.R();
                OtW<EvdeFen.Sql.TableInfo> lstTables = new OtW<EvdeFen.Sql.TableInfo>();
                while (dataReader.Next())
                {
                    // The TABLE_SCHEMA value goes into catalog or schema according to
                    // ClientPackets.u, the same split the other metadata methods apply to their
                    // rows.
                    string tempCatalog = (string)dataReader.GetValue(nCatalogIndex, 16);
                    if (ClientPackets.u(this.dataConnection))
                    {
                        catalog = null;
                        schema = tempCatalog;
                    }
                    else
                    {
                        catalog = tempCatalog;
                        schema = null;
                    }
                    name = (string)dataReader.GetValue(nSchemaIndex, 16);
                    remarks = (string)dataReader.GetValue(nIndex3, 16);

                    EvdeFen.Sql.TableInfo tbl = new EvdeFen.Sql.TableInfo(catalog, schema, name, "TABLE", null, remarks, false, null);
                    lstTables.Add(tbl);
                }

                result = lstTables.O(typeof(EvdeFen.Sql.TableInfo));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }

            return result;
        }

        /// <summary>
        /// Lists INFORMATION_SCHEMA.VIEWS with the same database fallback as the base-table query.
        /// Each row becomes a TableInfo of type "VIEW" with no remarks, built only from the schema
        /// and name columns.
        /// </summary>
        public TableInfo[] getMySqlViews(string strCatalog, string strSchema, string strTableNamePattern)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            if (database == null)
                database = this.connection.M();

            SqlTextBuilder query = new SqlTextBuilder();
            query.Xc("select TABLE_CATALOG AS `catalog`, TABLE_SCHEMA AS `schema`, TABLE_NAME AS `name`, IS_UPDATABLE, VIEW_DEFINITION AS definition" +
                    " FROM INFORMATION_SCHEMA.VIEWS");

            // There is no type filter for views, so the schema predicate opens the WHERE clause
            // itself. When Wr.ri(database) holds, views from all databases are returned.
            if (!Wr.ri(database))
                query.Xc(" WHERE TABLE_SCHEMA = ").Xc(SqlQuote(database, "'") + " ");

            MariaDBResultSet dbmetaSet1 = null;

            string catalog;
            string schema;
            string name;
            int nCatalogIndex = 1, nSchemaIndex = 2;

            TableInfo[] ret;

            MariaDBStatement stmt = new MariaDBStatement(query.ToString(), 1, this.connection);
            try
            {
                dbmetaSet1 = stmt.R();
                OtW<EvdeFen.Sql.TableInfo> lstTables = new OtW<EvdeFen.Sql.TableInfo>();
                while (dbmetaSet1.Next())
                {
                    string tempCatalog = (string)dbmetaSet1.GetValue(nCatalogIndex, 16);
                    if (ClientPackets.u(this.dataConnection))
                    {
                        catalog = null;
                        schema = tempCatalog;
                    }
                    else
                    {
                        catalog = tempCatalog;
                        schema = null;
                    }
                    name = (string)dbmetaSet1.GetValue(nSchemaIndex, 16);

                    EvdeFen.Sql.TableInfo tbl = new EvdeFen.Sql.TableInfo(catalog, schema, name, "VIEW", null, null, false, null);
                    lstTables.Add(tbl);
                }

                ret = lstTables.O(typeof(EvdeFen.Sql.TableInfo));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dbmetaSet1 != null)
                    dbmetaSet1.Close();
            }

            return ret;
        }

        /// <summary>
        /// Joins COLUMNS to the PRIMARY entries of STATISTICS, so a column row carries INDEX_NAME
        /// 'PRIMARY' only when it belongs to the primary key, while the LEFT JOIN keeps all other
        /// columns. strTable always goes into the predicate; a null table quotes to NULL, and
        /// TABLE_NAME = NULL matches no rows, so the result is empty.
        /// </summary>
        public EvdeFen.Sql.ColumnInfo[] GetColumns(string strCatalog, string strSchema, string strTable, string columnNamePattern)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            if (database == null)
                database = connection.M();

            SqlTextBuilder query = new SqlTextBuilder();
            query.Xc("SELECT c.TABLE_SCHEMA AS `catalogname`, c.TABLE_NAME AS `tablename`, c.COLUMN_NAME AS `columnname`, " +
                "c.DATA_TYPE AS `datatype`, c.COLUMN_TYPE AS `columntype`, c.IS_NULLABLE, c.COLUMN_KEY, c.CHARACTER_MAXIMUM_LENGTH as `columnsize`, " +
                "c.NUMERIC_PRECISION as `precision`, c.NUMERIC_SCALE as `scale`, c.EXTRA as `extra`, c.COLUMN_COMMENT as `description`, s.INDEX_NAME " +
                "FROM INFORMATION_SCHEMA.COLUMNS c LEFT JOIN INFORMATION_SCHEMA.STATISTICS s " +
                "ON s.TABLE_SCHEMA = c.TABLE_SCHEMA AND s.TABLE_NAME = c.TABLE_NAME  AND s.COLUMN_NAME = c.COLUMN_NAME AND s.INDEX_NAME = 'PRIMARY' " +
                "WHERE " +
                "c.TABLE_NAME = " + SqlQuote(strTable, "'") + " ");
            if (!Wr.ri(database))
                query.Xc("AND c.TABLE_SCHEMA = " + SqlQuote(database, "'") + " ");
            // Sorting by ordinal position makes nPosition, counted from 0 below, follow the
            // table's declared column order.
            query.Xc(" ORDER BY c.ORDINAL_POSITION");

            MariaDBResultSet dataReader = null;

            int nTableCat = 0, nTableName = 1, nCoulumnName = 2, nTypeName = 3, nColumnType = 4,
                nNull = 5, nKey = 6, nColumnSize = 7, nPrecision = 8, nScale = 9, nExtra = 10, nDescription = 11, nIndexName = 12;

            string strCatalogName;
            string strTableName;
            string strColumnName;
            string strType;
            string strExtra;
            string strDescription;

            EvdeFen.Sql.ColumnInfo[] result;
            INumericTypeSizes typeMap = null;

            // Column sizes for the numeric types come from the connection's type map when it is an
            // rr, and from a default NumericTypeSizes otherwise.
            if (this.dataConnection is rr)
            {
                typeMap = ((rr)this.dataConnection).OE();
            }
            else
            {
                typeMap = new NumericTypeSizes(null);
            }

            MariaDBStatement stmt = new MariaDBStatement(query.ToString(), 1, this.connection);
            try
            {
                dataReader = stmt.R();
                OtW<EvdeFen.Sql.ColumnInfo> lstColumns = new OtW<EvdeFen.Sql.ColumnInfo>();

                int nPosition = 0;

                // A one-element array handed to ServerPackets.w on every row. The text-like cases
                // further down read its first element after that call.
                bool[] bUnsigned = new bool[1];
                while (dataReader.Next())
                {
                    // DATA_TYPE is upper-cased before ServerPackets.w maps it. The lower-cased
                    // copy is kept as the SystemDataType extension value, so both casings come
                    // from the same server string.
                    strType = ((string)dataReader.GetValue(nTypeName, 16)).ToUpper();

                    int type = ServerPackets.w(strType, bUnsigned);

                    string strDataType = strType;
                    strDataType = strDataType.ToLower();

                    strColumnName = (string)dataReader.GetValue(nCoulumnName, 16);
                    bool bNullable = Wr.Ol("YES", (string)dataReader.GetValue(nNull, 16));
                    // A column counts as primary only when COLUMN_KEY is PRI and the joined index
                    // row is named PRIMARY. When nDbmsVersion is 1, a UNI key also sets the flag.
                    bool bPrimaryKey = Wr.Ol("PRI", (string)dataReader.GetValue(nKey, 16))
                        && Wr.Ol("PRIMARY", (string)dataReader.GetValue(nIndexName, 16));
                    if (this.nDbmsVersion == 1)
                        bPrimaryKey |= Wr.Ol("UNI", (string)dataReader.GetValue(nKey, 16));

                    strTableName = (string)dataReader.GetValue(nTableName, 16);
                    strCatalogName = (string)dataReader.GetValue(nTableCat, 16);

                    string cat;
                    string schem;

                    if (ClientPackets.u(this.dataConnection))
                    {
                        cat = null;
                        schem = strCatalogName;
                    }
                    else
                    {
                        cat = strCatalogName;
                        schem = null;
                    }

                    int tyInt;
                    int colSize;
                    int precision;
                    int decimalDigits;

                    // Each case sets four values: the reported type code tyInt, the column size,
                    // the precision and the decimal digits. Some cases use fixed constants, others
                    // read NUMERIC_PRECISION, NUMERIC_SCALE or CHARACTER_MAXIMUM_LENGTH from the
                    // row, with -1 passed to Wr.OP as its second argument.
                    switch (type)
                    {
                        case 0:
                        case 246:
                            tyInt = 7;
                            // For the numeric cases the size comes from typeMap keyed by tyInt,
                            // while precision and scale still come from the row, so the two can
                            // differ.
                            colSize = typeMap.O(tyInt);
                            precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            decimalDigits = Wr.OP((string)dataReader.GetValue(nScale, 16), -1);
                            break;
                        case 1:
                            tyInt = 2;
                            colSize = typeMap.O(tyInt);
                            precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            decimalDigits = 0;
                            break;
                        case 2:
                        case 13:
                            tyInt = 10;
                            colSize = typeMap.O(tyInt);
                            precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            decimalDigits = 0;
                            break;
                        case 3:
                        case 9:
                            tyInt = 11;
                            colSize = typeMap.O(tyInt);
                            precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            decimalDigits = 0;
                            break;
                        case 4:
                            tyInt = 15;
                            colSize = typeMap.O(tyInt);
                            precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            decimalDigits = Wr.OP((string)dataReader.GetValue(nScale, 16), -1);
                            break;
                        case 5:
                            tyInt = 8;
                            colSize = typeMap.O(tyInt);
                            precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            decimalDigits = Wr.OP((string)dataReader.GetValue(nScale, 16), -1);
                            break;
                        // These cases report a fixed size and precision of 19. The decimal digits
                        // come from the parenthesised part of COLUMN_TYPE through
                        // GetFractionalDigits, so a column type without parentheses reports 0.
                        case 7:
                        case 12:
                        case 17:
                        case 18:
                            tyInt = 6;
                            colSize = 19;
                            precision = 19;
                            decimalDigits = this.GetFractionalDigits(dataReader, nColumnType);
                            break;
                        case 8:
                            tyInt = 12;
                            colSize = typeMap.O(tyInt);
                            precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            decimalDigits = 0;
                            break;
                        case 10:
                        case 14:
                            tyInt = 5;
                            colSize = 10;
                            precision = 10;
                            decimalDigits = -1;
                            break;
                        case 11:
                        case 19:
                            tyInt = 17;
                            colSize = 8;
                            precision = 8;
                            decimalDigits = this.GetFractionalDigits(dataReader, nColumnType);
                            break;
                        // The reported length decides both size and type code. Example: precision
                        // "1" gives colSize 1 and tyInt 3, precision "8" gives tyInt 1, and any
                        // value for which Wr.OP returns -1 also meets precision <= 1 and gives
                        // tyInt 3.
                        case 16:
                            int len = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                            colSize = len;
                            precision = len;
                            if (precision <= 1)
                                tyInt = 3;
                            else
                                tyInt = 1;
                            decimalDigits = -1;
                            break;
                        // Case 245 reports a fixed 1024 * 1024 * 1024 = 1073741824 for both size
                        // and precision and ignores the length columns.
                        case 245:
                            tyInt = 16;
                            colSize = 1024 * 1024 * 1024;
                            precision = colSize;
                            decimalDigits = -1;
                            break;
                        case 247:
                        case 248:
                            tyInt = 16;
                            colSize = Wr.OP((string)dataReader.GetValue(nColumnSize, 16), -1);
                            precision = colSize;
                            decimalDigits = -1;
                            break;
                        case 249:
                        case 253:
                        case 254:
                            // The unsigned flag from ServerPackets.w switches text-like types from 16 to 1.
                            if (!bUnsigned[0])
                            {
                                tyInt = 16;
                            }
                            else
                            {
                                tyInt = 1;
                            }
                            colSize = Wr.OP((string)dataReader.GetValue(nColumnSize, 16), -1);
                            precision = colSize;
                            decimalDigits = -1;
                            break;
                        // Cases 250, 251 and 252 differ only in the fallback used when the length
                        // is negative or reading it throws: 0x00ffffff = 16777215 here,
                        // Int32.MaxValue = 2147483647 for 251, and UInt16.MaxValue = 65535 for
                        // 252.
                        case 250:
                            if (!bUnsigned[0])
                            {
                                tyInt = 16;
                            }
                            else
                            {
                                tyInt = 1;
                            }
                            try
                            {
                                colSize = Wr.OP((string)dataReader.GetValue(nColumnSize, 16), -1);
                            }
                            catch (Exception)
                            {
                                colSize = -1;
                            }
                            if (colSize < 0)
                                colSize = 0x00ffffff;
                            precision = colSize;
                            decimalDigits = -1;
                            break;
                        case 251:
                            if (!bUnsigned[0])
                            {
                                tyInt = 16;
                            }
                            else
                            {
                                tyInt = 1;
                            }
                            try
                            {
                                colSize = Wr.OP((string)dataReader.GetValue(nColumnSize, 16), -1);
                            }
                            catch (Exception)
                            {
                                colSize = -1;
                            }
                            if (colSize < 0)
                                colSize = Int32.MaxValue;
                            precision = colSize;
                            decimalDigits = -1;
                            break;
                        case 252:
                            if (!bUnsigned[0])
                            {
                                tyInt = 16;
                            }
                            else
                            {
                                tyInt = 1;
                            }
                            try
                            {
                                colSize = Wr.OP((string)dataReader.GetValue(nColumnSize, 16), -1);
                            }
                            catch (Exception)
                            {
                                colSize = -1;
                            }
                            if (colSize < 0)
                                colSize = UInt16.MaxValue;
                            precision = colSize;
                            decimalDigits = -1;
                            break;
                        case 255:
                            tyInt = 1;
                            colSize = 25;
                            precision = 25;
                            decimalDigits = -1;
                            break;
                        // Type codes with no case of their own report tyInt 13 with size and
                        // precision 0.
                        default:
                            tyInt = 13;
                            colSize = 0;
                            precision = 0;
                            decimalDigits = -1;
                            break;
                    }

                    // EXTRA is split with Wr.Kg on commas, and any piece matching AUTO_INCREMENT
                    // under Wr.Ol marks the column auto-increment. A null split result leaves the
                    // flag false.
                    strExtra = (string)dataReader.GetValue(nExtra, 16);
                    bool bAutoUInc = false;
                    string[] autoUInc = Wr.Kg(strExtra, ",");
                    if (autoUInc != null)
                    {
                        foreach (string val in autoUInc)
                        {
                            if (Wr.Ol("AUTO_INCREMENT", val))
                            {
                                bAutoUInc = true;
                                break;
                            }
                        }
                    }
                    strDescription = (string)dataReader.GetValue(nDescription, 16);

                    // The extension list is flat, with a name followed by its value:
                    // "SystemDataType", then the lower-case data type name.
                    OtW<string> lstExtented = new OtW<string>();
                    lstExtented.Add("SystemDataType");
                    lstExtented.Add(strDataType);
                    // The post-increment hands out positions 0, 1, 2 and so on, in the ORDER BY
                    // ordinal order of the query.
                    EvdeFen.Sql.ColumnInfo col = new EvdeFen.Sql.ColumnInfo(nPosition++, cat, schem,
                        strTableName, strColumnName, tyInt, 0, colSize, precision, decimalDigits, false, false, false,
                        bNullable, false, bPrimaryKey, bAutoUInc, strDescription, null, lstExtented);

                    lstColumns.Add(col);
                }

                result = lstColumns.O(typeof(EvdeFen.Sql.ColumnInfo));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }

            return result;
        }

        /// <summary>
        /// Reads STATISTICS for one table, one row per column of each index. The sort puts unique
        /// indexes first (NON_UNIQUE 0), then orders by index name and position inside the index.
        /// The database argument follows the same ClientPackets.u choice and connection.M()
        /// fallback as the other metadata queries.
        /// </summary>
        public EvdeFen.Sql.IndexInfo[] GetIndexes(string strCatalog, string strSchema, string strTable)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            if (database == null)
                database = this.connection.M();

            SqlTextBuilder query = new SqlTextBuilder();
            // The TYPE column is the constant 3, and PAGES and FILTER_CONDITION are constants too,
            // so those fields carry the same value for every row.
            query.Xc("SELECT `TABLE_SCHEMA` AS `TABLE_CAT`, NULL AS `TABLE_SCHEM`, `TABLE_NAME`, `NON_UNIQUE`, NULL AS `INDEX_QUALIFIER`, `INDEX_NAME`, 3 AS `TYPE`, `SEQ_IN_INDEX` AS `ORDINAL_POSITION`, `COLUMN_NAME`, `COLLATION` AS `ASC_OR_DESC`, `CARDINALITY`, 0 AS `PAGES`, NULL AS `FILTER_CONDITION` FROM `INFORMATION_SCHEMA`.`STATISTICS` ");
            query.Xc("WHERE " + "`TABLE_NAME` = " + SqlQuote(strTable, "'") + " ");
            if (!Wr.ri(database))
                query.Xc("AND `TABLE_SCHEMA` = " + SqlQuote(database, "'") + " ");
            query.Xc("ORDER BY `NON_UNIQUE`, `INDEX_NAME`, `SEQ_IN_INDEX`");

            MariaDBResultSet dataReader = null;

            int nCatalog = 0, nSchema = 1, nTable = 2, nNonUnique = 3, nIndexQualifier = 4, nIndexName = 5,
                nIndexType = 6, nOrdinalPos = 7, nColumnName = 8, nAscDesc = 9, nCardinality = 10, nPages = 11, nFilter = 12;

            string strCatalogName;
            string strSchemaName;
            string strTableName;

            OtW<EvdeFen.Sql.IndexInfo> backingArray = new OtW<EvdeFen.Sql.IndexInfo>();

            MariaDBStatement stmt = new MariaDBStatement(query.ToString(), 1, this.connection);
            try
            {
                dataReader = stmt.R();
                while (dataReader.Next())
                {
                    string tempCat = (string)dataReader.GetValue(nCatalog, 16);
                    if (ClientPackets.u(this.dataConnection))
                    {
                        strCatalogName = null;
                        strSchemaName = tempCat;
                    }
                    else
                    {
                        strCatalogName = tempCat;
                        strSchemaName = null;
                    }
                    strTableName = (string)dataReader.GetValue(nTable, 16);

                    bool bNonUnique = true;
                    // bNonUnique stays true unless Wr.OP on the NON_UNIQUE text, with fallback
                    // argument 0, returns 0.
                    if (Wr.OP((string)dataReader.GetValue(nNonUnique, 16), 0) == 0)
                        bNonUnique = false;
                    string strIndexName = (string)dataReader.GetValue(nIndexName, 16);
                    bool bClustered = false;
                    // Only the index named PRIMARY is flagged as clustered.
                    if (Wr.Ol(strIndexName, "PRIMARY"))
                        bClustered = true;
                    int type = Wr.OP((string)dataReader.GetValue(nIndexType, 16), 3);
                    int nSeqInIndex = Wr.OP((string)dataReader.GetValue(nOrdinalPos, 16), 0);
                    string strColumnName = (string)dataReader.GetValue(nColumnName, 16);
                    string ascOrDesc = (string)dataReader.GetValue(nAscDesc, 16);
                    int card = Wr.OP((string)dataReader.GetValue(nCardinality, 16), 0);
                    int nPag = Wr.OP((string)dataReader.GetValue(nPages, 16), 0);
                    string filter = (string)dataReader.GetValue(nFilter, 16);

                    // SEQ_IN_INDEX is 1-based on the server, so nSeqInIndex - 1 stores a 0-based
                    // position: the first key column of an index becomes 0, the second 1.
                    EvdeFen.Sql.IndexInfo index = new EvdeFen.Sql.IndexInfo(strCatalogName, strSchemaName, strTableName,
                        strIndexName, strColumnName, !bNonUnique, bClustered, type, ascOrDesc, nSeqInIndex - 1, null);

                    backingArray.Add(index);
                }
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }

            return backingArray.b();
        }

        /// <summary>
        /// GetProcedures and GetFunctions differ only in the flag passed down, which picks the
        /// ROUTINE_TYPE literal in the shared query.
        /// </summary>
        public EvdeFen.Sql.SpInfo[] GetProcedures(string strCatalog, string strSchema, string strProcedureNamePattern)
        {
            EvdeFen.Sql.SpInfo[] result = getProceduresFunctions(strCatalog, strSchema, strProcedureNamePattern, false);

            return result;
        }

        public EvdeFen.Sql.SpInfo[] GetFunctions(string strCatalog, string strSchema, string strFunctionNamePattern)
        {
            EvdeFen.Sql.SpInfo[] result = getProceduresFunctions(strCatalog, strSchema, strFunctionNamePattern, true);

            return result;
        }

        /// <summary>
        /// Lists routines from INFORMATION_SCHEMA.Routines of one type. The database predicate
        /// follows the ClientPackets.u choice and the connection.M() fallback. Rows come back in
        /// server order, because the query has no ORDER BY.
        /// </summary>
        private EvdeFen.Sql.SpInfo[] getProceduresFunctions(string strCatalog, string strSchema, string strNamePattern, bool bFunction)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            if (database == null)
                database = this.connection.M();

            SqlTextBuilder query = new SqlTextBuilder();
            query.Xc("SELECT routine_name as name, routine_schema as `schema`, routine_type as type, routine_catalog as catalog FROM INFORMATION_SCHEMA.Routines WHERE ROUTINE_TYPE=");
            if (bFunction)
                query.Xc("'FUNCTION'");
            else
                query.Xc("'PROCEDURE'");

            if (!Wr.ri(database))
                query.Xc(" AND routine_schema = " + SqlQuote(database, "'") + " ");

            MariaDBResultSet dataReader = null;

            int nProcedureName = 0, nProcedureSchem = 1, nProcedureType = 2;

            string strCatalogName;
            string strSchemaName;
            string strName;
            string strType;

            EvdeFen.Sql.SpInfo[] result;

            MariaDBStatement stmt = new MariaDBStatement(query.ToString(), 1, this.connection);
            try
            {
                dataReader = stmt.R();
                OtW<EvdeFen.Sql.SpInfo> lstSpInfo = new OtW<EvdeFen.Sql.SpInfo>();

                while (dataReader.Next())
                {
                    // routine_schema, at index 1, fills the catalog or schema slot; routine_name
                    // at 0 and routine_type at 2 are copied as the server returns them.
                    string tempName = (string)dataReader.GetValue(nProcedureSchem, 16);
                    if (ClientPackets.u(this.dataConnection))
                    {
                        strCatalogName = null;
                        strSchemaName = tempName;
                    }
                    else
                    {
                        strCatalogName = tempName;
                        strSchemaName = null;
                    }
                    strName = (string)dataReader.GetValue(nProcedureName, 16);
                    strType = (string)dataReader.GetValue(nProcedureType, 16);

                    EvdeFen.Sql.SpInfo si = new EvdeFen.Sql.SpInfo(strCatalogName, strSchemaName, strName, strType, null, null);

                    lstSpInfo.Add(si);
                }

                result = lstSpInfo.O(typeof(EvdeFen.Sql.SpInfo));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }

            return result;
        }

        /// <summary>
        /// GetProcedureParameters and GetFunctionParameters pass the flag down to
        /// getProceduresFunctionParameters, which numbers procedure parameters from 1 and function
        /// parameters from 0.
        /// </summary>
        public EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string strCatalog, string strSchema, string strProcedureName)
        {
            EvdeFen.Sql.SpParameterInfo[] result = getProceduresFunctionParameters(strCatalog, strSchema, strProcedureName, false);

            return result;
        }

        public EvdeFen.Sql.SpParameterInfo[] GetFunctionParameters(string strCatalog, string strSchema, string strFunctionName)
        {
            EvdeFen.Sql.SpParameterInfo[] result = getProceduresFunctionParameters(strCatalog, strSchema, strFunctionName, true);

            return result;
        }

        /// <summary>
        /// Chooses the connection a new statement will run on. When connection.FK() holds, or the
        /// query has command type 4 and its original text contains SYS_COM_BINLOG_DUMP, a new
        /// connection comes from GetConnection(..., true) and Y() is called on it. Otherwise the
        /// shared connection is used. ExecuteQuery later uses stmt.n() as the connection to check
        /// and run on.
        /// </summary>
        public EvdeFen.Sql.IDataStatement CreateStatement(EvdeFen.Sql.SQLQuery query)
        {
            if (this.connection == null)
            {
                string authScheme = this.dataConnection.GetConnectionProperty("authscheme");
                if (Wr.Ol(authScheme, "AzureAD") || Wr.Ol(authScheme, "AzurePassword") || Wr.Ol(authScheme, "AzureMSI"))
                {
                    string initiateOAuth = this.dataConnection.GetConnectionProperty("initiateoauth");
                    string accessToken = this.dataConnection.GetConnectionProperty("oauthaccesstoken");
                    if (Wr.ri(accessToken))
                    {
                        // With an Azure scheme, no token and initiateoauth OFF, this returns null
                        // instead of a statement, so callers have to expect a null result.
                        if (Wr.Ol(initiateOAuth, "OFF"))
                            return null;
                        else
                            throw new YS("DataContext", "The token for Azure doesn't exists.");
                    }
                }
                throw new YS("DataContext", "The connection is not open.");
            }

            MariaDBProtocolConnection conn = null;

            if (this.connection.FK())
            {
                conn = GetConnection(this.dataConnection, true);
                conn.Y();
            }
            else if (query.GetCommandType() == 4 && query.GetQuery().GetOriginal().Contains("SYS_COM_BINLOG_DUMP"))
            {
                conn = GetConnection(this.dataConnection, true);
                conn.Y();
            }
            else
            {
                conn = this.connection;
            }

            checkConnection(conn);

            IDataStatement stmt = new MariaDBStatement(conn, query);

            return stmt;
        }

        /// <summary>
        /// Casts the statement to MariaDBStatement, so a statement not created by CreateStatement
        /// fails with InvalidCastException. It then resets the statement text to the original query
        /// with mode 1 and returns what S() produces. A YS failure is rethrown under "DataContext".
        /// </summary>
        public EvdeFen.Sql.PreparedResult PrepareQuery(EvdeFen.Sql.IDataStatement stmt)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            EvdeFen.Sql.SQLQuery query = stmt.GetQuery();
            EvdeFen.Sql.StatementType statementType = query.GetQuery().GetStatementType();

            EvdeFen.Sql.PreparedResult result;

            try
            {
                MariaDBStatement cmd = (MariaDBStatement)stmt;
                cmd.O(query.GetQuery().GetOriginal(), 1);
                result = cmd.S();
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }

            return result;
        }

        /// <summary>
        /// Throws WO with "[RETRY]" as its first argument when the connection is null or ss() is
        /// false. Bm acts only on WO whose w() matches "[RETRY]", so this is the failure that leads
        /// to an automatic reconnect.
        /// </summary>
        private void checkConnection(VUc conn)
        {
            if (conn == null || !conn.ss())
                throw new WO("[RETRY]", "The connection is not open.");
        }

        /// <summary>
        /// Reports SELECT when the statement has a w() result and the parse holds a select.
        /// Otherwise stored procedures report UNPARSED and every other statement keeps its parsed
        /// type. QueryTimeout passes the result on to the timeout watcher.
        /// </summary>
        private StatementType getStatementType(MariaDBStatement stmt)
        {
            SQLQuery query = stmt.GetQuery();
            ServerPreparedStatement resultMeta = (ServerPreparedStatement)stmt.w();

            EvdeFen.Sql.StatementType result;

            if (resultMeta != null && query.GetQuery().GetSelect() != null)
                result = EvdeFen.Sql.StatementType.SELECT;
            else
                result = query.GetQuery().IsStoredProcedure() ? EvdeFen.Sql.StatementType.UNPARSED : query.GetQuery().GetStatementType();

            return result;
        }

        /// <summary>
        /// Does nothing for a timeout of 0 or less. Otherwise a one-shot Timer calls thrKill.J()
        /// after the timeout; for example, a timeout of 30 gives a due time of 30000 ms, and
        /// Timeout.Infinite as the period keeps it from repeating.
        /// </summary>
        private void QueryTimeout(MariaDBStatement stmt, MariaDBProtocolConnection conn)
        {
            int nTimeout = stmt.GetTimeout();
            if (nTimeout <= 0)
                return;

            EvdeFen.Sql.StatementType statementType = this.getStatementType(stmt);

            QueryTimeoutKiller thrKill = new QueryTimeoutKiller(dataConnection, conn.hQ());

            Timer t = new Timer(new TimerCallback(TimerProc), null, 1000 * nTimeout, Timeout.Infinite);

            void TimerProc(object state)
            {
                thrKill.J();
            }

            // The watcher receives the killer and the statement type, and the killer receives the
            // watcher back, so each holds the other. The watcher is then set as listener on the
            // connection's transport chain.
            StatementTimeoutWatcher killStmt =
                new StatementTimeoutWatcher();
            killStmt.M(thrKill);
            killStmt.R(statementType);
            thrKill.x(killStmt);
            conn.i().J().w().SetListener(killStmt);
        }

        /// <summary>
        /// Runs a statement made by CreateStatement. checkEvalSelect may first swap a NativeQuery
        /// select for its inner SQL. The statement's own connection, which need not be the shared
        /// one, is checked, and QueryTimeout arms the watcher before anything is sent.
        /// </summary>
        public EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement pStmt, EvdeFen.Sql.QueryParameterCollection parameters, int pOptions)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            EvdeFen.Sql.SQLQuery query = pStmt.GetQuery();

            checkEvalSelect(query);

            MariaDBStatement stmt = (MariaDBStatement)pStmt;
            MariaDBProtocolConnection conn = stmt.n();

            checkConnection(conn);

            this.QueryTimeout(stmt, conn);

            // A non-null w() result sends the statement down the prepared path, which passes
            // rsmd.n() as the statement id and skips all the text handling below.
            ServerPreparedStatement rsmd = (ServerPreparedStatement)stmt.w();

            if (rsmd != null)
            {
                bool bSelectStatement = query.GetQuery().GetSelect() != null;
                bool bInsertnStatement = query.GetQuery().GetInsert() != null;

                EvdeFen.Sql.ColumnInfo[] columns = rsmd.GetColumns();

                EvdeFen.Sql.IResultSet result = null;

                if (bSelectStatement)
                {
                    // A select gets a streaming result set. Any other statement goes through
                    // ExecuteDML, which decodes the OK or error packet.
                    result = this.GetSelectResult(conn, rsmd.n(), parameters, columns);
                }
                else
                {
                    MariaDBMessageResultSet res = (MariaDBMessageResultSet)ExecuteDML(conn, rsmd.n(), parameters, bInsertnStatement ? query.GetQuery().GetInsert().GetTable() : null, columns);

                    // For inserts the target table's columns are fetched so that
                    // HandleBatchedIdentity can find the key column; it receives the affected row
                    // count and the raw identity value.
                    if (bInsertnStatement && res != null)
                    {
                        EvdeFen.Sql.SqlTable insertTable = query.GetQuery().GetInsert().GetTable();
                        EvdeFen.Sql.ColumnInfo[] identityInfo = this.dataConnection.GetColumns(insertTable.GetCatalog(), insertTable.GetSchema(), insertTable.GetName());
                        HandleBatchedIdentity(query.GetQuery(), res.GetRowsAffected(), res.GetRawValue(), identityInfo);
                    }

                    result = res;
                }

                return result;
            }
            else
            {
                // Text path. It starts from the original SQL and rebuilds it only when a parsed
                // statement exists.
                string sRebuildStr = query.GetQuery().GetOriginal();
                if (query.GetQuery().GetStatement() != null)
                {
                    // pOptions 2 rebuilds the statement in the MySQL dialect with a limit of 0,
                    // and pOptions 8 with a limit of 1. Any other option rebuilds in the
                    // connection's dialect unless QueryPassthrough is on, in which case the
                    // original text is kept.
                    if (pOptions == 2)
                    {
                        SqlBuilder builder = SqlBuilder.CreateBuilder("MySQL");
                        builder.SetStatement(query.GetQuery().GetStatement());
                        builder.SetLimitOrTop(new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, "0"), null);
                        sRebuildStr = builder.Build();
                    }
                    else if (pOptions == 8)
                    {
                        SqlBuilder builder = SqlBuilder.CreateBuilder("MySQL");
                        builder.SetStatement(query.GetQuery().GetStatement());
                        builder.SetLimitOrTop(new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, "1"), null);
                        sRebuildStr = builder.Build();
                    }
                    else if (!Wr.Og(this.dataConnection.GetConnectionProperty("QueryPassthrough"), false))
                    {
                        SqlBuilder builder = null;
                        // The dialect option may hold a Dialect object or a dialect name. Any
                        // other object fails at the string cast.
                        object o = pStmt.GetConnection().GetDbOption(DbOptions.Dialect);
                        if (o is Dialect)
                        {
                            builder = SqlBuilder.CreateBuilder((Dialect)o);
                        }
                        else
                        {
                            builder = SqlBuilder.CreateBuilder((string)o);
                        }
                        builder.SetStatement(query.GetQuery().GetStatement());
                        sRebuildStr = builder.Build();
                    }
                    else
                    {
                        sRebuildStr = query.GetQuery().GetOriginal();
                    }
                }

                try
                {
                    MariaDBStatement cmd = stmt;

                    // Stored procedure calls skip the rebuilt text and take the parameter-matching
                    // branch further down.
                    if (!query.GetQuery().IsStoredProcedure())
                    {
                        cmd.O(sRebuildStr, 1);

                        // Parameters are bound after O has set the text, in collection order. The
                        // type codes are chosen in the two-argument SetParameters.
                        this.SetParameters(cmd, parameters);

                        EvdeFen.Sql.StatementType commandType = query.GetQuery().GetStatementType();

                        // For an INSERT, the reader gives the affected row count and, when f() is
                        // non-null, its string as the identity. Table columns are fetched only
                        // when an identity exists and the parse has an INSERT, so the key columns
                        // and identityInfo stay null otherwise.
                        if (commandType == EvdeFen.Sql.StatementType.INSERT)
                        {
                            MariaDBResultSet dataReader = cmd.R();
                            try
                            {
                                int rowsAffected = dataReader.GetRowsAffected();

                                string identity = null;
                                if (dataReader.f() != null)
                                {
                                    identity = dataReader.f().ToString();
                                }

                                TableColumns keyEnum = null;
                                EvdeFen.Sql.ColumnInfo[] identityInfo = null;

                                if (identity != null && query.GetQuery().GetInsert() != null)
                                {
                                    EvdeFen.Sql.SqlTable insertTable = query.GetQuery().GetInsert().GetTable();
                                    identityInfo = this.dataConnection.GetColumns(insertTable.GetCatalog(), insertTable.GetSchema(), insertTable.GetName());
                                    keyEnum = new TableColumns(identityInfo);
                                }

                                HandleBatchedIdentity(query.GetQuery(), rowsAffected, identity, identityInfo);
                                EvdeFen.Sql.IResultSet result = new MariaDBMessageResultSet(rowsAffected, keyEnum, identity);

                                return result;
                            }
                            finally
                            {
                                // The reader is closed before the method returns, because the
                                // returned MariaDBMessageResultSet holds only the count, the key
                                // columns and the identity.
                                dataReader.Close();
                            }
                        }
                        else if (commandType == EvdeFen.Sql.StatementType.UPDATE || commandType == EvdeFen.Sql.StatementType.DELETE)
                        {
                            // UPDATE and DELETE return only the count that L() returns.
                            int a = cmd.L();
                            EvdeFen.Sql.IResultSet result = new MariaDBMessageResultSet(a);
                            return result;
                        }
                        else
                        {
                            // Every other statement type passes its type to R(commandType), then
                            // hands back the reader from R() without closing it; the caller owns
                            // that reader.
                            cmd.R(commandType);

                            EvdeFen.Sql.IResultSet result = cmd.R();
                            return result;
                        }
                    }
                    else
                    {
                        // The target procedure comes from the parsed statement or, with no parse,
                        // from ExtractTable on the text. Its declared parameters are fetched so
                        // the supplied values can be matched against them.
                        EvdeFen.Sql.SqlStatement statement = query.GetQuery().GetStatement();
                        EvdeFen.Sql.SqlTable table = (statement == null ? this.ExtractTable(sRebuildStr) : statement.GetTable());

                        EvdeFen.Sql.QueryParameterCollection parameters2 = new EvdeFen.Sql.QueryParameterCollection();

                        EvdeFen.Sql.SpParameterInfo[] spParameterInfoArray = this.GetProcedureParameters(table.GetCatalog(), table.GetSchema(), table.GetName());
                        // Without a parse, values are taken in the caller's order and their count
                        // must equal the declared count. For example, 3 declared parameters with 2
                        // supplied values throws before anything is sent.
                        if (statement == null)
                        {
                            if (spParameterInfoArray.Length != parameters.Size())
                            {
                                throw new YS("DataContext", "The number of parameter " +
                               "names and values do not match.");
                            }
                            parameters2.AddAll(parameters);
                        }
                        else if (statement is EvdeFen.Sql.SqlCallSPStatement)
                        {
                            EvalCallStoredProcGeneralCol(parameters2, (EvdeFen.Sql.SqlCallSPStatement)statement, spParameterInfoArray, parameters);
                        }
                        else
                        {
                            EvalExecStoredProcGeneralCol(parameters2, (EvdeFen.Sql.SqlExecStatement)statement, spParameterInfoArray, parameters);
                        }

                        // The binlog pseudo-procedure first sets both binlog checksum variables to
                        // 'NONE' on the statement's connection and then runs with mode 18. Every
                        // other procedure runs under its backtick-quoted full name with mode 4.
                        if (table.GetName().Equals("SYS_COM_BINLOG_DUMP"))
                        {
                            MariaDBStatement cs = new MariaDBStatement("SET @master_binlog_checksum = 'NONE', @source_binlog_checksum = 'NONE'", 1, cmd.n());
                            cs.L();

                            cmd.O("SYS_COM_BINLOG_DUMP", 18);
                        }
                        else
                        {
                            cmd.O(table.GetFullName('`'), 4);
                        }

                        // Binding follows the declared parameter list rather than the supplied
                        // one; see the three-argument SetParameters.
                        SetParameters(cmd, spParameterInfoArray, parameters2);
                        MariaDBResultSet resultset = cmd.R();
                        // When the result is a MariaDBProcedureResultSet, it is given the caller's parameter collection.
                        if (resultset is MariaDBProcedureResultSet)
                        {
                            MariaDBProcedureResultSet mysqlset = (MariaDBProcedureResultSet)resultset;
                            mysqlset.SetParameters(parameters);
                        }

                        return resultset;
                    }
                }
                catch (YS e)
                {
                    throw new YS("DataContext", qnL.O(e));
                }
            }
        }

        /// <summary>
        /// Applies only when QueryPassthrough is off and the select reads from a table-valued
        /// function named NativeQuery. The query must be a plain SELECT * with exactly one function
        /// argument and no criteria, join, grouping, having, ordering, WITH, limit or offset;
        /// anything else on NativeQuery throws. Queries that do not use NativeQuery pass through
        /// unchanged.
        /// </summary>
        private void checkEvalSelect(EvdeFen.Sql.SQLQuery query)
        {
            if (!Wr.Og(this.dataConnection.GetConnectionProperty("QueryPassthrough"), false) && query.GetQuery() != null &&
                query.GetQuery().GetSelect() != null && query.GetQuery().GetSelect().GetTable() != null &&
                query.GetQuery().GetSelect().GetTable().IsFunctionValueTable() &&
                Wr.Ol(query.GetQuery().GetSelect().GetTable().GetName(), "NativeQuery"))
            {
                EvdeFen.Sql.SqlQueryStatement pSelect = query.GetQuery().GetSelect();

                if (pSelect is EvdeFen.Sql.SqlSelectStatement &&
                    pSelect.GetCriteria() == null &&
                    !pSelect.IsJoinQuery() &&
                    pSelect.GetColumns().Size() == 1 &&
                    pSelect.IsAsteriskQuery() &&
                    (pSelect.GetGroupBy() == null || pSelect.GetGroupBy().Size() == 0) &&
                    ((EvdeFen.Sql.SqlSelectStatement)pSelect).GetHavingClause() == null &&
                    (pSelect.GetOrderBy() == null || pSelect.GetOrderBy().Size() == 0) &&
                    (pSelect.GetWithClause() == null || pSelect.GetWithClause().Size() == 0) &&
                    (pSelect.GetLimitExpr() == null && pSelect.GetOffsetExpr() == null)
                    && (pSelect.GetTable().GetTableValueFunction().GetValues().Size() == 1))
                {
                    // The argument's string value is parsed as a new SELECT and set on the
                    // SQLQuery object itself, so ExecuteQuery and any later user of that object
                    // see the inner SQL.
                    string replacement = pSelect.GetTable().GetTableValueFunction().GetValues().Get(0).Evaluate().GetValueAsString("");
                    query.SetQuery(new EvdeFen.Sql.SqlParser(replacement, null, EvdeFen.Sql.StatementType.SELECT));
                }
                else
                {
                    throw new Exception("The query cannot be executed. When NativeQuery is used, only SELECT * FROM NativeQuery() is allowed.");
                }
            }
        }

        /// <summary>
        /// Acts only when the identity value passes the Wr.ri test, column info exists and the data
        /// connection is a KP. The first column whose GetIsKey holds names the identity field; with
        /// no key column nothing happens. The field and value go into a one-element list, which is
        /// passed with the row count a to the object from con.ms().
        /// </summary>
        private void HandleBatchedIdentity(SqlParser parse, int a, string lastIdentity, ColumnInfo[] identityInfo)
        {
            if (Wr.ri(lastIdentity) || identityInfo == null || !(this.dataConnection is KP))
                return;

            string identityField = null;

            foreach (EvdeFen.Sql.ColumnInfo col in identityInfo)
            {
                if (col.GetIsKey())
                {
                    identityField = col.GetColumnName();
                    break;
                }
            }

            if (!Wr.ri(identityField))
            {
                OtW<qED> list = new OtW<qED>();
                // The row example holds just the identity field name and the value returned by the
                // server for this statement.
                qED example = new qEO(new qLP(), true);
                example.Ay(identityField, lastIdentity);
                list.Add(example);
                KP con = (KP)this.dataConnection;
                OAI bea = con.ms();
                bea.P(EO.w(con, parse, 1), bea.P(), list, a);
            }
        }

        /// <summary>
        /// Matches CALL arguments to declared parameters by position: argument i fills declared
        /// parameter i. A placeholder is looked up by name in the caller's collection. A literal
        /// becomes a new parameter named after the declared one. A placeholder that is not found is
        /// accepted only with AllowUserVariables, as a VbO entry; otherwise it throws.
        /// </summary>
        private void EvalCallStoredProcGeneralCol(EvdeFen.Sql.QueryParameterCollection target, EvdeFen.Sql.SqlCallSPStatement statement, EvdeFen.Sql.SpParameterInfo[] spParameters, EvdeFen.Sql.QueryParameterCollection parameters)
        {
            for (int i = 0; i < spParameters.Length; i++)
            {
                EvdeFen.Sql.SpParameterInfo spParam = spParameters[i];
                EvdeFen.Sql.SqlValueExpression value = statement.GetParameterList().Get(i);

                if (value.IsParameter())
                {
                    EvdeFen.Sql.QueryParameter param = ParameterBinder.P(parameters, value.GetParameterName());
                    if (param != null)
                        target.Add(param);
                    else if (Wr.Og(this.dataConnection.GetConnectionProperty("AllowUserVariables"), false))
                        target.Add(new VbO(value.GetParameterName()));
                    else
                        throw new YS("DataContext", "The number of parameter names and values do not match.");
                }
                else
                {
                    target.Add(new EvdeFen.Sql.QueryParameter(spParam.GetParameterName(), (object)value.GetParameterValueAsString()));
                }
            }
        }

        /// <summary>
        /// Matches by name instead of position. For each declared parameter, the first statement
        /// column whose name matches under Wr.Ol supplies the value, and a declared parameter
        /// without a matching column throws. Placeholders and literals are then handled as in the
        /// CALL variant.
        /// </summary>
        private void EvalExecStoredProcGeneralCol(EvdeFen.Sql.QueryParameterCollection target, EvdeFen.Sql.SqlExecStatement statement, EvdeFen.Sql.SpParameterInfo[] spParameters, EvdeFen.Sql.QueryParameterCollection parameters)
        {
            for (int i = 0; i < spParameters.Length; i++)
            {
                EvdeFen.Sql.SpParameterInfo spParam = spParameters[i];
                EvdeFen.Sql.SqlGeneralColumn column = null;

                // The enumerator is disposed in finally, even when the loop breaks early on a
                // match.
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnsEnum = statement.GetColumns().GetEnumerator();
                try
                {
                    while (columnsEnum.MoveNext())
                    {
                        EvdeFen.Sql.SqlColumn current = columnsEnum.Current;
                        if (Wr.Ol(spParam.GetParameterName(), current.GetColumnName()))
                        {
                            column = (EvdeFen.Sql.SqlGeneralColumn)current;
                            break;
                        }
                    }
                }
                finally
                {
                    if (columnsEnum != null)
                    {
                        ((IDisposable)columnsEnum).Dispose();
                    }
                }

                if (column == null)
                    throw new YS("DataContext", "The number of parameter names and values do not match.");

                EvdeFen.Sql.SqlValueExpression value = (EvdeFen.Sql.SqlValueExpression)column.GetValueExpr();

                if (value.IsParameter())
                {
                    EvdeFen.Sql.QueryParameter param = ParameterBinder.P(parameters, value.GetParameterName());
                    if (param != null)
                        target.Add(param);
                    else if (Wr.Og(this.dataConnection.GetConnectionProperty("AllowUserVariables"), false))
                        target.Add(new VbO(value.GetParameterName()));
                    else
                        throw new YS("DataContext", "The number of parameter names and values do not match.");
                }
                else
                {
                    target.Add(new EvdeFen.Sql.QueryParameter(spParam.GetParameterName(), (object)value.GetParameterValueAsString()));
                }
            }
        }

        /// <summary>
        /// Binds each parameter in collection order. VbO entries go through v(name), direction 1
        /// through w(name), and all others through w(name, type, value), with a type code picked
        /// from the parameter's data type. A null collection binds nothing.
        /// </summary>
        private void SetParameters(MariaDBStatement cmd, EvdeFen.Sql.QueryParameterCollection parameters)
        {
            if (parameters != null)
            {
                EvdeFen.Sql.QueryParameter parameter;

                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.QueryParameter> parametersEnum = parameters.GetEnumerator();
                try
                {
                    while (parametersEnum.MoveNext())
                    {
                        parameter = parametersEnum.Current;

                        if (parameter is VbO)
                        {
                            cmd.v(parameter.GetName());
                        }
                        else if (parameter.GetDirection() == 1)
                        {
                            cmd.w(parameter.GetName());
                        }
                        else
                        {
                            string strParamValue = null;

                            // YH values are formatted by Vbq.R using this instance's main
                            // connection, Wq values by ToString, and everything else by
                            // GetValueAsString.
                            if (parameter.GetOriginalValue() is YH)
                            {
                                YH dtoffsetValue = (YH)(parameter.GetOriginalValue());
                                strParamValue = Vbq.R(dtoffsetValue, this.connection);
                            }
                            else if (parameter.GetOriginalValue() is Wq)
                            {
                                Wq dtValue = (Wq)(parameter.GetOriginalValue());

                                strParamValue = dtValue.ToString();
                            }
                            else
                            {
                                strParamValue = parameter.GetValueAsString();
                            }

                            // Code 254 is the default and is kept for null values, because only a
                            // non-null value enters the switch. Data type 1 also wraps the value,
                            // so "0AFF" is sent as X'0AFF' with code 252.
                            int nType = 254;
                            if (strParamValue != null)
                            {
                                int dataType = parameter.GetDataType();
                                switch (dataType)
                                {
                                    case 3:
                                        {
                                            nType = 16;
                                        }
                                        break;
                                    case 2:
                                        {
                                            nType = 1;
                                        }
                                        break;
                                    case 10:
                                        {
                                            nType = 2;
                                        }
                                        break;
                                    case 11:
                                        {
                                            nType = 3;
                                        }
                                        break;
                                    case 12:
                                        {
                                            nType = 8;
                                        }
                                        break;
                                    case 1:
                                        {
                                            nType = 252;
                                            strParamValue = "X'" + strParamValue + "'";
                                        }
                                        break;
                                }
                            }

                            cmd.w(parameter.GetName(), nType, strParamValue);
                        }
                    }
                }
                finally
                {
                    if (parametersEnum != null)
                    {
                        ((IDisposable)parametersEnum).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Binds by the declared parameter list. ioMap first records each supplied name,
        /// upper-cased, against its index. A declared name that ContainsKey finds then takes its
        /// index from ioMap.f, and any other name falls back to the same position. Declared
        /// parameters of type 4 are bound by name alone, with no value.
        /// </summary>
        private void SetParameters(MariaDBStatement cmd, EvdeFen.Sql.SpParameterInfo[] parameters, EvdeFen.Sql.QueryParameterCollection params2)
        {
            if (params2 != null)
            {
                int nParamCnt = (parameters == null) ? 0 : parameters.Length;
                qSD<string, int> ioMap = new qSD<string, int>();

                // The loop reads params2.Get(i) for every declared index, so params2 has to hold
                // at least as many entries as there are declared parameters.
                for (int i = 0; i < nParamCnt; i++)
                {
                    string strName = params2.Get(i).GetName();
                    ioMap.w(strName.ToUpper(), i);
                }

                for (int i = 0; i < nParamCnt; i++)
                {
                    EvdeFen.Sql.SpParameterInfo spparam = parameters[i];
                    if (spparam.GetParamType() == 4)
                    {
                        cmd.w(spparam.GetParameterName());
                    }
                    else
                    {
                        string strName = spparam.GetParameterName();
                        int nPos = i;

                        if (ioMap.ContainsKey(strName.ToUpper()))
                            nPos = ioMap.f(strName.ToUpper());

                        EvdeFen.Sql.QueryParameter param = params2.Get(nPos);

                        if (param is VbO)
                        {
                            cmd.v(param.GetName());
                        }
                        else
                        {
                            string strParamValue = null;

                            if (param.GetOriginalValue() is YH)
                            {
                                YH dtoffsetValue = (YH)(param.GetOriginalValue());
                                strParamValue = Vbq.R(dtoffsetValue, this.connection);
                            }
                            else if (param.GetOriginalValue() is Wq)
                            {
                                Wq dtValue = (Wq)(param.GetOriginalValue());

                                strParamValue = dtValue.ToString();
                            }
                            else
                            {
                                strParamValue = param.GetValueAsString();
                            }

                            int nType = 254;
                            if (strParamValue != null)
                            {
                                // Here the type comes from the declared type name: BOOLEAN gets
                                // code 16, DATETIME keeps 254 but reformats the value as
                                // yyyy-MM-dd HH:mm:ss through YH.f, and every other type keeps
                                // 254.
                                string strType = spparam.GetDataTypeName();
                                if (qIL.v(strType, "BOOLEAN"))
                                {
                                    nType = 16;
                                }
                                else if (qIL.v(strType, "DATETIME"))
                                {
                                    strParamValue = YH.f(strParamValue).DB("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                            cmd.w(spparam.GetParameterName(), nType, strParamValue);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Finds the procedure in raw call text. An optional leading "{" is skipped and then an
        /// optional CALL token, so both "{CALL p(?)}" and "CALL p()" leave the tokenizer at the
        /// name when OcW.v receives it.
        /// </summary>
        private EvdeFen.Sql.SqlTable ExtractTable(string sProc)
        {
            SqlTokenizer parser = new SqlTokenizer(sProc);

            EvdeFen.Sql.SqlToken token = parser.LookaheadToken2();
            if (token.Equals("{"))
            {
                parser.NextToken();
                token = parser.LookaheadToken2();
            }
            if (token.Equals("CALL"))
            {
                parser.NextToken();
            }
            EvdeFen.Sql.SqlTable tablename = OcW.v(parser);

            // strSchema comes from Wr.Ot over the parsed schema and catalog. When that is null,
            // connection.M() supplies it. It becomes the first argument of SqlTable.CreateBuilder
            // with a null second argument, the same shape GetRoutineParameters builds.
            string strSchema = Wr.Ot(tablename.GetSchema(), tablename.GetCatalog()), strName = tablename.GetName();

            if (strSchema == null)
                strSchema = this.connection.M();

            EvdeFen.Sql.SqlTable table = EvdeFen.Sql.SqlTable.CreateBuilder(strSchema, null, strName).Build();

            return table;
        }

        /// <summary>
        /// The binlog pseudo-procedure returns its fixed list first. After that, a false
        /// connection.M(5, 5, 3) hands the work to GetRoutineParameters, and a true connection.M(5,
        /// 6, 0) adds DATETIME_PRECISION to the select list, which then supplies the scale of the
        /// time-like types.
        /// </summary>
        private EvdeFen.Sql.SpParameterInfo[] getProceduresFunctionParameters(string strCatalog, string strSchema, string strSpec, bool bFunction)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            // SYS_COM_BINLOG_DUMP is a pseudo-procedure with a fixed parameter list from BinlogDownloadStatement.t().
            // It is never looked up on the server.
            if (strSpec.Equals("SYS_COM_BINLOG_DUMP"))
            {
                return BinlogDownloadStatement.t();
            }

            if (!this.connection.M(5, 5, 3))
                return this.GetRoutineParameters(strCatalog, strSchema, strSpec, bFunction);

            bool fsp = false;

            if (this.connection.M(5, 6, 0))
            {
                fsp = true;
            }

            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            if (database == null)
                database = this.connection.M();

            SqlTextBuilder query = new SqlTextBuilder();
            query.Xc("SELECT `p`.`SPECIFIC_SCHEMA` AS `catalogname`, `p`.`SPECIFIC_NAME` AS `procname`, `p`.`PARAMETER_NAME` AS `parametername`, `p`.`PARAMETER_MODE` AS `parametermode`, `p`.`DATA_TYPE` AS `datatype`, `p`.`CHARACTER_MAXIMUM_LENGTH` AS `charactermaximumlength`, `p`.`NUMERIC_PRECISION` AS `numericprecision`, `p`.`NUMERIC_SCALE` AS `numericscale`");
            if (fsp)
            {
                query.Xc(", `p`.`DATETIME_PRECISION` AS `datetimeprecision`");
            }

            query.Xc(" FROM `information_schema`.`parameters` AS `p`");

            query.Xc(" WHERE");
            if (bFunction)
            {
                query.Xc(" `p`.`ROUTINE_TYPE`='FUNCTION'");
            }
            else
            {
                query.Xc(" `p`.`ROUTINE_TYPE`='PROCEDURE'");
            }

            query.Xc(" AND `p`.`SPECIFIC_NAME`=" + SqlQuote(strSpec, "'"));

            if (!Wr.ri(database))
                query.Xc(" AND `p`.`SPECIFIC_SCHEMA`=" + SqlQuote(database, "'"));

            query.Xc(" ORDER BY `p`.`ORDINAL_POSITION`");

            int nCatalog = 0, nProcedureName = 1, nColumnName = 2, nColumnType = 3, nDataType = 4,
                nLength = 5, nPrecision = 6, nScale = 7, nDateTimePrecision = 8;

            // Procedure parameters are numbered from 1 and function parameters from 0. For a
            // function, a row whose PARAMETER_MODE is null is mapped by ConvertParamType to 5.
            int nNextParameterPosition = 0;

            string strCatalogName;
            string strName;
            string strColumnName;

            string strTypeName;

            int type;
            OtW<EvdeFen.Sql.SpParameterInfo> lstSpInfo = new OtW<EvdeFen.Sql.SpParameterInfo>();

            MariaDBResultSet dataReader = null;
            int parType;
            EvdeFen.Sql.SpParameterInfo result;

            MariaDBStatement stmt = new MariaDBStatement(query.ToString(), 1, this.connection);
            try
            {
                dataReader = stmt.R();
                bool[] bUnsigned = new bool[1];

                while (dataReader.Next())
                {
                    strTypeName = ((string)dataReader.GetValue(nDataType, 16)).ToUpper();
                    type = ServerPackets.w(strTypeName, bUnsigned);

                    string strDataType = strTypeName;
                    strDataType = strDataType.ToLower();
                    strColumnName = (string)dataReader.GetValue(nColumnName, 16);
                    string strProcedureName = (string)dataReader.GetValue(nProcedureName, 16);
                    string tempCat = (string)dataReader.GetValue(nCatalog, 16);
                    if (ClientPackets.u(this.dataConnection))
                    {
                        strCatalogName = null;
                        strName = tempCat;
                    }
                    else
                    {
                        strCatalogName = tempCat;
                        strName = null;
                    }

                    int dateTimePrecision = 0;
                    if (fsp)
                    {
                        dateTimePrecision = Wr.OP((string)dataReader.GetValue(nDateTimePrecision, 16), -1);
                    }

                    // Before the switch adjusts them, a missing precision or length becomes -1 and
                    // a missing scale 0.
                    int precision = Wr.OP((string)dataReader.GetValue(nPrecision, 16), -1);
                    int scale = Wr.OP((string)dataReader.GetValue(nScale, 16), 0);
                    int length = Wr.OP((string)dataReader.GetValue(nLength, 16), -1);

                    int tyInt;
                    int colSize;

                    // Same type codes as GetColumns, but here the sizes come from this row's
                    // precision and length rather than from a type map, and scale takes the place
                    // of decimal digits.
                    switch (type)
                    {
                        case 0:
                        case 246:
                            tyInt = 7;
                            colSize = precision;
                            break;
                        // The integer-like cases use fixed sizes (3, 5, 10, 19 and 7 for cases 1,
                        // 2, 3, 8 and 9) and ignore the reported precision.
                        case 1:
                            tyInt = 2;
                            colSize = 3;
                            break;
                        case 2:
                            tyInt = 10;
                            colSize = 5;
                            break;
                        case 3:
                            tyInt = 11;
                            colSize = 10;
                            break;
                        case 4:
                            tyInt = 15;
                            colSize = precision;
                            break;
                        case 5:
                            tyInt = 8;
                            colSize = precision;
                            break;
                        case 7:
                        case 12:
                        case 17:
                        case 18:
                            tyInt = 6;
                            colSize = 19;
                            precision = 19;
                            scale = fsp ? dateTimePrecision : 0;
                            break;
                        case 8:
                            tyInt = 12;
                            colSize = 19;
                            break;
                        case 9:
                            tyInt = 11;
                            colSize = 7;
                            break;
                        case 10:
                        case 14:
                            tyInt = 5;
                            colSize = 10;
                            precision = 10;
                            scale = 0;
                            break;
                        case 11:
                        case 19:
                            tyInt = 17;
                            colSize = 8;
                            precision = 8;
                            scale = fsp ? dateTimePrecision : 0;
                            break;
                        case 13:
                            tyInt = 5;
                            colSize = 0;
                            precision = 0;
                            scale = 0;
                            break;
                        // A precision or scale of -1 becomes 0 here, so an unknown length reports
                        // size 0 and type 3, whatever the length is.
                        case 16:
                            tyInt = 3;
                            if (precision == -1)
                                precision = 0;
                            colSize = precision;
                            if (scale == -1)
                                scale = 0;
                            break;
                        case 247:
                        case 248:
                            tyInt = 16;
                            colSize = length;
                            precision = length;
                            scale = 0;
                            break;
                        case 249:
                        case 253:
                        case 254:
                            tyInt = bUnsigned[0] ? 1 : 16;
                            colSize = length;
                            precision = length;
                            scale = 0;
                            break;
                        // As in GetColumns, a negative length falls back to 16777215, 2147483647
                        // or 65535 for cases 250, 251 and 252.
                        case 250:
                            tyInt = bUnsigned[0] ? 1 : 16;
                            colSize = length;
                            precision = length;
                            if (precision < 0)
                            {
                                colSize = 0x00ffffff;
                                precision = 0x00ffffff;
                            }
                            scale = 0;
                            break;
                        case 251:
                            tyInt = bUnsigned[0] ? 1 : 16;
                            colSize = length;
                            precision = length;
                            if (precision < 0)
                            {
                                colSize = Int32.MaxValue;
                                precision = Int32.MaxValue;
                            }
                            scale = 0;
                            break;
                        case 252:
                            tyInt = bUnsigned[0] ? 1 : 16;
                            colSize = length;
                            precision = length;
                            if (precision < 0)
                            {
                                colSize = UInt16.MaxValue;
                                precision = UInt16.MaxValue;
                            }
                            scale = 0;
                            break;
                        case 255:
                            tyInt = 1;
                            colSize = 25;
                            precision = 25;
                            scale = 0;
                            break;
                        default:
                            tyInt = 13;
                            colSize = 0;
                            precision = 0;
                            scale = 0;
                            break;
                    }

                    string strParamType = (string)dataReader.GetValue(nColumnType, 16);
                    parType = ConvertParamType(strParamType);

                    // Example: a procedure with two parameters gets positions 1 and 2, while a
                    // function with a return row and one parameter gets 0 and 1.
                    if (!bFunction && nNextParameterPosition == 0)
                        nNextParameterPosition = 1;

                    // The qualified name joins the requested routine name and the parameter name
                    // with a dot, for example "proc.p1".
                    result = new EvdeFen.Sql.SpParameterInfo(nNextParameterPosition++, strSpec + "." + strColumnName, strCatalogName, strName, strProcedureName,
                        strColumnName, parType, tyInt, colSize, precision, scale, true, false, strDataType, null, null);

                    lstSpInfo.Add(result);
                }

                return lstSpInfo.O(typeof(EvdeFen.Sql.SpParameterInfo));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }
        }

        /// <summary>
        /// Builds parameter info from the connection's own routine lookup, Q(). Positions start at
        /// 0 for both procedures and functions. Size, precision and scale are the three entries
        /// returned by ClientPackets.t.
        /// </summary>
        protected internal EvdeFen.Sql.SpParameterInfo[] GetRoutineParameters(string strCatalog, string strSchema, string strSpec, bool bFunction)
        {
            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            if (database == null)
                database = this.connection.M();

            EvdeFen.Sql.SpParameterInfo[] result;

            try
            {
                OtW<EvdeFen.Sql.SpParameterInfo> lstSpInfo = new OtW<EvdeFen.Sql.SpParameterInfo>();
                string routineType;
                if (bFunction)
                    routineType = "FUNCTION";
                else
                    routineType = "PROCEDURE";

                qIV<RoutineParameter> routineParameters = this.connection.Q(EvdeFen.Sql.SqlTable.CreateBuilder(database, null, strSpec).Build(), routineType);
                int nPosition = 0;
                string tempCat = database;

                foreach (RoutineParameter routineParameter in routineParameters)
                {
                    string strParameterName = routineParameter.J();
                    string strCatalogName;
                    string strName;
                    if (ClientPackets.u(this.dataConnection))
                    {
                        strCatalogName = null;
                        strName = tempCat;
                    }
                    else
                    {
                        strCatalogName = tempCat;
                        strName = null;
                    }

                    string strProcedureName = strSpec;
                    int parType = 1;
                    // Directions map to 1, 2, 4 and 5 for Input, InputOutput, Output and
                    // ReturnValue, the same codes ConvertParamType gives for IN, INOUT, OUT and a
                    // null mode. Any other direction keeps 1.
                    switch (routineParameter.e())
                    {
                        case System.Data.ParameterDirection.Input:
                            parType = 1;
                            break;
                        case System.Data.ParameterDirection.InputOutput:
                            parType = 2;
                            break;
                        case System.Data.ParameterDirection.Output:
                            parType = 4;
                            break;
                        case System.Data.ParameterDirection.ReturnValue:
                            parType = 5;
                            break;
                    }

                    int dataType = ServerPackets.u(routineParameter.P());
                    string strTypeName = routineParameter.R();
                    int[] sizes = ClientPackets.t(strTypeName, routineParameter.d(), routineParameter.v(), routineParameter.t());

                    EvdeFen.Sql.SpParameterInfo info = new EvdeFen.Sql.SpParameterInfo(nPosition++, strSpec + "." + strParameterName, strCatalogName, strName, strProcedureName,
                        strParameterName, parType, dataType, sizes[0], sizes[1], sizes[2], true, false, strTypeName, null, null);
                    lstSpInfo.Add(info);
                }

                result = lstSpInfo.O(typeof(EvdeFen.Sql.SpParameterInfo));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }

            return result;
        }

        /// <summary>
        /// A null mode gives 5, IN gives 1, OUT gives 4 and INOUT gives 2. Any other string falls
        /// back to 1, the same as IN.
        /// </summary>
        private int ConvertParamType(string strParamType)
        {
            int parType;
            if (strParamType == null)
                parType = 5;
            else if (Wr.Ol(strParamType, "IN"))
                parType = 1;
            else if (Wr.Ol(strParamType, "OUT"))
                parType = 4;
            else if (Wr.Ol(strParamType, "INOUT"))
                parType = 2;
            else
                parType = 1;
            return parType;
        }

        /// <summary>
        /// Runs select version() and requires one row. Any failure, including an empty result, is
        /// rethrown as WO with "[RETRY]", which Bm treats as retryable. The version string is used
        /// only in the log message.
        /// </summary>
        private void VerifyConnection(MariaDBProtocolConnection conn)
        {
            MariaDBStatement stmt = null;
            MariaDBResultSet resultSet = null;
            string strVersion;

            try
            {
                stmt = new MariaDBStatement("select version()", 1, conn);
                resultSet = stmt.R();
                if (!resultSet.Next())
                    throw new Exception("Check version failed.");

                strVersion = (string)resultSet.GetValue(0);

                if (conn != null && conn.Fu() != null)
                    conn.Fu().H(3, "testConnection", "Connection tested successfully, version: " + strVersion);
            }
            catch (Exception e)
            {
                throw new WO("[RETRY]", "Test connection failed, error: " + Wr.dr(e));
            }
            finally
            {
                if (resultSet != null)
                    resultSet.Close();

                if (stmt != null)
                    stmt.Close();
            }
        }

        /// <summary>
        /// Reads the COLUMN_TYPE text at col. Only when '(' appears after the first character is
        /// the extracted part passed to Wr.OP with -1; text without a parenthesis, such as a bare
        /// type name, gives 0 digits.
        /// </summary>
        private int GetFractionalDigits(MariaDBResultSet dataReader, int col)
        {
            string scale = (string)dataReader.GetValue(col, 16);

            int decimalDigits;

            if (scale.IndexOf('(') > 0)
            {
                string wat = qIL.P(scale, scale.IndexOf('(') + 1, scale.IndexOf(')'));
                decimalDigits = Wr.OP(wat, -1);
            }
            else
                decimalDigits = 0;

            return decimalDigits;
        }

        /// <summary>
        /// Collects the first column of SHOW DATABASES in server order and builds CatalogInfo
        /// entries from the names. It checks only for a null connection; GetCatalogs and GetSchemas
        /// run checkConnection before calling it.
        /// </summary>
        private EvdeFen.Sql.CatalogInfo[] getMySqlCatalogs()
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            MariaDBStatement stmt = new MariaDBStatement("SHOW DATABASES", 1, this.connection);
            MariaDBResultSet dataReader = null;
            EvdeFen.Sql.CatalogInfo[] result;

            try
            {
                dataReader = stmt.R();
                OtW<string> lstNames = new OtW<string>();
                while (dataReader.Next())
                {
                    string name = (string)dataReader.GetValue(0, 16);
                    lstNames.Add(name);
                }

                result = EvdeFen.Sql.CatalogInfo.Build(lstNames.O(typeof(string)));
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }

            return result;
        }

        /// <summary>
        /// Sends the execute packet for an already prepared statement id. A missing response is an
        /// error. It runs on the statement's connection, the one it was prepared on, and the reader
        /// takes its settings from there.
        /// </summary>
        private EvdeFen.Sql.IResultSet GetSelectResult(MariaDBProtocolConnection conn, int statementId, EvdeFen.Sql.QueryParameterCollection parameters, EvdeFen.Sql.ColumnInfo[] columns)
        {
            SessionState protocol = conn.i();
            MariaDBTransport channel = protocol.J();
            VSt packet = new VSK();
            EvdeFen.Sql.IResultSet result;

            try
            {
                ServerPackets.O(packet, statementId, parameters, protocol.b());
                byte[] data = ServerPackets.Q(packet.sj(), 0);
                MariaDBPacketReader response = channel.Y(data, true);
                if (response == null)
                    throw new YS("Statement", "No expected response packet from server.");

                // The result set is attached to the response and configured from the statement's
                // connection. It is returned open, so the caller must close it.
                MariaDBResultSet resultSet = new MariaDBResultSet(null, conn);
                resultSet.gg(conn.i(), response);
                resultSet.sX();
                resultSet.w(true);
                resultSet.e(conn.u());
                resultSet.b(conn.Q());
                resultSet.M(conn.Fi());
                result = resultSet;
            }
            catch (YS e)
            {
                throw new YS("Statement", Wr.dr(e));
            }

            return result;
        }

        /// <summary>
        /// The response header 0 is an OK packet, and 255 is an error packet. Error 1053 is raised
        /// as ServerShutdownException and every other error as YS. Any other header falls through and returns null.
        /// </summary>
        private EvdeFen.Sql.IResultSet ExecuteDML(MariaDBProtocolConnection conn, int statementId, EvdeFen.Sql.QueryParameterCollection parameters, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns)
        {
            SessionState protocol = conn.i();
            MariaDBTransport channel = protocol.J();
            VSt packet = new VSK();

            try
            {
                ServerPackets.O(packet, statementId, parameters, protocol.b());
                byte[] data = ServerPackets.Q(packet.sj(), 0);
                MariaDBPacketReader response = channel.Y(data, true);
                if (response == null)
                    throw new YS("Statement", "No expected response packet from server.");

                byte[] payload = response.Y(true);
                int header = ServerPackets.S(payload);

                if (header == 0)
                {
                    OkPacket okPacket = ServerPackets.f(new VSP(payload), protocol.R(), protocol.ql());
                    // When okPacket.f() is above 0, the result carries key columns, fetched for
                    // the table if none were passed in, together with that value as text.
                    // Otherwise it carries only the count from S().
                    if (okPacket.f() > 0)
                    {
                        if (table != null && columns == null)
                            columns = this.dataConnection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());

                        return new MariaDBMessageResultSet(okPacket.S(), columns == null ? null : new TableColumns(columns), okPacket.f().ToString());
                    }

                    return new MariaDBMessageResultSet(okPacket.S());
                }

                if (header == 255)
                {
                    VPc errorPacket = ServerPackets.O(new VSP(payload), protocol.R(), protocol.ql());
                    if (errorPacket.t() == 1053)
                        throw new ServerShutdownException("Statement", errorPacket.d());

                    throw new YS("Statement", errorPacket.n());
                }
            }
            catch (YS e)
            {
                throw new YS("Statement", Wr.dr(e));
            }

            return null;
        }

        /// <summary>
        /// Null becomes the bare word NULL, not a quoted string. Otherwise the value is trimmed,
        /// backslashes are doubled unless the quote is a backtick, and Wr.rv receives the quote and
        /// the doubled quote before the result is wrapped in the quote. Example: "a\b" with a
        /// single quote becomes a\\b before the Wr.rv step.
        /// </summary>
        public static string SqlQuote(string value, string quote)
        {
            if (value == null)
                return "NULL";

            value = value.Trim();
            if (quote != "`")
                value = value.Replace("\\", "\\\\");

            return quote + Wr.rv(value, quote, quote + quote) + quote;
        }

        internal static MariaDBProtocolConnection GetConnection(EvdeFen.Sql.IDataConnection dataConnection, bool bNew)
        {
            string server = dataConnection.GetConnectionProperty("server");
            if (Wr.ri(server))
                server = dataConnection.GetConnectionProperty("host");
            if (Wr.ri(server))
                server = "127.0.0.1";

            int port = Wr.OP(dataConnection.GetConnectionProperty("port"), 3306);
            string database = dataConnection.GetConnectionProperty("database");
            string user = dataConnection.GetConnectionProperty("user");
            string password = dataConnection.GetConnectionProperty("password");
            bool useSsh = Wr.Og(dataConnection.GetConnectionProperty("UseSSH"), false);
            string sshServer = dataConnection.GetConnectionProperty("SSHServer");
            int sshPort = Wr.OP(dataConnection.GetConnectionProperty("SSHPort"), 22);
            string sshUser = dataConnection.GetConnectionProperty("SSHUser");
            string sshPassword = dataConnection.GetConnectionProperty("SSHPassword");
            string sshFingerPrint = dataConnection.GetConnectionProperty("SSHServerFingerPrint");

            MariaDBProtocolConnection conn = new MariaDBProtocolConnection(dataConnection, server, port, database, user, password, useSsh, sshServer, sshPort, sshUser, sshPassword, sshFingerPrint, bNew);

            // Every connection property is then copied onto the connection with b(name, value).
            // NetWriteTimeout and MaxBytesInFlight are copied again under the names
            // net_write_timeout and max_bytes_in_flight.
            qIP<string> propertyNames = dataConnection.ListConnectionPropertyNames().O();
            try
            {
                while (propertyNames.MoveNext())
                {
                    string name = propertyNames.Current;
                    conn.b(name, dataConnection.GetConnectionProperty(name));
                }
            }
            finally
            {
                if (propertyNames != null)
                {
                    ((IDisposable)propertyNames).Dispose();
                }
            }

            string netWriteTimeout = dataConnection.GetConnectionProperty("NetWriteTimeout");
            if (!Wr.ri(netWriteTimeout))
                conn.b("net_write_timeout", netWriteTimeout ?? "");

            string maxBytesInFlight = dataConnection.GetConnectionProperty("MaxBytesInFlight");
            if (!Wr.ri(maxBytesInFlight))
                conn.b("max_bytes_in_flight", maxBytesInFlight ?? "");

            return conn;
        }
        #endregion

        #region TestConnection and Reconnect


        /// <summary>
        /// Verifies the open connection when ss() holds. Otherwise it builds a temporary connection
        /// with GetConnection(..., false), runs Y() and VerifyConnection, and calls J() on it in
        /// finally even when verification throws. The connection field is never changed.
        /// </summary>
        public void TestConnection()
        {
            if (this.connection != null && this.connection.ss())
            {
                VerifyConnection(this.connection);
            }
            else
            {
                MariaDBProtocolConnection conn = null;
                try
                {
                    conn = GetConnection(this.dataConnection, false);
                    conn.Y();
                    VerifyConnection(conn);
                }
                finally
                {
                    if (conn != null)
                        conn.J();
                }
            }
        }

        /// <summary>
        /// For an Azure scheme without a token, it returns without opening when initiateoauth is
        /// OFF, so connection stays null and later calls take their not-open or Azure branches.
        /// Calling it while a connection is open throws. On a failure, if a connection object
        /// exists, its FY() exception is rethrown in preference to a wrapped YS after J() has been
        /// called on it.
        /// </summary>
        public void Connect()
        {
            string authScheme = this.dataConnection.GetConnectionProperty("authscheme");
            if (Wr.Ol(authScheme, "AzureAD") || Wr.Ol(authScheme, "AzurePassword") || Wr.Ol(authScheme, "AzureMSI"))
            {
                string accessToken = this.dataConnection.GetConnectionProperty("oauthaccesstoken");
                string initiateOAuth = this.dataConnection.GetConnectionProperty("initiateoauth");
                if (Wr.ri(accessToken))
                {
                    if (Wr.Ol(initiateOAuth, "OFF"))
                        return;
                    else
                        throw new YS("DataContext", "The token for Azure doesn't exists.");
                }
            }

            if (this.connection != null)
                throw new YS("DataContext", "The connection is already open.");

            try
            {
                connection = GetConnection(this.dataConnection, false);
                connection.Y();
            }
            catch (Exception e)
            {
                if (this.connection != null)
                {
                    Exception exception = connection.FY();
                    connection.J();
                    if (exception != null)
                        throw exception;
                }

                throw new YS("DataContext", qnL.O(e));
            }
        }

        /// <summary>
        /// With no connection it only sets the field to null, so it can be called again after an
        /// earlier Disconnect.
        /// </summary>
        public void Disconnect()
        {
            if (this.connection != null)
                this.connection.J();

            this.connection = null;
        }

        /// <summary>
        /// Returns true only when the exception is a WO whose w() matches "[RETRY]" and both
        /// Disconnect and Connect then succeed. A failure in either step is logged at level 3 with
        /// the "[RETRY]" tag and returns false instead of throwing.
        /// </summary>
        public bool Bm(Exception ex)
        {
            if (!(ex is WO))
                return false;

            WO retryException = (WO)ex;
            if (!Wr.Ol(retryException.w(), "[RETRY]"))
                return false;

            try
            {
                Disconnect();
            }
            catch (Exception e)
            {
                if (this.dataConnection != null && this.dataConnection.GetLogger() != null)
                    this.dataConnection.GetLogger().Log(3, "[RETRY]", "Failed to disconnect, error: " + Wr.dr(e));
                return false;
            }

            try
            {
                Connect();
            }
            catch (Exception e)
            {
                if (this.dataConnection != null && this.dataConnection.GetLogger() != null)
                    this.dataConnection.GetLogger().Log(3, "[RETRY]", "Failed to connect, error: " + Wr.dr(e));
                return false;
            }

            return true;
        }

        public void Bj(Exception ex)
        {
        }

        #endregion

        #region SecondaryDataAccess

        public EvdeFen.Sql.IDataAccess GetNext()
        {
            EvdeFen.Sql.IDataAccess next = null;
            return next;
        }

        #endregion

        #region IBatchOperationMgr

        public void CancelQuery(EvdeFen.Sql.IDataStatement stmt)
        {
        }

        public void AddBatch(EvdeFen.Sql.IDataStatement pStatement, EvdeFen.Sql.SqlParser sqlQuery)
        {
            AddBatch(pStatement, sqlQuery, null);
        }

        /// <summary>
        /// Appends one parameter set. A new executor starts only when the last executor's original
        /// SQL differs, so adding the same INSERT three times and then an UPDATE gives two
        /// executors and nBatchCount 4. Alternating between two queries starts a new executor on
        /// every call.
        /// </summary>
        public void AddBatch(EvdeFen.Sql.IDataStatement pStatement, EvdeFen.Sql.SqlParser sqlQuery, EvdeFen.Sql.QueryParameterCollection parameters)
        {
            checkConnection(connection);

            if (this.nExecuter == null)
                this.nExecuter = new OtW<BatchExecutor>();

            BatchExecutor current = nExecuter.AI() > 0 ? this.nExecuter.EF(nExecuter.AI() - 1) : null;
            SqlParser currPreparedStmt = current == null ? null : current.M();

            if (currPreparedStmt == null || !Wr.Ol(currPreparedStmt.GetOriginal(), sqlQuery.GetOriginal()))
            {
                MariaDBStatement prepStmt = null;
                if (sqlQuery.GetStatement() != null)
                {
                    // A parsed statement is rebuilt for MySQL with ? as the parameter pattern.
                    // Without a parse the original text is used as it is.
                    SqlBuilder builder = SqlBuilder.CreateBuilder("MySQL");
                    EvdeFen.Sql.RebuildOptions rebuildOptions = EvdeFen.Sql.RebuildOptions.MySQL.Clone();
                    rebuildOptions.SetParaNamePattern("?");
                    builder.SetBuildOptions(rebuildOptions);
                    prepStmt = new MariaDBStatement(builder.Build(sqlQuery.GetStatement()), 1, this.connection);
                }
                else
                {
                    prepStmt = new MariaDBStatement(sqlQuery.GetOriginal(), 1, this.connection);
                }

                // The executor kind, RewritingBatchExecutor or SingleRowBatchExecutor, depends on the protocol flag v().
                if (this.connection.i().v())
                {
                    current = new RewritingBatchExecutor(prepStmt, sqlQuery);
                }
                else
                {
                    current = new SingleRowBatchExecutor(prepStmt, sqlQuery);
                }

                // The executor is given the ClientPackets.u value before it is added to the list.
                current.f(ClientPackets.u(this.dataConnection));
                nExecuter.Add(current);
            }

            current.IW(parameters);
            this.nBatchCount++;
        }


        /// <summary>
        /// Drops every executor and resets the count. The list object stays for the next AddBatch.
        /// </summary>
        public void ClearBatch()
        {
            if (this.nExecuter == null)
                return;

            this.nExecuter.Clear();
            this.nBatchCount = 0;
        }

        /// <summary>
        /// Runs each executor's statement in insertion order, first f() and then x(executor). A YS
        /// failure is rethrown under "DataContext", and any executor after the failing one does not
        /// run. The batch is not cleared afterwards.
        /// </summary>
        public int[] ExecuteBatch()
        {
            if (this.nExecuter != null)
            {
                checkConnection(connection);

                try
                {
                    foreach (BatchExecutor preparedBatch in nExecuter)
                    {
                        MariaDBStatement stmt = (MariaDBStatement)preparedBatch.O();
                        stmt.f();

                        stmt.x(preparedBatch);
                    }
                }
                catch (YS e)
                {
                    throw new YS("DataContext", qnL.O(e));
                }

                // Each executor contributes current.Y() entries read with d(j), placed right after
                // the previous executor's. With counts 3 and 1, the result fills indexes 0 to 2
                // and then 3, in an array of nBatchCount entries.
                int index = 0;
                int[] returnArray = new int[this.nBatchCount];

                for (int i = 0; i < nExecuter.AI(); i++)
                {
                    BatchExecutor current = nExecuter.EF(i);

                    for (int j = 0; j < current.Y(); j++)
                    {
                        returnArray[index + j] = current.d(j);
                    }

                    index += current.Y();
                }

                return returnArray;
            }
            else
            {
                return new int[0];
            }
        }

        /// <summary>
        /// Converts a batch-wide index into an executor and a local index by subtracting each
        /// executor's Y() until the index fits. With counts 3 and 1, index 3 becomes local index 0
        /// of the second executor. A negative index, an index at or past nBatchCount, or no batch
        /// gives 0.
        /// </summary>
        public int GetBatchAffectedRows(int pIndex)
        {
            if (this.nExecuter == null)
                return 0;
            else if (pIndex > -1 && pIndex < nBatchCount)
            {
                int listIndex = 0;
                while (listIndex < nExecuter.AI())
                {
                    if (pIndex < nExecuter.EF(listIndex).Y())
                    {
                        return nExecuter.EF(listIndex).d(pIndex);
                    }
                    else
                    {
                        pIndex = pIndex - nExecuter.EF(listIndex).Y();
                        listIndex++;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Same index walk as GetBatchAffectedRows, returning u(local index) from the matching
        /// executor, or null when there is no batch or the index is out of range.
        /// </summary>
        public Exception GetBatchError(int pIndex)
        {
            if (this.nExecuter == null)
                return null;
            else if (pIndex > -1 && pIndex < nBatchCount)
            {
                int listIndex = 0;
                while (listIndex < nExecuter.AI())
                {
                    if (pIndex < nExecuter.EF(listIndex).Y())
                    {
                        return nExecuter.EF(listIndex).u(pIndex);
                    }
                    else
                    {
                        pIndex = pIndex - nExecuter.EF(listIndex).Y();
                        listIndex++;
                    }
                }
            }

            return null;
        }

        public int GetBatchCount()
        {
            int size = this.nBatchCount;
            return size;
        }

        #endregion

        #region IRelationalDataAccess


        public void SetContextVariable(string name, string value)
        {

        }



        public EvdeFen.Sql.IResultSet GetRelationalCatalogs(string parameters)
        {
            EvdeFen.Sql.IResultSet result = null;
            return result;
        }

        public EvdeFen.Sql.IResultSet GetRelationalUsers(string parameters)
        {
            EvdeFen.Sql.IResultSet result = null;
            return result;
        }

        /// <summary>
        /// A catalog for which Wr.ri holds is rejected before anything is sent. Backticks inside
        /// the name are doubled so the name stays one quoted identifier; a`b becomes USE `a``b`.
        /// </summary>
        public void ChangeCatalog(string catalog)
        {
            if (Wr.ri(catalog))
                throw new Exception("No database selected");

            MariaDBStatement stmt = new MariaDBStatement("USE `" + catalog.Replace("`", "``") + "`", 1, this.connection);
            MariaDBResultSet rset = null;
            try
            {
                rset = stmt.R();
            }
            finally
            {
                if (rset != null)
                    rset.Close();
            }
        }

        /// <summary>
        /// The inner join to STATISTICS keeps only columns of the PRIMARY index, and DISTINCT
        /// removes duplicate rows. Results are ordered by column name, not by key position, so key
        /// order has to be read from each entry's sequence value.
        /// </summary>
        public EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string strCatalog, string strSchema, string strTable)
        {
            if (this.connection == null)
                throw new YS("DataContext", "The connection is not open.");

            checkConnection(connection);

            OtW<EvdeFen.Sql.PrimaryKeyInfo> backingArray = new OtW<EvdeFen.Sql.PrimaryKeyInfo>();

            string database = ClientPackets.u(this.dataConnection) ? strSchema : strCatalog;

            if (database == null)
                database = this.connection.M();

            SqlTextBuilder query = new SqlTextBuilder();
            query.Xc("SELECT DISTINCT c.TABLE_SCHEMA AS `catalogname`, c.TABLE_NAME AS `tablename`, c.COLUMN_NAME AS `columnname`, " +
                "s.SEQ_IN_INDEX AS `keyseq`, s.INDEX_NAME AS `keyname` ");
            query.Xc("FROM INFORMATION_SCHEMA.COLUMNS c INNER JOIN INFORMATION_SCHEMA.STATISTICS s ");
            query.Xc("ON s.TABLE_SCHEMA = c.TABLE_SCHEMA AND s.TABLE_NAME = c.TABLE_NAME  AND s.COLUMN_NAME = c.COLUMN_NAME ");
            query.Xc("WHERE ");
            query.Xc("c.TABLE_NAME = " + SqlQuote(strTable, "'") + " ");

            if (!Wr.ri(database))
                query.Xc("AND c.TABLE_SCHEMA = " + SqlQuote(database, "'") + " ");

            query.Xc("AND s.INDEX_NAME = 'PRIMARY' ");
            query.Xc("ORDER BY columnname");

            int nTableCat = 0, nTableName = 1, nColumnName = 2, nKeySeq = 3, nKeyName = 4;

            MariaDBResultSet dataReader = null;
            string keyName;
            string tableName;
            string columnName;
            short ksq;
            string catName;
            string scName;
            MariaDBStatement stmt = new MariaDBStatement(query.ToString(), 1, this.connection);
            try
            {
                dataReader = stmt.R();

                while (dataReader.Next())
                {
                    columnName = (string)dataReader.GetValue(nColumnName, 16);
                    tableName = (string)dataReader.GetValue(nTableName, 16);
                    String tempCat = (string)dataReader.GetValue(nTableCat, 16);
                    // The key sequence is read with Wr.Oq and -1 as the fallback argument, so it
                    // stays in the 1-based numbering the server reports.
                    ksq = Wr.Oq((string)dataReader.GetValue(nKeySeq, 16), -1);
                    keyName = (string)dataReader.GetValue(nKeyName, 16);

                    if (ClientPackets.u(this.dataConnection))
                    {
                        catName = null;
                        scName = tempCat;
                    }
                    else
                    {
                        catName = tempCat;
                        scName = null;
                    }

                    backingArray.Add(new EvdeFen.Sql.PrimaryKeyInfo(ksq, keyName, catName, scName, tableName, columnName, null));
                }
            }
            catch (YS e)
            {
                throw new YS("DataContext", qnL.O(e));
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();
            }

            EvdeFen.Sql.PrimaryKeyInfo[] result = backingArray.O(typeof(EvdeFen.Sql.PrimaryKeyInfo));

            return result;
        }

        /// <summary>
        /// A type of 2 filters on the referenced, primary-key side; any other value filters on the
        /// referencing table. Each predicate becomes "1" when Wr.ri holds for its argument, so with
        /// no database and no table the query lists every foreign key the server exposes.
        /// </summary>
        public EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string strCatalog, string strSchema, string table, int type)
        {
            this.checkConnection(this.connection);

            OOb dbmetaExecuter = new OOb();

            string version = this.connection.FM();

            // The text before the first '.' of connection.FM() is read as the major version. A
            // value of 8 or more selects the double-evaluation template, and anything lower, or -1
            // when parsing fails, selects the single-evaluation one.
            string sqlForeignKeysQuery =
                Wr.OP(qIL.P(version, 0, version.IndexOf(".")), -1) >= 8
                    ? this.sqlForeignKeysQuery_double_evaluation
                    : this.sqlForeignKeysQuery_single_evaluation;

            MariaDBStatement pStmt = null;

            if (type == 2)
            {
                string whereClause = ClientPackets.u(this.dataConnection) ?
                        (Wr.ri(strSchema) ? "1" : ("A.REFERENCED_TABLE_SCHEMA = " + SqlQuote(strSchema, "'"))) :
                        (Wr.ri(strCatalog) ? "1" : ("A.REFERENCED_TABLE_SCHEMA = " + SqlQuote(strCatalog, "'")));

                pStmt = new MariaDBStatement(Wr.UU(sqlForeignKeysQuery,
                    whereClause,
                            Wr.ri(table) ? "1" : ("A.REFERENCED_TABLE_NAME = " + SqlQuote(table, "'"))
                    ), 1, this.connection);
            }
            else
            {
                string whereClause = ClientPackets.u(this.dataConnection) ?
                        (Wr.ri(strSchema) ? "1" : ("A.TABLE_SCHEMA = " + SqlQuote(strSchema, "'"))) :
                        (Wr.ri(strCatalog) ? "1" : ("A.TABLE_SCHEMA = " + SqlQuote(strCatalog, "'")));

                pStmt = new MariaDBStatement(Wr.UU(sqlForeignKeysQuery,
                    whereClause,
                    Wr.ri(table) ? "1" : ("A.TABLE_NAME = " + SqlQuote(table, "'"))
                        ), 1, this.connection);
            }

            // The reader is created before the try block, and failures are not rewrapped under
            // "DataContext" the way the other metadata methods do it.
            MariaDBResultSet dataReader = pStmt.R();

            try
            {
                while (dataReader.Next())
                {
                    // Columns are read by fixed position in template order: 0 to 3 are the primary
                    // side, 4 to 7 the foreign side, 8 is FK_NAME, 9 PK_NAME and 10 KEY_SEQ, with
                    // 1 passed to Wr.Oq as the sequence fallback.
                    string pkTableCat = (string)dataReader.M(0, 16);
                    string pkTableSchem = (string)dataReader.M(1, 16);
                    string fkTableCat = (string)dataReader.M(4, 16);
                    string fkTableSchem = (string)dataReader.M(5, 16);
                    string pkTableName = (string)dataReader.M(2, 16);
                    string pkColumnName = (string)dataReader.M(3, 16);
                    string fkTableName = (string)dataReader.M(6, 16);
                    string fkColumnName = (string)dataReader.M(7, 16);
                    string fkName = (string)dataReader.M(8, 16);
                    string pkName = (string)dataReader.M(9, 16);
                    short seq = Wr.Oq((string)dataReader.M(10, 16), 1);
                    // Every row reports update rule 7; neither template selects a rule column.
                    int nUpdateRule = 7;

                    EvdeFen.Sql.ForeignKeyInfo foreignKeyInfo = new EvdeFen.Sql.ForeignKeyInfo(seq, pkTableCat, pkTableSchem, pkTableName, pkColumnName, fkTableCat, fkTableSchem, fkTableName, fkColumnName, pkName, fkName, nUpdateRule, null);

                    dbmetaExecuter.v(foreignKeyInfo);
                }
            }
            finally
            {
                dataReader.Close();
            }

            return dbmetaExecuter.C();
        }

        #endregion
    }
}
