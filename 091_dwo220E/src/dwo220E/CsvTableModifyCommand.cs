using EvdeFen.Sql;
using MelmeTro;
using System;
using System.IO;

namespace dwo220E
{
    /// Command that inserts, updates, or deletes rows of a CSV table.
    internal class CsvTableModifyCommand : MIRORELOperation
    {
        protected internal SqlParser cya = null;
        private DelimitedFileWriter csvWriter = null;
        private rg connection = null;

        // An array which has the rows to be affected by the current command.
        private MIRORELItem[] rows = null;

        // The name of the table used to look up and store the affected rows.
        private string resultTable = null;

        // An array of ColumnInfo objects which store the info for all the columns in the table.
        private EvdeFen.Sql.ColumnInfo[] columns = null;

        // A list of all column names in the table
        private Ogr<string> columnNames = null;

        // The name of the key column of the affected rows
        private string keyColumn = null;

        // If true, the list of column names is rebuilt on its next use.
        private bool resetColumnNames = false;

        /// <summary>
        /// Column positions handed to the writer at the start of Exec; set them through L before
        /// Exec runs or the writer gets null.
        /// </summary>
        private int[] fieldIndexes = null;
        /// <summary>
        /// -1 is the fallback used when the PartSize input is absent or cannot be read.
        /// </summary>
        private int partSize = -1;
        /// If true the RowNumber column is left out of the written columns and values.
        private bool hideRowNumber = false;
        /// Method to run this command.
        public virtual void Exec(MIRORELContext context)
        {
            // The connection object must be in the context before Exec; the cast throws if another
            // type was stored under "connection".
            connection = (rg)context.GetObject("connection");
            connection.G(xV.bdc, "CSVWrite");
            csvWriter = new DelimitedFileWriter();
            csvWriter.i(fieldIndexes);

            // Get control flow arguments and then the inputs
            partSize = Vn.OJ(context.GetInput("PartSize"), partSize);
            hideRowNumber = Vn.Oc(context.GetInput("HideRowNumber"), false);
            bool hasHeader = Vn.Oc(context.GetInput("HDR"), false);
            object queryObject = context.GetObject("query");
            if (queryObject != null)
            {
                cya = (SqlParser)queryObject;
            }
            else
            {
                string query = context.GetInput("query");
                cya = SqlParser.Parse(query);
            }
            // A parser already in the context under "query" is used first, and the "query" input
            // text is parsed only when none is there.
            SqlStatement statement = cya.GetStatement();

            // Next, we need to get the columns of the table.
            InitColumnInfo(context, hasHeader, statement);
            // Column info has to be built before k, because LoadAffectedRows passes the columns to
            // the table wrapper and GetKeyColumn searches them.
            MIRORELItem item = context.CreateItem();
            Vn.Cn(context.GetInputItem(), item, false);
            // HDR defaults to true on the writer's item even though the hasHeader flag above
            // defaults to false.
            item.SetAttr("HDR", Vn.Oc(item.GetAttr("HDR"), true).ToString());
            // Statements other than inserts read the existing data through the InputStreamURI attribute
            if (cya.GetStatementType() != StatementType.INSERT)
            {
                if (Vn.cm(item.GetAttr("InputStreamURI")))
                    item.SetAttr("InputStreamURI", au.N(statement.GetTableName()));
            }
            // Inserts write straight to the table's own stream; updates and deletes read the table
            // and write to a separate "_target" stream, so the source is not overwritten while it
            // is read.
            if (cya.GetStatementType() == StatementType.INSERT)
            {
                if (Vn.cm(item.GetAttr("OutputStreamURI")))
                    item.SetAttr("OutputStreamURI", au.N(statement.GetTableName()));
            }
            else
            {
                if (Vn.cm(item.GetAttr("OutputStreamURI")))
                    item.SetAttr("OutputStreamURI", au.N(statement.GetTableName() + "_target"));
            }

            // Loads the affected rows before any writing, so the key values and row values are
            // fixed before the file changes.
            k(context, item);
            try
            {
                if (statement is SqlInsertStatement)
                    InsertRows();
                else if (statement is SqlUpdateStatement)
                    UpdateRows();
                else if (statement is SqlDeleteStatement)
                    DeleteRows();
                else
                    throw new MIRORELException("300", "Support for `" + au.X(cya.GetStatementType()) + "` is unavailable.");

                // With no result table there are no stored rows to report, so a single output item
                // with an affected row count of 1 is pushed.
                if (Vn.cm(resultTable))
                {
                    MIRORELItem output = context.GetOutputItem();
                    output.SetAttr("@affectedrows", 1 + "");
                    context.PushItem();
                }
            }
            catch (IOException ex)
            {
                throw new MIRORELException("300", "An Input/Output exception has happened : " + Vn.yI(ex));
            }
            finally
            {
                // Runs even on failure: the writer is closed and the result rows are recorded,
                // which m skips when the table name is empty.
                csvWriter.E();
                CsvTableModifyCommand.m(resultTable, connection, rows, context);
            }
        }

