/*
 * Carries out CREATE TABLE against Couchbase in three stages. First it works out the target name
 * and options, then it validates the column definitions, and finally it provisions server objects
 * and records table metadata. The name comes either from a parsed SQL statement or from connection
 * attributes. Depending on collection support and settings, it is split into bucket, scope and
 * collection, or into bucket and flavor value. TableProvisioner creates the bucket, an optional
 * scope and collection, and a primary index, and tracks what it created so a failure can undo it,
 * while CreateTableSchema renders attribute-mode columns and table options for the metadata.
 */
using System;
using System.Data.Common;
using System.Runtime.Versioning;
using EvdeFen.Sql;
using System.Linq;

namespace Couchbase.Provider {
    // Handles table creation
    internal class CreateTableCommand : CouchbaseContext, IResultHandler {
        ///////////////////
        //// Overrides ////
        ///////////////////

        public string GetStatementText() {
            String temp = ""; return temp;
        }

        public void Execute(QueryConnection connection) {
            Initialize(connection);
            this.a("CreateTable", ExecutionMode.e);

            // Checked before parsing or any server call. CreateBucket later passes this same
            // setting as ramQuotaMB, so no statement reaches provisioning without it.
            if(StringUtils.Oj(Settings.MI("CreateTableRamQuota"))) {
                throw new CouchbaseException("Couchbase", "CreateTableRamQuota must be set when using a CREATE TABLE syntax");
            }

            string name;
            bool ifNotExists = false;

            // The lowercased mode decides where the table name and the if-not-exists flag come
            // from. Anything other than statement or attrs ends in an error below.
            mode = StringUtils.nI(connection.Qu("mode"), "statement").ToLower();
            if(mode.Equals("statement")) {
                SqlParser p = (SqlParser)connection.QA("query");
                // Kept in a field because BuildColumns later reads its column definitions and
                // table name.
                createStatement = p.GetCreateTable();
                if(createStatement != null) {
                    name = createStatement.GetTableName();
                    ifNotExists = createStatement.GetCreateIfNotExists();
                } else {
                    throw new CouchbaseException("Couchbase", "Could not determine the CREATE TABLE target table");
                }
            } else if(mode.Equals("attrs")) {
                // In attrs mode the name and flag come from connection attributes and
                // createStatement stays null, which is why only statement mode calls BuildColumns.
                name = connection.Qu("TableName");
                ifNotExists = StringUtils.nR(connection.Qu("CreateNotExist"), false);
            } else {
                throw new CouchbaseException("Couchbase", "Could not determine CREATE TABLE operational mode");
            }

            bool useCollectionsForDDL = StringUtils.nR(Settings.MI("UseCollectionsForDDL"), false);
            TableProvisioner cc;
            // Collections are used only when the server supports them and UseCollectionsForDDL is
            // set. Otherwise the name is treated as a bucket with an optional flavor suffix.
            if(base.ServerSupportsCollections && useCollectionsForDDL) {
                string sep = Settings.MI("DataverseSeparator");
                bucket = name;
                // Example with separator ".": the name "sales.eu.orders" gives first = 5 and
                // second = 8. The bucket is "sales", the collection is "orders", and the scope
                // comes from FamilyHelpers.m over the span between them. A name with zero or one
                // separator takes the simple branch and keeps the whole name, separator included,
                // as the bucket.
                int first = name.IndexOf(sep);
                int second = name.IndexOf(sep, first + 1);
                if(first != -1 && second != -1) { //complicated
                    bucket = name.Substring(0, first);
                    scope = FamilyHelpers.m(name, first + 1, second);
                    collection = name.Substring(second + 1);
                    cc = new TableProvisioner(Context, Settings, bucket, scope, collection, ifNotExists);
                } else { //simple
                    // With scope and collection null, the provisioner only creates the bucket and
                    // its primary index.
                    cc = new TableProvisioner(Context, Settings, bucket, false, ifNotExists);
                }
            } else {
                string flavorSyntax = Settings.MI("TypeDetectionScheme");
                string flavorSep = Settings.MI("FlavorSeparator");
                bucket = name; //bucket
                // Example with flavor separator ".": the name "orders.invoice" gives bucket
                // "orders" and flavorValue "invoice", the value starting one character after the
                // separator. Without the separator, docTypeField and flavorValue keep their null
                // defaults.
                int flavorStart = name.IndexOf(flavorSep);
                if(flavorStart != -1) { //flavored table
                    bucket = name.Substring(0, flavorStart);
                    flavorValue = name.Substring(flavorStart + 1);
                    //  assume keyword fieldname syntax
                    if(flavorSyntax.ToLower().StartsWith("doctype=")) {
                        // Only the prefix test is lowercased, so the field name keeps its case:
                        // "DocType=kind" yields "kind", since 8 is the length of the prefix. Any
                        // other scheme falls back to docType.
                        docTypeField = flavorSyntax.Substring(8);
                    } else {
                        docTypeField = "docType";
                    }
                    // Passing isFlavored as true makes CreatePrimaryIndex accept an "already
                    // exists" failure on its final try, even without IF NOT EXISTS.
                    cc = new TableProvisioner(Context, Settings, bucket, true, ifNotExists);
                } else {
                    cc = new TableProvisioner(Context, Settings, bucket, false, ifNotExists);
                }
            }

            TableInfo2 columns = null;
            CreateTableSchema docType = null;

            // Both column paths validate here, before Provision, so a missing or duplicate key or
            // a UNIQUE column throws before any bucket, scope, collection or index is created.
            if(mode.Equals("attrs")) {
                docType = new CreateTableSchema(Settings.MI("PeriodsSeparator"), bucket, scope, collection, docTypeField, flavorValue);
                docType.PopulateAttributes(Context);
            } else {
                columns = BuildColumns();
            }

            // Only a CouchbaseException triggers Rollback, and CreateMetadata wraps its other
            // exceptions into one so that metadata failures also undo provisioning. The original
            // exception is rethrown after the rollback, whose own failures are swallowed.
            try {
                cc.Provision();
                CreateMetadata(name, docType, columns);
            } catch(CouchbaseException ex) {
                cc.Rollback();
                throw;
            }
        }

