/*
 * Builds the column list for one table by sampling its rows. Execute reads the backend, service
 * version, type detection scheme and row scan depth, and signs the request. It then adds the fixed
 * PartitionKey, RowKey and Etag columns. Next it passes a ColumnSampleRequest, the request
 * parameters and this object to context.ka. ScanRowProperties, the IColumnSink method, takes each
 * row and records typed columns in columnTypes and columnNames, or hands untyped values to
 * typeDetector. At the end, AddDetectedColumns emits the recorded columns, then the detected ones
 * that were not already recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace App.Cryptography
{
    /// <summary>
    /// Lists the columns of a specific table, which can be refined by using a where clause.
    /// </summary>
    internal class TableColumnDiscovery : ColumnReaderBase, ICommand, IColumnSink
    {
        public void Execute(IRequestContext context)
        {
            this.q(context);

            // Required method parameters
            base.i = true;
            this.ctt = false;
            // backend falls back to Storage when the property fails the lp check. Later
            // comparisons and the backend request parameter then always have a value.
            this.backend = base.e.GetConnectionProperty("backend");

            if (this.backend.lp())
            {
                this.backend = "Storage";
            }

            TypeDetectionFlags imodel;
            imodel = new TypeDetectionFlags();
            imodel.R();
            imodel.T = true;
            imodel.e = true;
            imodel.D = true;
            imodel.W = true;
            imodel.q = true;
            imodel.U = true;
            // typeDetector is created on every run, so after Execute both AddDetectedColumns and
            // the Timestamp rule in AddColumn find it set.
            this.typeDetector = new ColumnTypeDetector(imodel);

            this.tableName = context.QG("tablename");
            this.a.FP("backend", this.backend);

            string version = TableRequestHelper.GetServiceVersion(context);
            TableRequestHelper.PrepareRequest(context, this.a, this.tableName, "GET", version);
            TableRequestHelper.SetJsonAcceptHeader(this.a);

            this.a.FP("version", version);
            // versionYear is taken from the start of the version string. ScanRowProperties
            // compares it to decide which row format to read.
            this.versionYear = version.A(0, 4).vd(0);

            this.typeDetectionScheme = base.e.GetConnectionProperty("TypeDetectionScheme").vJ("RowScan");
            // Every scheme other than None, as matched by vw, becomes RowScan. Later checks
            // therefore compare only against the literal None.
            this.typeDetectionScheme = this.typeDetectionScheme.vw("None") ? "None" : "RowScan"; // none or row scan

            int rowScanDepth = base.e.GetConnectionProperty("rowscandepth").vd(50);
            // The depth is read through vd with 50 passed in. A result below 1, such as 0 or -5,
            // stops discovery with an error before any request is sent.
            if (rowScanDepth < 1)
            {
                throw OperationError.A("List Table Columns", "RowScanDepth must be greater than 0", new object[0]);
            }

            this.a.FP("table", this.tableName);
            this.a.FP("rowscandepth", Convert.ToString(rowScanDepth));

            ColumnSampleRequest query = new ColumnSampleRequest();

            this.jB();

            this.csa.Qr().Pi(true);
            this.csa.Qr().Pk((Hashtable)this.ctr);
            String account = this.a.QS("account");
            // This repeats the AzureStack account handling in TableRequestHelper.PrepareRequest.
            // The catalog names built below then use the same account value that request signing
            // uses.
            if (this.backend.vw("AzureStack") && !account.lp() && account.IndexOf('.') > -1)
            {
                account = account.A(0, account.IndexOf('.'));
                if (account.IndexOf('/') > -1)
                {
                    account = account.J(account.LastIndexOf('/') + 1);
                }
            }
            // The fixed key columns are registered before the sample rows are read and before any
            // detected column is added.
            BuildColumn(account);
            context.ka(query, this.a, this);
            this.csa.Qr().Pk((Hashtable)this.ctr);

            // This runs after the sample, so every sampled row has been scanned before any
            // recorded or detected column is emitted.
            this.AddDetectedColumns(account);
        }

        /// <summary>
        /// The three fixed columns are all Edm.String and share the table name and the catalog
        /// value. Only PartitionKey and RowKey set d and h; Etag sets d to false and names
        /// EvdeFen.Etag in cvn instead. X is the account followed by .Tables, so an account named
        /// acct gives acct.Tables.
        /// </summary>
        private void BuildColumn(string account)
        {
            ColumnMeta pks = new ColumnMeta();
            pks.H = "PartitionKey";
            pks.d = true;
            pks.cvp = false;
            pks.A = "Edm.String";
            pks.K = false;
            pks.T = "The partition key for the record.";
            pks.i = 16;

            pks.s = this.tableName;
            pks.I = this.tableName;
            pks.f = this.tableName;
            pks.h = true;
            pks.X = account + ".Tables";

            this.b(pks);

            pks = new ColumnMeta();
            pks.H = "RowKey";
            pks.d = true;
            pks.cvp = false;
            pks.A = "Edm.String";
            pks.K = false;
            pks.T = "The row key for the record.";
            pks.i = 16;

            pks.s = this.tableName;
            pks.I = this.tableName;
            pks.f = this.tableName;
            pks.h = true;
            pks.X = account + ".Tables";

            this.b(pks);

            pks = new ColumnMeta();
            pks.H = "Etag";
            pks.d = false;
            pks.cvp = false;
            pks.A = "Edm.String";
            pks.K = false;
            pks.T = "The etag for the record. Used during updates.";
            pks.i = 16;

            pks.s = this.tableName;
            pks.I = this.tableName;
            pks.f = this.tableName;
            pks.cvn = "EvdeFen.Etag";
            pks.X = account + ".Tables";

            this.b(pks);
        }

        private void AddDetectedColumns(string account)
        {
            string[] keys = this.columnNames.YY().Ys();
            foreach (String field in keys)
            {
                String fieldType = this.columnTypes.y(field);
                this.AddColumn(field, fieldType, account);
            }
            if (this.typeDetector != null)
            {
                NamedDictionary<string, DetectedColumnType> imap = this.typeDetector.C();
                var iter = imap.A();
                while (iter.Pe())
                {
                    string key = (string)iter.PB();
                    if (!this.columnTypes.ContainsKey(key))
                    {
                        DetectedColumnType val = imap.y(key);
                        // The detector's type name is converted through
                        // EdmTypeMapper.ConvertTypeName before it becomes the column type.
                        this.AddColumn(key, EdmTypeMapper.ConvertTypeName(val.X()), account);

                    }
                }
            }
        }

        private void AddColumn(string column, string columnType, string account)
        {
            ColumnMeta pks = new ColumnMeta();
            pks.H = column;
            pks.d = false;
            pks.cvp = false;
            pks.A = columnType;
            pks.K = true;
            pks.T = "The " + column + " field.";
            // The type code comes from EdmTypeMapper.ParseTypeCode on the same type name that is
            // stored in A.
            pks.i = EdmTypeMapper.ParseTypeCode(columnType);
            pks.s = this.tableName;
            pks.I = this.tableName;
            pks.f = this.tableName;
            pks.X = account + ".Tables";

            // Only a Timestamp column, and only when a type detector exists, gets cvp set to true.
            // Every other column added here keeps it false.
            if (column.Equals("Timestamp") && this.typeDetector != null)
            {
                pks.cvp = true;
            }

            this.b(pks);
        }

        public void ScanRowProperties(ResponseParameters row)
        {
            JsonDictionary gmap;
            string columnType;
            int s, endpos;
            string columnPseudo;

            if (this.versionYear > 2014 || "CosmosDB".vw(this.backend))
            {
                gmap = (JsonDictionary)(object)row.Pk();
                string[] cols = row.Qz("*");
                foreach (String col in cols)
                {
                    columnType = null;

                    if (gmap.ContainsKey(col))
                    {
                        // Annotation keys are not columns themselves. Their value is read through
                        // the column they describe.
                        if (col.EndsWith("@odata.type"))
                        {
                            continue;
                        }
                        else if (gmap.ContainsKey(col + "@odata.type"))
                        {
                            columnType = row.QS(col + "@odata.type");
                        }

                        // With scheme None every column is typed Edm.String, so no value in this
                        // format reaches the detector.
                        if (this.typeDetectionScheme.Equals("None"))
                        {
                            columnType = "Edm.String";
                        }

                        // PartitionKey, RowKey and odata.etag are skipped here because BuildColumn
                        // already adds the fixed key and Etag columns.
                        if (col.vw("PartitionKey") || col.vw("RowKey") || col.vw("odata.etag"))
                        {
                            continue;
                        }

                        // A value without a type annotation is passed to typeDetector.I together
                        // with its column name. A value with an annotation goes straight into
                        // columnTypes.
                        if (columnType == null)
                        {
                            this.typeDetector.I(col, row.QS(col));
                        }
                        else
                        {
                            // A recorded type changes only to a different type that is not
                            // Edm.String. For example, Age seen as Edm.Int32 and then as
                            // Edm.String stays Edm.Int32; a later Edm.Int64 replaces it.
                            // columnNames receives each name only once, the first time it is seen.
                            if (!this.columnTypes.ContainsKey(col))
                            {
                                this.columnTypes.R(col, columnType);
                                this.columnNames.Add(col);
                            }
                            else if (this.columnTypes.y(col).Equals(columnType) || columnType.Equals("Edm.String"))
                            {

                            }
                            else
                            {
                                this.columnTypes.R(col, columnType);
                            }
                        }
                    }
                }
            }
            else
            {
                string[] cols = row.Qz("properties_*");
                foreach (string col in cols)
                {
                    // 11 is the length of the prefix properties_. endpos stops before @type when
                    // that suffix is present, so properties_Age and properties_Age@type give the
                    // same bounds and map to one column name.
                    s = 11;
                    endpos = (col.IndexOf("@type") > 0) ? col.IndexOf("@type") : col.Length;

                    columnPseudo = col.A(s, endpos);
                    // The type is read from the column's @type sibling. When that value fails the
                    // lp check, or the scheme is None, Edm.String is used. This format therefore
                    // never calls the detector.
                    columnType = this.typeDetectionScheme.Equals("None") ? "Edm.String" : row.QS("properties_" + columnPseudo + "@type");
                    columnType = columnType.lp() ? "Edm.String" : columnType;

                    // This format skips only PartitionKey and RowKey. Its etag is not a
                    // properties_ key.
                    if (columnPseudo.vw("PartitionKey") || columnPseudo.vw("RowKey"))
                    {
                        continue;
                    }

                    if (!this.columnTypes.ContainsKey(columnPseudo))
                    {
                        this.columnTypes.R(columnPseudo, columnType);
                        this.columnNames.Add(columnPseudo);
                    }
                    else if (this.columnTypes.y(columnPseudo).Equals(columnType) || columnType.Equals("Edm.String"))
                    {

                    }
                    else
                    {
                        this.columnTypes.R(columnPseudo, columnType);
                    }
                }

            }
        }

        /// <summary>
        /// Holds either None or RowScan once Execute has run.
        /// </summary>
        private string typeDetectionScheme;

        /// <summary>
        /// Maps each column name to its recorded type. The if/else rules in ScanRowProperties
        /// decide when an existing type may be replaced.
        /// </summary>
        private NamedDictionary<string, string> columnTypes = new NamedDictionary<string, string>() ;

        private ItemList<string> columnNames = new ItemList<string>();

        private ColumnTypeDetector typeDetector = null;

        /// <summary>
        /// Name of the table.
        /// </summary>
        private string tableName = "" ;

        /// <summary>
        /// Azure backend value
        ///	Storage: Indicates querying the data for a specific table.
        ///	Emulator: Indicates querying the local data for a storage emulator.
        ///	CosmosDB: Indicates querying the Azure CosmosDB Storage Account.
        /// </summary>
        private string backend = null;
        /// <summary>
        /// Stays 0 until Execute sets it.
        /// </summary>
        private int versionYear = 0;
    }
}