        /// Returns a ColumnInfo array for the specified columns.
        public static EvdeFen.Sql.ColumnInfo[] E(SqlCollection<SqlColumn> statementColumns)
        {
            // Each column gets the type of its evaluated value and a fixed size of 2000.
            EvdeFen.Sql.ColumnInfo[] result = new EvdeFen.Sql.ColumnInfo[statementColumns.Size()];
            for (int index = 0; index < statementColumns.Size(); index++)
            {
                SqlColumn column = statementColumns.Get(index);
                SqlValue value = column.Evaluate();
                int dataType = value.GetDataType();
                string columnName = column.GetColumnName();
                string alias = column.GetAlias();
                result[index] = new EvdeFen.Sql.ColumnInfo(columnName, alias, dataType, 2000);
            }
            EvdeFen.Sql.ColumnInfo[] infos = result;
            return infos;
        }

        /// Method to setup datastructures that will be used to process this result.
        /// This sets up the modified rows that should be processed, and the list of
        /// columns in the schema.
        public void k(MIRORELContext context, MIRORELItem item)
        {
            csvWriter.P(item);

            csvWriter.T(context);

            SqlStatement statement = cya.GetStatement();
            resultTable = au.of(statement);
            try
            {
                LoadAffectedRows(context, statement);
            }
            catch (Exception)
            {
                throw new MIRORELException("500", "Could not get the Keys of the rows which will be modified.");
            }
        }

        /// Calculates the results of the given sql statement so it is known what
        /// rows will be modified.
        private void LoadAffectedRows(MIRORELContext context, SqlStatement statement)
        {
            // Rows already stored in the result table take priority; the branch below builds a row
            // only when that table is empty.
            rows = CsvTableModifyCommand.h(context, connection, cya, new TableColumnList(columns), resultTable);
            if (rows.Length > 0)
            {
                // Inserts need no key because rows are appended rather than matched.
                if (statement is SqlInsertStatement) return;

                keyColumn = GetKeyColumn(context.GetInput("table"));
            }
            else
            {
                // No stored rows, so build a single row from the criteria and the column values
                SqlConditionNode criteria = statement.GetCriteria();
                // An update or delete with no WHERE clause leaves rows empty, so the writer gets
                // no keys to change.
                if (criteria == null && cya.GetStatementType() != StatementType.INSERT) return;
                MIRORELItem row = context.CreateItem();
                if (criteria != null)
                {
                    SqlExpression right = ((SqlCriteria)criteria).GetRight();
                    SqlExpression left = ((SqlCriteria)criteria).GetLeft();
                    // A condition comparing two literals names no column, so no key can come from
                    // it.
                    if (right is SqlValueExpression && left is SqlValueExpression) return;
                    // Swaps the sides so that "5 = id" is handled the same as "id = 5", with the
                    // column on the left.
                    if (right is SqlGeneralColumn)
                    {
                        SqlExpression swap = right;
                        right = left;
                        left = swap;
                    }
                    // Only a single column-to-value comparison is expected here; any other
                    // criteria shape fails the cast and k reports it as a key error.
                    string columnName = ((SqlGeneralColumn)left).GetColumnName();
                    this.keyColumn = columnName;
                    row.SetAttr(columnName, right.Evaluate().GetValueAsString(""));
                }
                SqlCollection<SqlColumn> statementColumns = statement.GetColumns();
                if (statementColumns != null && statementColumns.Size() > 0)
                {
                    using (SqlCollectionEnum<SqlColumn> columnEnum = statementColumns.GetEnumerator())
                    {
                        for (; columnEnum.MoveNext(); )
                        {
                            SqlColumn column = columnEnum.Current;
                            if (column.GetValueExpr() != null)
                            {
                                row.SetAttr(column.GetColumnName(), column.GetValueExpr().Evaluate().GetValueAsString(""));
                            }
                        }
                    }
                }
                rows = new MIRORELItem[] { row };
            }
        }