        /// <summary>
        /// In attrs mode the schema filled by PopulateAttributes goes to its EC method. In
        /// statement mode a TableInfo and the columns from BuildColumns go to the catalog's xW and
        /// Hn. The method relies on mode having been set by Execute.
        /// </summary>
        private void CreateMetadata(string tableName, CreateTableSchema schema, TableInfo2 columns) {
            if(mode.Equals("attrs")) {
                schema.EC(Context);
            } else {
                // create the metadata based on this data
                try {
                    MetadataCatalog catalog = ((NativeConnection)(this.Connection)).fR();

                    // The discovery list stores bucket, scope and collection, with the last two as
                    // empty text for bucket-only tables. The flavor expression is empty when the
                    // Oj test on docTypeField holds; otherwise it compares the quoted field with
                    // flavorValue. The table is marked as neither external nor an array.
                    ItemList<string> disco = StringUtils.Rd(
                        CouchbaseContext.BucketInfoKey, bucket, 
                        CouchbaseContext.ScopeKey, StringUtils.nI(scope, ""), 
                        CouchbaseContext.CollectionKey, StringUtils.nI(collection, ""), 
                        CouchbaseContext.FlavorExprKey, (StringUtils.Oj(docTypeField)) ? "" : CouchbaseContext.Quote(docTypeField) + " = \"" + StringUtils.Mn(flavorValue, true) + "\"", 
                        CouchbaseContext.FlavorValueKey, StringUtils.nI(flavorValue, ""), 
                        CouchbaseContext.ChildPathKey, "",
                        CouchbaseContext.IsExternalKey, "",
                        CouchbaseContext.IsArrayKey, "false"
                    );

                    TableInfo tableInfo = new TableInfo(this.Connection.GetCatalogName(), this.Connection.GetSchemaName(), tableName, "TABLE", "", "This table was created using a CREATE TABLE statement", false, disco);

                    catalog.xW(tableInfo);
                    SqlTable table = new SqlTable(this.Connection.GetCatalogName(), this.Connection.GetSchemaName(), tableName);

                    catalog.Hn(table, columns.a());
                } catch(CouchbaseException jk) {
                    throw;
                } catch(System.Exception ex) {
                    throw new CouchbaseException("Couchbase", "Could not create metadata for new table: " + StringUtils.mp(ex), ex);
                }
            }
        }

        /////////////////////////
        //// Utilities Methods //
        /////////////////////////

