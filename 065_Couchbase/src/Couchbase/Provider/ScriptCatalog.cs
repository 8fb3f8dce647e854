/*
 * Holds a fixed set of XML script texts for Couchbase tables and procedures, built once in the
 * static constructor and grouped by connection name in the static catalogs table. Each script is
 * passed to L under its upper-cased object name plus ".RSD" or ".MIROREL", and the whole group is
 * then passed to catalogs under "COUCHBASE". ForConnection or ForCouchbase produce an instance
 * whose scripts field points at one group. GetScript, HasScript and GetScriptNames then read only
 * that instance's group, so a caller must obtain an instance through those factories before any
 * lookup can succeed.
 */
using System;
namespace Couchbase.Provider
{
    /// <summary>
    /// Works on two levels: the static catalogs table is keyed by connection name, and each
    /// instance holds one per-connection table keyed by script name.
    /// </summary>
    internal class ScriptCatalog
    {
        /// <summary>
        /// Private, so the static factories are the only way to create an instance, and every
        /// instance gets its scripts set up by ForConnection.
        /// </summary>
        private ScriptCatalog()
        {
        }
        /// <summary>
        /// Builds the shared table once per AppDomain before any instance exists. Keys join the
        /// object name with ".RSD" for tables or ".MIROREL" for procedures, so the same name can be
        /// used once as a table and once as a procedure. They are written in upper case because
        /// GetScript upper-cases the name it is given, and a mixed-case key here could never be
        /// found.
        /// </summary>
        static ScriptCatalog()
        {
            // Outer table keyed by upper-cased connection name, whose values are the
            // per-connection script tables built below.
            catalogs = new KeyedDictionary<string, KeyedDictionary<string, string>>();
            // Collects every Couchbase script before it is passed to catalogs at the end of this
            // constructor.
            KeyedDictionary<string, string> couchbaseScripts = new KeyedDictionary<string, string>();
            // Table: SYS_CONNECT
            string sysConnect = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"Sys_Connect\" desc=\"This is a system table that allows you to test a connection.\">" +
                   "  </api:info>" +
                   "  <api:call op=\"couchbaseadoTestConnection\">" +
                   "    <api:push />" +
                   "  </api:call>" +
                   "</api:script>";
            // The connection-test script declares no inputs and wraps couchbaseadoTestConnection
            // in a call whose result is pushed as is.
            couchbaseScripts.L("SYS_CONNECT" + ".RSD", sysConnect);
            // Table: SYS_DATA
            string sysData = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"Sys_Data\" desc=\"This is a system table that provides data from Couchbase. Normally you do not use this table directly. It is used when you access data from Couchbase tables.\">" +
                   "    <input name=\"*\" desc=\"Input varies depending on the table.\" />" +
                   "  </api:info>" +
                   "  <api:push op=\"couchbaseadoExecuteRequest\" input=\"_input\" />" +
                   "</api:script>";
            // The wildcard input name "*" lets any column name through, and input="_input" hands
            // the whole input set to couchbaseadoExecuteRequest.
            couchbaseScripts.L("SYS_DATA" + ".RSD", sysData);
            // Table: SYS_INDEXES
            string sysIndexes = "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
                   "  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">" +
                   "    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />" +
                   "    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />" +
                   "    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />" +
                   "    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />" +
                   "    <attr name=\"TableName\"                    desc=\"The name of the table.\" />" +
                   "    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>" +
                   "    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />" +
                   "    <attr name=\"Type\"                         desc=\"The type of the column.\" />" +
                   "    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />" +
                   "        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />" +
                   "  </mirorel:info>" +
                   "  <mirorel:push op=\"coreListIndexes\" />" +
                   "</mirorel:script>";
            // Uses the mirorel prefix and the core op coreListIndexes rather than a couchbaseado
            // op, and takes TableName as its only input.
            couchbaseScripts.L("SYS_INDEXES" + ".RSD", sysIndexes);
            // Table: SYS_TABLECOLUMNS
            string sysTableColumns = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"Sys_TableColumns\" desc=\"This is a system table that provides data from Couchbase. Normally you do not use this table directly. It is used when you list columns from Couchbase.\">" +
                   "    <input name=\"*\"         desc=\"Input varies depending on the table.\" />" +
                   "    <input name=\"TableName\" desc=\"The name of the table.\" />" +
                   "  </api:info>" +
                   "  <api:push op=\"couchbaseadoListColumns\" input=\"_input\" />" +
                   "</api:script>";
            // Declares TableName next to the wildcard input, so a caller can name the table
            // explicitly while other inputs still pass through _input to couchbaseadoListColumns.
            couchbaseScripts.L("SYS_TABLECOLUMNS" + ".RSD", sysTableColumns);
            // Table: SYS_TABLES
            string sysTables = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"Sys_Tables\" desc=\"This is a system table that provides data from Couchbase. Normally you do not use this table directly. It is used when you list tables from Couchbase.\">" +
                   "    <input name=\"*\" desc=\"Input varies depending on the table.\" />" +
                   "  </api:info>" +
                   "  <api:script method=\"GET\">" +
                   "    <api:push op=\"couchbaseadoListTables\" input=\"_input\" />" +
                   "  </api:script>" +
                   "  <api:script method=\"POST\">" +
                   "    <api:set attr=\"mode\" value=\"statement\" />" +
                   "    <api:push op=\"couchbaseadoCreateTable\" />" +
                   "  </api:script>" +
                   "  <api:script method=\"DELETE\">" +
                   "    <api:push op=\"couchbaseadoDropTable\" />" +
                   "  </api:script>" +
                   "</api:script>";
            // One script serves three verbs through nested method blocks: GET lists tables, POST
            // sets mode to "statement" before couchbaseadoCreateTable, and DELETE calls
            // couchbaseadoDropTable. CREATEUSERTABLE below drives the same create op with mode
            // "attrs", so within these strings the mode value is what separates the two ways of
            // creating a table.
            couchbaseScripts.L("SYS_TABLES" + ".RSD", sysTables);
            // Table: SYS_TRANSACTION
            string sysTransaction = "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
                   "  <mirorel:info title=\"sys_transaction\" description=\"This is a system table that implements transaction support.\">" +
                   "    <input  name=\"Verb\"                         desc=\"The transaction action to execute.\" />" +
                   "    <input  name=\"IsolationLevel\"               desc=\"The isolation level to write.\" />" +
                   "    <attr   name=\"AutoCommit\"                   desc=\"The autocommit value to read or write.\" />" +
                   "  </mirorel:info>" +
                   "  <mirorel:push op=\"couchbaseadoExecuteTransaction\" />" +
                   "</mirorel:script>";
            // Verb and IsolationLevel are inputs only, while AutoCommit is an attr, so it is the
            // one value here declared for both reading and writing.
            couchbaseScripts.L("SYS_TRANSACTION" + ".RSD", sysTransaction);
            // Procedure: ADDDOCUMENT
            string addDocument = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"AddDocument\" desc=\"Upsert entire JSON documents to Couchbase as-is.\">" +
                   "    <input  name=\"BucketName\"   required=\"true\" desc=\"The bucket to insert the document into.\" />" +
                   "    <input  name=\"SourceTable\"                  desc=\"The name of the temp table containing ID and Document columns. Required if no ID is specified.\" />" +
                   "    <input  name=\"ID\"                           desc=\"The primary key to insert the document under. Required if no SourceTable is specified.\" />" +
                   "    <input  name=\"Document\"                     desc=\"The JSON text of the document to insert. Required if not SourceTable is specified.\" />" +
                   "    <output name=\"RowsAffected\"                 desc=\"The number of rows successfully updated\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"AddDocument\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // ADDDOCUMENT sets operationname to "AddDocument" before calling the shared
            // couchbaseadoExecuteOperation op, and the procedures below that use that op differ
            // inside their strings only by this value and their declared parameters. Only
            // BucketName is marked required; the SourceTable versus ID plus Document choice is
            // stated in the descriptions and is not checked by this class.
            couchbaseScripts.L("ADDDOCUMENT" + ".MIROREL", addDocument);
            // Procedure: CREATEBUCKET
            string createBucket = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"CreateBucket\" desc=\"Creates a new bucket in CouchBase.\">" +
                   "    <input  name=\"name\"                        required=\"true\"  desc=\"The name of the bucket to create.\" />" +
                   "    <input  name=\"authType\"                    required=\"true\"  desc=\"The type of authentication to use can be sasl or none.\" />" +
                   "    <input  name=\"bucketType\"                  required=\"true\"  desc=\"The type of the bucket, can be memcached or couchbase.\" />" +
                   "    <input  name=\"evictionPolicy\"              required=\"false\" desc=\"What to evict from the cache if the bucket is full, can be fullEviction or valueOnly \" />" +
                   "    <input  name=\"flushEnabled\"                required=\"false\" desc=\"Enables or disables flush all support, can be 0 or 1.\" />" +
                   "    <input  name=\"parallelDBAndViewCompaction\" required=\"false\" desc=\"Enables simultaneous compactions of the database and the views, can be true or false.\" />" +
                   "    <input  name=\"proxyPort\"                   required=\"false\" desc=\"The proxy port, must be unused, required if authorization is not SASL.\" />" +
                   "    <input  name=\"ramQuotaMB\"                  required=\"true\"  desc=\"The amount of RAM to allocate to the bucket, in megabytes.\" />" +
                   "    <input  name=\"replicaIndex\"                required=\"false\" desc=\"Enables or disables replicate indexes, can be 1 or 0.\" />" +
                   "    <input  name=\"replicaNumber\"               required=\"false\" desc=\"A number between 0 and 3, specifies number of replicas.\" />" +
                   "    <input  name=\"saslPassword\"                required=\"false\" desc=\"SASL password, may be provided if the authentication type is SASL.\" />" +
                   "    <input  name=\"threadsNumber\"               required=\"false\" desc=\"A number between 2 and 8, specifies number of concurrent readers/writers.\" />" +
                   "    <input  name=\"compressionMode\"             required=\"false\" desc=\"Either Off (no compression), Passive (documents inserted compressed stay comressed) or Active (server can compress any document). On Couchbase Enterprise, Passive is the default.\" />" +
                   "    <input  name=\"conflictResolutionType\"      required=\"false\" desc=\"How the server will resolve conflicts between cluster nodes. Either lww (timestamp-based resolution) or seqno (revision ID-based resolution). Defaults to seqno on Couchbase Enterprise.\" />" +
                   "    <output name=\"Success\"                                      desc=\"Whether or not the bucket was successfully created.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"CreateBucket\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // Of the fourteen inputs, only name, authType, bucketType and ramQuotaMB carry
            // required="true". Ranges such as 0 to 3 for replicaNumber or 2 to 8 for threadsNumber
            // exist only as description text and nothing in this class checks them.
            couchbaseScripts.L("CREATEBUCKET" + ".MIROREL", createBucket);
            // Procedure: CREATECOLLECTION
            string createCollection = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"CreateCollection\" desc=\"Creates a collection under an existing scope\">" +
                   "    <input  name=\"bucket\"    required=\"true\"                desc=\"The name of the bucket containing the collection.\" />" +
                   "    <input  name=\"scope\"     required=\"true\"                desc=\"The name of the scope containing the collection.\" />" +
                   "    <input  name=\"name\"      required=\"true\"                desc=\"The name of the collection to create.\" />" +
                   "    <output name=\"Success\"                   xs:type=\"bool\" desc=\"Whether or not the collection was successfully created.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"CreateCollection\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // Needs all three of bucket, scope and name, and types its Success output as bool,
            // unlike CREATEBUCKET whose Success carries no type.
            couchbaseScripts.L("CREATECOLLECTION" + ".MIROREL", createCollection);
            // Procedure: CREATESCHEMA
            string createSchema = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"CreateSchema\" desc=\"Creates a schema definition of a table in Couchbase. Results may change depending of the value of FlattenObjects, FlattenArrays, and TypeDetectionScheme.\">" +
                   "    <input  name=\"TableName\" required=\"true\" desc=\"The name of the table.\" />" +
                   "    <input  name=\"FileName\"                  desc=\"The full file path and name of the schema to generate, required if the location connection property is not set. Ex : 'C:\\\\Users\\\\User\\\\Desktop\\\\SmartSheet\\\\sheet.rsd'\" />" +
                   "    <input  name=\"Overwrite\"                 desc=\"Will delete any existing schema file for this table.\" />" +
                   "    <output name=\"result\"                    desc=\"Whether or not the schema was successfully built.\" />" +
                   "  </api:info>" +
                   "  <api:call op=\"couchbaseadoCreateSchema\">" +
                   "    <api:push />" +
                   "  </api:call>" +
                   "</api:script>";
            // Calls couchbaseadoCreateSchema directly without setting operationname. In the
            // FileName example each "\\\\" in the C# literal becomes two backslash characters in
            // the script text, so the stored example reads C:\\Users\\... with doubled separators.
            couchbaseScripts.L("CREATESCHEMA" + ".MIROREL", createSchema);
            // Procedure: CREATESCOPE
            string createScope = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"CreateScope\" desc=\"Creates a scope under an existing bucket\">" +
                   "    <input  name=\"bucket\"    required=\"true\"                desc=\"The name of the bucket containing the scope.\" />" +
                   "    <input  name=\"name\"      required=\"true\"                desc=\"The name of the scope to create.\" />" +
                   "    <output name=\"Success\"                   xs:type=\"bool\" desc=\"Whether or not the scope was successfully created.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"CreateScope\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // Same call pattern as CREATECOLLECTION but with only bucket and name, since a scope
            // sits directly under a bucket.
            couchbaseScripts.L("CREATESCOPE" + ".MIROREL", createScope);
            // Procedure: CREATEUSERTABLE
            string createUserTable = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"CreateUserTable\" desc=\"An internal operation used when GenerateSchemaFiles=OnCreate\">" +
                   "    <input  name=\"CreateNotExist\"        desc=\"Whether an existing table is an error or not\" />" +
                   "    <input  name=\"TableName\"             desc=\"The name of the table to create\" />" +
                   "    <input  name=\"ColumnNames#\"          desc=\"For each column, its name\" />" +
                   "    <input  name=\"ColumnDataTypes#\"      desc=\"For each column, its type\" />" +
                   "    <input  name=\"ColumnSizes#\"          desc=\"For each column, its size (ignored)\" />" +
                   "    <input  name=\"ColumnScales#\"         desc=\"For each column, its scale (ignored)\" />" +
                   "    <input  name=\"ColumnIsNulls#\"        desc=\"For each column, whether it allows NULLs (ignored)\" />" +
                   "    <input  name=\"ColumnDefaults#\"       desc=\"For each column, its default value (ignored)\" />" +
                   "    <input  name=\"Location\"              desc=\"Where the schema file is generated\" />" +
                   "    <output name=\"AffectedTables\"        desc=\"The number of tables created, either 0 or 1\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"mode\" value=\"attrs\" />" +
                   "  <api:push op=\"couchbaseadoCreateTable\" />" +
                   "</api:script>";
            // Inputs ending in "#" describe one value per column, with the "#" standing in for the
            // position. No input is marked required, and the script sets mode to "attrs" before
            // pushing from couchbaseadoCreateTable.
            couchbaseScripts.L("CREATEUSERTABLE" + ".MIROREL", createUserTable);
            // Procedure: DELETEBUCKET
            string deleteBucket = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"DeleteBucket\" desc=\"Deletes a bucket (and all its collections and scopes, where supported)\">" +
                   "    <input  name=\"name\"    required=\"true\"                desc=\"The name of the bucket to delete.\" />" +
                   "    <output name=\"Success\"                 xs:type=\"bool\" desc=\"Whether or not the bucket was successfully deleted.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"DeleteBucket\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // Takes a single required name and reports a bool Success through the shared operation
            // op.
            couchbaseScripts.L("DELETEBUCKET" + ".MIROREL", deleteBucket);
            // Procedure: DELETECOLLECTION
            string deleteCollection = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"DeleteCollection\" desc=\"Deletes a collection (Couchbase 7 and up)\">" +
                   "    <input  name=\"bucket\"    required=\"true\"                desc=\"The name of the bucket containing the collection.\" />" +
                   "    <input  name=\"scope\"     required=\"true\"                desc=\"The name of the scope containing the collection.\" />" +
                   "    <input  name=\"name\"      required=\"true\"                desc=\"The name of the collection to delete.\" />" +
                   "    <output name=\"Success\"                   xs:type=\"bool\" desc=\"Whether or not the collection was successfully deleted.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"DeleteCollection\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // Mirrors CREATECOLLECTION input for input, so the operationname value
            // "DeleteCollection" is the only thing in the text that picks delete over create.
            couchbaseScripts.L("DELETECOLLECTION" + ".MIROREL", deleteCollection);
            // Procedure: DELETESCOPE
            string deleteScope = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"DeleteScope\" desc=\"Deletes a scope and all its collections (Couchbase 7 and up)\">" +
                   "    <input  name=\"bucket\"    required=\"true\"                desc=\"The name of the bucket containing the scope.\" />" +
                   "    <input  name=\"name\"      required=\"true\"                desc=\"The name of the scope to delete.\" />" +
                   "    <output name=\"Success\"                   xs:type=\"bool\" desc=\"Whether or not the scope was successfully deleted.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"DeleteScope\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // Mirrors CREATESCOPE with operationname "DeleteScope".
            couchbaseScripts.L("DELETESCOPE" + ".MIROREL", deleteScope);
            // Procedure: FLUSHBUCKET
            string flushBucket = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"FlushBucket\" desc=\"Removes all documents from a bucket in Couchbase.\">" +
                   "    <input  name=\"name\"    required=\"true\"                desc=\"The name of the bucket to delete. Flush must be enabled on this bucket.\" />" +
                   "    <output name=\"Success\"                 xs:type=\"bool\" desc=\"Whether or not the bucket was successfully flushed.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"FlushBucket\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // Uses the same single name input as DELETEBUCKET; only operationname "FlushBucket"
            // separates the two scripts.
            couchbaseScripts.L("FLUSHBUCKET" + ".MIROREL", flushBucket);
            // Procedure: LISTINDICES
            string listIndices = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"ListIndices\" desc=\"Lists all indices available in Couchbase\">" +
                   "    <output name=\"id\"           desc=\"The unique index ID\" />" +
                   "    <output name=\"datastore_id\" desc=\"The server hosting the indexed bucket\" />" +
                   "    <output name=\"namespace_id\" desc=\"The pool hosting the indexed bucket\" />" +
                   "    <output name=\"bucket_id\"    desc=\"The bucket the index applies to if the index applies to a collection (Couchbase 7 and up). NULL otherwise.\" />" +
                   "    <output name=\"scope_id\"     desc=\"The scope the index applies to if the index applies to a collection (Couchbase 7 and up). NULL otherwise.\" />" +
                   "    <output name=\"keyspace_id\"  desc=\"The collection the index applies to, if the index applis to a collection (Couchbase 7 and up). The bucket the index applies to otherwise.\" />" +
                   "    <output name=\"index_key\"    desc=\"A list of keys participating in the index\" />" +
                   "    <output name=\"condition\"    desc=\"The N1QL filter that the index applies to\" />" +
                   "    <output name=\"is_primary\"   desc=\"Whether the index is on the primary key\" />" +
                   "    <output name=\"name\"         desc=\"The name of the index\" />" +
                   "    <output name=\"state\"        desc=\"Whether the index is available\" />" +
                   "    <output name=\"using\"        desc=\"Whether the index is backed by GSI or a view\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"ListIndices\" />" +
                   "  <api:push op=\"couchbaseadoExecuteOperation\" />" +
                   "</api:script>";
            // The only operationname procedure here that pushes straight from
            // couchbaseadoExecuteOperation instead of calling it with out="toout", and it declares
            // outputs but no inputs.
            couchbaseScripts.L("LISTINDICES" + ".MIROREL", listIndices);
            // Procedure: MANAGEINDICES
            string manageIndices = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">" +
                   "  <api:info title=\"ManageIndices\" desc=\"Creates/Drops an index in a target bucket in Couchbase.\">" +
                   "    <input  name=\"BucketName\"       required=\"true\"  desc=\"The target bucket to create or drop the the index from.\" />" +
                   "    <input  name=\"ScopeName\"        required=\"false\" desc=\"The target scope to create or drop the index from (Couchbase 7 and up)\" />" +
                   "    <input  name=\"CollectionName\"   required=\"false\" desc=\"The target collection to create or drop the index from (Couchbase 7 and up)\" />" +
                   "    <input  name=\"Action\"           required=\"true\"  desc=\"Specifies which action to perform on the index, can be Create or Drop.\" />" +
                   "    <input  name=\"Expressions\"      required=\"false\" desc=\"A list of expressions or functions, encoded as JSON, that the index will be based off of. At least one is required if IsPrimary is set to false and the action is Create.\" />" +
                   "    <input  name=\"Name\"             required=\"false\" desc=\"The name of the index to create or drop, required if IsPrimary is set to false.\" />" +
                   "    <input  name=\"IsPrimary\"        required=\"false\" desc=\"Specifies wether the index should be a primary index.\"                                                                                                    default=\"true\" />" +
                   "    <input  name=\"Filters\"          required=\"false\" desc=\"A list of filters, encoded as JSON, to apply on the index.\" />" +
                   "    <input  name=\"IndexType\"        required=\"false\" desc=\"The type of index to create, can be GSI or View, only used if the action is Create.\"                                                                      default=\"GSI\" />" +
                   "    <input  name=\"ViewName\"         required=\"false\" desc=\"Deprecated, included for compatibility only. Does nothing.\" />" +
                   "    <input  name=\"Nodes\"            required=\"false\" desc=\"A list, encoded as JSON, of nodes to contain the index, must contain the port. Only used if the action is Create.\" />" +
                   "    <input  name=\"NumReplica\"       required=\"false\" desc=\"How many replicas to create among the index nodes in the cluster.\" />" +
                   "    <output name=\"Success\"                           desc=\"Whether or not the index was successfully created or dropped.\" />" +
                   "  </api:info>" +
                   "  <api:set attr=\"operationname\" value=\"ManageIndices\" />" +
                   "  <api:call op=\"couchbaseadoExecuteOperation\" out=\"toout\">" +
                   "    <api:push item=\"toout\" />" +
                   "  </api:call>" +
                   "</api:script>";
            // BucketName and Action are the only required inputs. IsPrimary defaults to "true" and
            // IndexType to "GSI" through default attributes in the script, so a create with
            // neither given asks for a primary GSI index.
            couchbaseScripts.L("MANAGEINDICES" + ".MIROREL", manageIndices);
            // SystemProcedure: SYS_ACTIVATELICENSE
            string sysActivateLicense = "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
                   "  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">" +
                   "    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>" +
                   "    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
                   "  </mirorel:info>" +
                   "  <mirorel:push op=\"coreInstallLicense\"/>" +
                   "</mirorel:script>";
            // Marked hidden and shares coreInstallLicense with SYS_INSTALLTRIALLICENSE; the two
            // differ only in their declared inputs, ProductKey here versus Name and Email there.
            couchbaseScripts.L("SYS_ACTIVATELICENSE" + ".MIROREL", sysActivateLicense);
            // SystemProcedure: SYS_CLEARMETADATACACHE
            string sysClearMetadataCache = "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
                   "  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">" +
                   "    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />" +
                   "    <input name=\"Name\" desc=\"The table or procedure name.\"/>" +
                   "  </mirorel:info>" +
                   "  <mirorel:push op=\"coreClearMetadataCache\"/>" +
                   "</mirorel:script>";
            // CacheType lists its allowed values in a values attribute, All, Tables, Views,
            // TableColumns, Procedures and ProcedureParameters, and Name narrows the clear to one
            // object.
            couchbaseScripts.L("SYS_CLEARMETADATACACHE" + ".MIROREL", sysClearMetadataCache);
            // SystemProcedure: SYS_INSTALLTRIALLICENSE
            string sysInstallTrialLicense = "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
                   "  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">" +
                   "    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>" +
                   "    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>" +
                   "    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
                   "  </mirorel:info>" +
                   "  <mirorel:push op=\"coreInstallLicense\"/>" +
                   "</mirorel:script>";
            // Three required inputs, all passed to the same coreInstallLicense op used for
            // product-key activation.
            couchbaseScripts.L("SYS_INSTALLTRIALLICENSE" + ".MIROREL", sysInstallTrialLicense);
            // SystemTable: SYS_EXTENSIONCOLUMNS
            string sysExtensionColumns = "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
                   "  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">" +
                   "    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />" +
                   "  </mirorel:info>" +
                   "</mirorel:script>";
            // Has no push or call at all, only an info block marked internal that defines the
            // NextPageToken column with a column size of 255. It is keyed with ".RSD" because it
            // is a table, even though it is added after the procedures.
            couchbaseScripts.L("SYS_EXTENSIONCOLUMNS" + ".RSD", sysExtensionColumns);

            // "Couchbase".ToUpper() yields "COUCHBASE", the same key ForConnection builds when
            // ForCouchbase passes "Couchbase".
            catalogs.L("Couchbase".ToUpper(), couchbaseScripts);
        }
        /// <summary>
        /// Looks a name up in this instance's scripts and returns null for a null or empty name or
        /// when the key is absent. The name must include the suffix: "sys_tables.rsd" becomes
        /// "SYS_TABLES.RSD" and matches, while "sys_tables" becomes "SYS_TABLES" and returns null.
        /// </summary>
        public string GetScript(string name)
        {
            // Stays null on every path that does not reach the lookup, which is what HasScript
            // relies on.
            string script = null;
            // Guards ToUpperInvariant, which would throw on null, and makes an empty name end at
            // null without a lookup.
            if (!String.IsNullOrEmpty(name))
            {
                // Upper-casing makes the lookup case-insensitive as long as the stored keys are
                // upper case, for example "AddDocument.Mirorel" becomes "ADDDOCUMENT.MIROREL".
                string key = name.ToUpperInvariant();
                // Checking ContainsKey before calling L keeps an absent key on the null path
                // instead of reading it directly.
                if (scripts.ContainsKey(key))
                {
                    script = scripts.L(key);
                }
            }
            // A single return point, so every failed case reaches the caller as null and never as
            // an exception.
            return script;
        }
        /// <summary>
        /// Reports presence by asking GetScript, so it follows the same rules: null or empty names
        /// and names without the ".RSD" or ".MIROREL" suffix give false.
        /// </summary>
        public Boolean HasScript(string name)
        {
            // Compares with null instead of checking emptiness, so any non-null script text counts
            // as found.
            Boolean found = GetScript(name) != null;
            return found;
        }
        /// <summary>
        /// Returns an array filled from the instance's script table in the order its KeyIterator
        /// gives.
        /// </summary>
        public string[] GetScriptNames()
        {

            string[] result;
            // The iterator comes from this instance's scripts only, so a catalog built for an
            // unknown connection name lists nothing from the Couchbase group.
            KeyIterator iterator = scripts.V();
            // The array length is taken from scripts.s() before the loop, and the loop writes one
            // slot for each item the iterator gives.
            string[] names = new string[scripts.s()];
            // Next free slot in names, and after the loop it is the number of slots written.
            int num =0;
			// Keeps going while Ml() returns true; the first false ends the loop.
			while (iterator.Ml()) {
				// Each item from MW() is cast to string, so an item of another type would throw
				// InvalidCastException here.
				names[num++] = (string)iterator.MW();
			}
			result = names;
            return result;
        }
        /// <summary>
        /// Shortcut that passes the fixed name "Couchbase", which ToUpper turns into the
        /// "COUCHBASE" key set up in the static constructor.
        /// </summary>
        public static ScriptCatalog ForCouchbase()
        {
            // Delegates so that case handling and the fallback for a missing key live only in
            // ForConnection.
            ScriptCatalog catalog = ForConnection("Couchbase");
            return catalog;
        }
        /// <summary>
        /// Creates a new instance each time and attaches the script table stored for the connection
        /// name. When the name has no entry, the instance keeps the empty table from the field
        /// initializer, so every GetScript call on it returns null.
        /// </summary>
        public static ScriptCatalog ForConnection(string name)
        {
            // Uses ToUpper, the same call used when the Couchbase group was added, so "couchbase",
            // "Couchbase" and "COUCHBASE" all reach that key. A null name throws
            // NullReferenceException at this call.
            string key = name.ToUpper();
            // Built before the lookup so that a catalog comes back even when no connection
            // matches.
            ScriptCatalog catalog = new ScriptCatalog();
            // Checking first keeps an unknown connection name from reaching L and leaves the
            // default table in place.
            if (catalogs.ContainsKey(key))
            {
                // Replaces the empty default table with the one stored under this connection name.
                catalog.scripts = catalogs.L(key);
            }
            // Never null: callers get either the matched group or an instance with the empty
            // default table.
            return catalog;
        }
        /// <summary>
        /// Filled only by the static constructor; the factories read it and never change it.
        /// </summary>
        private static KeyedDictionary<string, KeyedDictionary<string, string>> catalogs;
        /// <summary>
        /// Starts as a new empty table so an instance from an unmatched connection name still has a
        /// non-null table for GetScript, HasScript and GetScriptNames.
        /// </summary>
        private KeyedDictionary<string, string> scripts = new KeyedDictionary<string, string>();
    }
}