        /// This method is to be used for other commands that need a list of the changed values.
        /// Returns an array of MIRORELItem objects, each one identifies a row with the basic underlying data
        /// that was modified to create it. The MIRORELItem object is one with attributes that only identify
        /// which row is being targeted, it is not a complete representation of the data before the statement
        /// executed.
        public static MIRORELItem[] h(MIRORELContext context, rg connection, SqlParser parser, TableColumnList table, string tableName)
        {
            // An empty result table returns this empty array rather than null.
            MIRORELItem[] rows = new MIRORELItem[] { };
            ResultTableReader results;
            try
            {
                results = connection.Md().U(new SqlTable(tableName));
            }
            catch (Exception ex)
            {
                throw new SqlLayerException(ErrorMessages.P(ex));
            }
            if (results.cg() > 0)
            {
                AffectedRowsReader info = new AffectedRowsReader(results, parser, table, connection);
                rows = new MIRORELItem[results.cg()];
                // Stops early if the reader runs out of rows before the count it reported.
                for (int rowIndex = 0; rowIndex < results.cg() && results.cK(); rowIndex++)
                {
                    MIRORELItem row = context.CreateItem();
                    for (int columnIndex = 0; columnIndex < info.a.Length; columnIndex++)
                    {
                        string name = info.H[columnIndex].GetColumnName();
                        string value = results.cw(results.MO(info.a[columnIndex]));
                        row.SetAttr(name, value);
                    }
                    rows[rowIndex] = row;
                }
            }
            MIRORELItem[] result = rows;
            return result;
        }

        /// Gets the name of the first key column; the table name is used in the error.
        private string GetKeyColumn(string tableName)
        {
            EvdeFen.Sql.ColumnInfo column;
            EvdeFen.Sql.ColumnInfo[] infos = columns;
            for (int i = 0; i < infos.Length; i++)
            {
                column = infos[i];
                if (column.GetIsKey())
                {
                    string columnName = column.GetColumnName();
                    return columnName;
                }
            }
            // Update and delete match rows by key, so a table with no key column cannot be changed
            // this way.
            throw new MIRORELException("500", "Could not find a Primary Key in table `" + tableName + "`.");
        }
        public void h(MIRORELContext context)
        {
            if (csvWriter == null) { }
            else
                csvWriter.P();
        }

        private void InsertRows()
        {
            if (csvWriter == null) return;
            Ogr<string> names = GetColumnNames();

            MIRORELItem[] items = rows;
            int i = 0;
            while (i < items.Length)
            {
                MIRORELItem row = items[i];
                csvWriter.D(names, GetColumnValues(row));
                i++;
            }
        }

        private void DeleteRows()
        {
            if (csvWriter == null) return;
            csvWriter.C(this.keyColumn, GetKeyValues());
        }

        private void UpdateRows()
        {
            if (csvWriter == null)
                return;
            csvWriter.C(this.keyColumn, GetKeyValues(), GetRowsByKey());
        }

        // This method creates an array of ColumnInfo objects to store all the 
        // information about the table.
        private void InitColumnInfo(MIRORELContext context, bool hasHeader, SqlStatement statement)
        {
            // The cache key is built from the connection and query id, with "0" used when no
            // queryid is given.
            string cacheKey = "ExtractColumnInfoListFromStatementColumns:" + connection.S() + ":" + Vn.Or(context.GetInput("queryid"), "0");
            ConnectionStateStore cache = au.oe(context);
            bool extracted = Vn.Oc((string)au.rQ(cache, cacheKey), false);
            try
            {
                // The header schema is read only once per cache key; after a fallback to the
                // statement columns the flag stays set and later runs skip the header.
                if (!extracted && hasHeader)
                    columns = au.Z(context, statement.GetTableName()).D();
                else
                {
                    columns = E(statement.GetColumns());
                    au.X(cache, cacheKey, "true");
                }
            }
            catch (MIRORELException)
            {
                columns = E(statement.GetColumns());
                au.X(cache, cacheKey, "true");
            }
        }

        private Ogr<string> GetKeyValues()
        {
            Ogr<string> keys = new Ogr<string>(rows.Length);
            MIRORELItem[] items = rows;
            for (int i = 0; i < items.Length; i++)
            {
                MIRORELItem row = items[i];
                keys.Add(row.GetAttr(this.keyColumn));
            }
            Ogr<string> result = keys;
            return result;
        }