        private TableInfo2 BuildColumns() {
            // Turns each parsed column into a ColumnInfo with ordinals from 0 in declaration
            // order. It enforces exactly one key column, rejects UNIQUE columns, and checks for
            // the doc type column on flavored tables.
            TableInfo2 columns = new TableInfo2();
            DataTypeMapper mapper = ((NativeConnection)(this.Connection)).fI();
            string separator = Settings.MI("PeriodsSeparator");

            bool primaryExists = false;
            // When the Oj test on docTypeField holds, the flavor-column requirement is already
            // met. Otherwise some column name must equal docTypeField exactly, case included.
            bool typeFieldExists = StringUtils.Oj(docTypeField);
            int ordinal = 0;
            foreach(SqlColumnDefinition column in createStatement.GetColumnDefinitions()) {
                if(column.IsKey) {
                    // A second key column is rejected at once, and the check after the loop
                    // requires at least one, so exactly one key remains. A key column marked
                    // unique is not rejected, because UNIQUE is checked only on non-key columns.
                    if(primaryExists) {
                        throw new CouchbaseException("Couchbase", "Couchbase does not support compound primary keys");
                    }
                    primaryExists = true;
                } else if(column.IsUnique) {
                    throw new CouchbaseException("Couchbase", "Couchbase does not support UNIQUE constraints");
                }

                if(!typeFieldExists && this.docTypeField.Equals(column.ColumnName)) {
                    typeFieldExists = true;
                }

                int colType = TypeCodeMapper.X(column.DataType);

                string length = null;
                string precisionText = null;
                string scaleText = null;
                // For type codes 7 and 21, the declared size and scale go to the mapper as
                // precision and scale; every other code passes the size as length. Example: code
                // 21 declared with size "10" and scale "2" gives precisionText "10" and scaleText
                // "2", with length left null.
                if(colType == 7 || colType == 21) {
                    precisionText = column.ColumnSize;
                    scaleText = column.Scale;
                } else {
                    length = column.ColumnSize;
                }
                int size, precision, scale;
                try {
                    // Size, precision and scale come back from the mapper's result. A
                    // CouchbaseException passes through, while any other failure becomes an error
                    // naming the column.
                    ResultDataType dataType = mapper.C(colType, length, precisionText, scaleText, column.IsKey);
                    size = dataType.ColumnSize;
                    precision = dataType.Precision;
                    scale = dataType.Scale;
                } catch(CouchbaseException jk) {
                    throw;
                } catch(System.Exception) {
                    throw new CouchbaseException("Couchbase", "Could not determine data type defaults for column " + column.ColumnName);
                }

                // The key column gets empty field and path entries. Every other column maps to a
                // field of its own name and to a path built from that name with the
                // PeriodsSeparator setting.
                ItemList<string> other = StringUtils.Rd(
                    CouchbaseContext.IsPrimaryKeyKey, (column.IsKey) ? "true" : "false",
                    CouchbaseContext.FieldKey, (column.IsKey) ? "" : column.ColumnName,
                    CouchbaseContext.PathSpecKey, (column.IsKey) ? "" : N1qlPathBuilder.BuildOpenMarkers(column.ColumnName, separator, false)
                );

                // The table name here is the full name from the statement, not the split bucket,
                // so it matches the name CreateMetadata registers.
                columns.e(
                    new ColumnInfo(
                        ordinal,
                        this.Connection.GetCatalogName(),
                        this.Connection.GetSchemaName(),
                        createStatement.GetTableName(),
                        column.ColumnName,
                        colType,
                        0,
                        size,
                        precision,
                        scale,
                        false,
                        false,
                        false,
                        column.IsNullable,
                        column.IsKey,
                        column.IsKey,
                        false,
                        "This column was created with a CREATE TABLE statement",
                        null,
                        other
                    )
                );
                ++ordinal;
            }
            // These checks run only after every column has been seen. A table without a key, or a
            // flavored table without its doc type column, therefore fails before Execute reaches
            // Provision.
            if(!primaryExists) {
                throw new CouchbaseException("Couchbase", "Cannot create table without a primary key");
            }
            if(!typeFieldExists) {
                throw new CouchbaseException("Couchbase", "Expected table to have flavor column named " + this.docTypeField + " but did not find it");
            }
            return columns;

        }