        /// <summary>
        /// Keys and attribute names are lower-cased, so lookups ignore case; two keys that differ
        /// only in case end up as one entry.
        /// </summary>
        private OzO<string, OzO<string, string>> GetRowsByKey()
        {
            OzO<string, OzO<string, string>> rowsByKey = new OzO<string, OzO<string, string>>();

            MIRORELItem[] items = rows;
            for (int rowIndex = 0; rowIndex < items.Length; rowIndex++)
            {
                MIRORELItem row = items[rowIndex];
                string key = row.GetAttr(this.keyColumn);
                OzO<string, string> values = new OzO<string, string>();
                string[] attrs = row.ListAttrs("*");
                for (int attrIndex = 0; attrIndex < attrs.Length; attrIndex++)
                {
                    string attr = attrs[attrIndex];
                    values.cl(attr.ToLower(), row.GetAttr(attr));
                }
                rowsByKey.cl(key.ToLower(), values);
            }
            OzO<string, OzO<string, string>> result = rowsByKey;
            return result;
        }

        private Ogr<string> GetColumnNames()
        {
            // The list is cached and rebuilt only when F(true) was called or nothing has been
            // built yet.
            if (columnNames == null || resetColumnNames)
            {
                resetColumnNames = false;
                columnNames = new Ogr<string>(columns.Length);
                EvdeFen.Sql.ColumnInfo[] infos = columns;
                for (int i = 0; i < infos.Length; i++)
                {
                    EvdeFen.Sql.ColumnInfo column = infos[i];
                    // Must use the same filter as GetColumnValues so that names and values stay
                    // aligned by position.
                    if (!hideRowNumber || !Vn.OQ(column.GetColumnName(), "RowNumber"))
                        columnNames.Add(column.GetColumnName());
                }
            }
            Ogr<string> result = columnNames;
            return result;
        }

        private Ogr<string> GetColumnValues(MIRORELItem row)
        {
            Ogr<string> values = new Ogr<string>(columns.Length);
            EvdeFen.Sql.ColumnInfo[] infos = columns;
            for (int i = 0; i < infos.Length; i++)
            {
                EvdeFen.Sql.ColumnInfo column = infos[i];
                if (!hideRowNumber || !Vn.OQ(column.GetColumnName(), "RowNumber"))
                {
                    string value = row.GetAttr(column.GetColumnName());
                    // Missing attributes are written as empty strings so every row has one value
                    // per column.
                    values.Add(value == null ? "" : value);
                }
            }
            Ogr<string> result = values;
            return result;
        }

        /// Marks the affected rows as successful and stores them as the results of the command.
        public static void m(string tableName, rg connection, MIRORELItem[] rows, MIRORELContext context)
        {
            if (Vn.cm(tableName))
                return;
            bool useRowNumbers = Vn.Oc(context.GetInput("UseRowNumbers"), false);
            EcB<MIRORELItem> results = new EcB<MIRORELItem>(rows.Length);
            MIRORELItem[] items = rows;
            for (int i = 0; i < items.Length; i++)
            {
                MIRORELItem row = items[i];
                if (useRowNumbers)
                {
                    // Copies the attribute onto itself; when UseRowNumbers is set, a RowNumber
                    // column is also declared for the stored results.
                    row.SetAttr("RowNumber", row.GetAttr("RowNumber"));
                }
                // Every row is marked successful here; failures are recorded by
                // FileModifyCommandBase.WriteErrorResults.
                row.SetAttr("Success", "true");
                results.Add(row);
            }

            if (results.D() > 0)
            {
                EvdeFen.Sql.ColumnInfo[] extraColumns = null;
                if (useRowNumbers)
                {
                    EvdeFen.Sql.ColumnInfo[] rowNumberColumns = new EvdeFen.Sql.ColumnInfo[] { 
					new EvdeFen.Sql.ColumnInfo("RowNumber", "RowNumber")
				};
                    extraColumns = rowNumberColumns;
                }
                au.y(extraColumns, connection.Md(), results);
            }
        }

        public void L(int[] indexes)
        {
            fieldIndexes = indexes;
        }

        public void F(bool reset)
        {
            resetColumnNames = reset;
        }
        public virtual string Info()
        {
            string info = null;
            return info;
        }
    }
}