        /////////////////////
        //// Data Member ////
        /////////////////////
        private String bucket;
        /// <summary>
        /// Scope and collection stay null unless a three-part collection name was parsed, and they
        /// are passed to CreateTableSchema and read by CreateMetadata.
        /// </summary>
        private String scope;
        private String collection;
        /// <summary>
        /// Set only on the flavored path, along with flavorValue, which holds the text after the
        /// flavor separator.
        /// </summary>
        private String docTypeField;
        private string flavorValue;
        /// <summary>
        /// Set in Execute and read again by CreateMetadata, so CreateMetadata must not run first.
        /// </summary>
        private string mode;
        /// <summary>
        /// Null in attrs mode, where BuildColumns is never called.
        /// </summary>
        private EvdeFen.Sql.SqlCreateTableStatement createStatement;
    }

    /// <summary>
    /// Holds the location and flavor of a table created in attrs mode and renders them as option
    /// and attr text for its TableOptionsBase base. The header and footer are empty.
    /// </summary>
    internal sealed class CreateTableSchema : TableOptionsBase {
        ///////////////////
        //// Overrides ////
        ///////////////////
        private string separator;
        private string bucket;
        private string scope;
        private string collection;
        private string docTypeField;
        private string flavorValue;
        /// <summary>
        /// Collects one attr line per column while PopulateAttributes runs, and GetAttributes
        /// returns its text.
        /// </summary>
        private PathBuilder attributes;

        internal CreateTableSchema(string separator, string bucket, string scope, string collection, string docTypeField, string flavorValue) {
            this.separator = separator;
            this.bucket = bucket;
            this.scope = scope;
            this.collection = collection;
            this.docTypeField = docTypeField;
            this.flavorValue = flavorValue;
            attributes = new PathBuilder();
        }

        /// <summary>
        /// For each index below V(), takes the string array from B(index), using positions 0, 1 and
        /// 4 as name, type and key flag, and appends an attr line. Like BuildColumns, it requires
        /// exactly one key column. Unless the Oj test on docTypeField holds, it also requires a
        /// non-key column with that name.
        /// </summary>
        public void PopulateAttributes(QueryConnection connection) {
            // define table
            bez = connection;
            bool primaryExists = false;
            bool typeFieldExists = StringUtils.Oj(docTypeField);
            for(int index = 0; index < V(); index++) {
                string[] fields = B(index);
                bool key = StringUtils.nR(fields[4], false);
                string name = fields[0];
                string type = fields[1];
                if(key) {
                    if(primaryExists) {
                        throw new CouchbaseException("Couchbase", "Only one primary key allowed in CREATE TABLE statement");
                    }
                    primaryExists = true;
                    // A key attr sets key and iskey and leaves field and pathspec empty, matching
                    // the key entries BuildColumns makes. A key column is never compared with
                    // docTypeField.
                    attributes.Ml("  <attr name=\"").Ml(name).Ml("\" xs:type=\"").Ml(type).Ml("\" key=\"true\" other:iskey=\"true\"").Ml(" other:field=\"\" other:pathspec=\"\"").Ml(" desc=\"Generated by a CREATE TABLE statement\" /> \n");
                } else {
                    if(!typeFieldExists) {
                        typeFieldExists = name.Equals(docTypeField);
                    }
                    // Non-key columns get a field equal to their name and a path built with the
                    // separator passed to the constructor.
                    string pathSpec = N1qlPathBuilder.BuildOpenMarkers(name, separator, false);
                    attributes.Ml("  <attr name=\"").Ml(name).Ml("\" xs:type=\"").Ml(type).Ml("\" other:field=\"").Ml(name).Ml("\" other:pathspec=\"").Ml(pathSpec).Ml("\" desc=\"Generated by a CREATE TABLE statement\" />\n");
                }
            }
            if(!primaryExists) {
                throw new CouchbaseException("Couchbase", "All created tables must include a primary key");
            }
            if(!typeFieldExists) {
                throw new CouchbaseException("Couchbase", "To create a flavor table, the field " + docTypeField + " must be included");
            }

        }

        /// <summary>
        /// Example: docTypeField "docType" and flavorValue "invoice" give the expression `docType`
        /// = "invoice", which is URL-encoded into flavorexpr. When the Oj test on flavorValue
        /// holds, the expression is empty. Scope and collection attributes are added only when
        /// their Oj test fails.
        /// </summary>
        protected internal override string BuildOptions() {
            String expr;
            if(!StringUtils.Oj(this.flavorValue)) {
                expr = ClusterCommandBase.UrlEncode("`" + docTypeField + "` = \"" + this.flavorValue + "\"");
            } else {
                expr = "";
            }
            PathBuilder builder = new PathBuilder();
            builder.Ml("other:bucket=\"").Ml(bucket).Ml("\"");
            builder.Ml(" other:flavorexpr=\"").Ml(StringUtils.nI(expr, "")).Ml("\"");
            builder.Ml(" other:flavorvalue=\"").Ml(StringUtils.nI(this.flavorValue, "")).Ml("\"");
            builder.Ml(" other:childpath=\"\"");
            builder.Ml(" other:pathspec=\"\"");
            builder.Ml(" other:isarray=\"false\"");
            builder.Ml(" other:isexternal=\"false\"");
            if(!StringUtils.Oj(scope)) {
                builder.Ml(" other:scope=\"").Ml(scope).Ml("\"");
            }
            if(!StringUtils.Oj(collection)) {
                builder.Ml(" other:collection=\"").Ml(collection).Ml("\"");
            }
            String result = builder.ToString();
            return result;
        }

        protected internal override string GetAttributes() {
            string text = attributes.ToString();
            return text;
        }

        protected internal override string GetHeader() {
            string text = "";
            return text;
        }

        protected internal override string GetFooter(string name) {
            string text = "";
            return text;
        }
    }

    /// <summary>
    /// Creates the server objects behind a new table: the bucket, then the scope and collection
    /// when a collection was named, then the primary index. It remembers which objects it created
    /// itself so Rollback undoes only those. Every step writes its arguments into the shared
    /// settings object, so keys such as name are overwritten from step to step.
    /// </summary>
    internal sealed class TableProvisioner {
        private QueryConnection connection;
        private QueryOptions settings;
        private bool ifNotExists;

        private string bucket;
        private string scope;
        private string collection;
        private bool isFlavored;
        private bool bucketCreated;
        private bool scopeCreated;
        private bool collectionCreated;

        /// <summary>
        /// Collection constructor; isFlavored keeps its default of false.
        /// </summary>
        public TableProvisioner(QueryConnection connection, QueryOptions settings, string bucket, string scope, string collection, bool ifNotExists) {
            this.connection = connection;
            this.settings = settings;
            this.bucket = bucket;
            this.scope = scope;
            this.collection = collection;
            this.ifNotExists = ifNotExists;
        }

        /// <summary>
        /// Bucket-only constructor. Scope and collection are null, so Provision skips the scope and
        /// collection steps.
        /// </summary>
        public TableProvisioner(QueryConnection connection, QueryOptions settings, string bucket, bool isFlavored, bool ifNotExists) {
            this.connection = connection;
            this.settings = settings;
            this.bucket = bucket;
            this.scope = null;
            this.collection = null;
            this.isFlavored = isFlavored;
            this.ifNotExists = ifNotExists;
        }

        /// <summary>
        /// An exception whose message contains "already exists" is ignored and leaves bucketCreated
        /// false, so Rollback never drops a bucket this instance did not create.
        /// </summary>
        private void CreateBucket() { //createbucket
            try {
                this.settings.Rf("name", this.bucket);
                this.settings.Rf("authType", "NONE");
                this.settings.Rf("bucketType", "couchbase");
                this.settings.Rf("ramQuotaMB", this.settings.MI("CreateTableRamQuota"));
                this.connection.Tu(new CreateBucketCommand(), settings);
                bucketCreated = true;
            } catch(CouchbaseException e) {
                string e2 = StringUtils.mp(e);
                if (e2.Contains("already exists"))
                {
                    //do nothing
                } else {
                    throw;
                }
            }
        }

        private void DropBucket() { //undo createbucket
            this.settings.Rf("name", this.bucket);
            this.connection.Tu(new DeleteBucketCommand(), settings);
        }

        /// <summary>
        /// Same pattern as CreateBucket: an existing scope is accepted, and scopeCreated stays
        /// false.
        /// </summary>
        private void CreateScope() { // createscope
            try {
                this.settings.Rf("bucket", this.bucket);
                this.settings.Rf("name", this.scope);
                this.connection.Tu(new CreateScopeCommand(), settings);
                scopeCreated = true;
            } catch (CouchbaseException e) {
                string e2 = StringUtils.mp(e);
                if (e2.Contains("already exists"))
                {
                    //do nothing
                } else {
                    throw;
                }
            }
        }

        private void DropScope() { // undo createscope
            this.settings.Rf("bucket", this.bucket);
            this.settings.Rf("name", this.scope);
            this.connection.Tu(new ScopeDropCommand(), settings);
        }

        /// <summary>
        /// An existing collection is accepted; collectionCreated is set only when this call created
        /// it.
        /// </summary>
        private void CreateCollection() { // createcollection
            try {
                this.settings.Rf("bucket", this.bucket);
                this.settings.Rf("scope", this.scope);
                this.settings.Rf("name", this.collection);
                this.connection.Tu(new CreateCollectionCommand(), settings);
                collectionCreated = true;
            } catch (CouchbaseException e) {
                string e2 = StringUtils.mp(e);
                if (e2.Contains("already exists"))
                {
                    //do nothing
                } else {
                    throw;
                }
            }
        }

        private void DropCollection() { // undo createcollection
            this.settings.Rf("bucket", this.bucket);
            this.settings.Rf("scope", this.scope);
            this.settings.Rf("name", this.collection);
            this.connection.Tu(new CollectionDropCommand(), settings);
        }

        /// <summary>
        /// Sets the index keys, including an empty name, over whatever earlier steps left in
        /// settings. ScopeName and CollectionName are added only when they are non-null.
        /// </summary>
        private void CreatePrimaryIndex() { // create primary index
            this.settings.Rf("operationname", "ManageIndices");
            this.settings.Rf("BucketName", bucket);
            if(scope != null) {
                this.settings.Rf("ScopeName", scope);
            }
            if(collection != null) {
                this.settings.Rf("CollectionName", collection);
            }
            this.settings.Rf("Action", "create");
            this.settings.Rf("IsPrimary", "true");
            this.settings.Rf("name", "");
            // Allows five tries with the CreateTableSynchronizeDelay pause between them. With a
            // delay of 5000 ms, that is at most four pauses, or 20 seconds of waiting.
            int delay = StringUtils.ns(this.settings.MI("CreateTableSynchronizeDelay"), 5000);
            const int maxTries = 5;

            for(int i=0; i < maxTries; i++) {
                try {
                    this.connection.Tu(new CouchbaseProcedure(), this.settings);
                    return;
                } catch(CouchbaseException ex) {
                    // Any failure before the last try is retried after the delay, whatever its
                    // message, so only the fifth failure's message is examined below.
                    if(i < (maxTries - 1)) { //sleep and try again
                        System.Threading.Thread.Sleep(delay);
                        continue;
                    }
                    string message = StringUtils.mp(ex);
                    // On the last try, an existing index counts as success only for IF NOT EXISTS
                    // or flavored tables.
                    if ((ifNotExists || isFlavored) && message.Contains("already exists"))
                    {
                        //do nothing
                        return;
                    }
                    else if (message.Contains("Keyspace not found in CB datastore"))
                    {
                        // because of the way CB works, this error can appear from time to time when
                        // the index has actually been correctly created, so it is
                        // not indicative of an actual failure to create the index
                        continue;
                    } 
                    throw;
                }
            }
            // Reached after the final try takes the continue branch. The keyspace joins the quoted
            // bucket with the quoted scope and collection, when they are non-null, using dots.
            string keyspace = CouchbaseContext.Quote(bucket) + (scope != null ? "." + CouchbaseContext.Quote(scope) : "") + (collection != null ? "." + CouchbaseContext.Quote(collection) : "");
            throw new CouchbaseException("Couchbase", "Could not create index for " + keyspace + ". Indexer did not synchronize bucket within retry interval.");
        }
        
        /// <summary>
        /// This is the first server change, made after Execute has validated the columns. A scope
        /// needs its bucket and a collection needs its scope, hence this order.
        /// </summary>
        public void Provision() {
            CreateBucket();
            if(collection != null) {
                CreateScope();
                this.CreateCollection();
            }
            CreatePrimaryIndex();
        }
        
        /// <summary>
        /// Drops only the outermost object this instance created. Dropping a bucket also removes
        /// its scopes and collections, so a scope or collection is dropped only when the bucket
        /// already existed. Failures are swallowed so that the exception which caused the rollback
        /// reaches the caller.
        /// </summary>
        public void Rollback() { //partial undo
            try {
                if (collection != null)
                {
                    if (bucketCreated) {
                        DropBucket();
                    }
                    else if (scopeCreated) {
                        DropScope();
                    }
                    else if (collectionCreated) {
                        DropCollection();
                    }
                }
                else
                {
                    if (bucketCreated) {
                        DropBucket();
                    }
                }
            } catch (CouchbaseException ex) {
                //dontcare
            }
        }
    }
}
