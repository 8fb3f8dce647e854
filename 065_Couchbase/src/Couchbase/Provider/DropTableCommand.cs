/*
 * Drops the table named by a parsed DROP statement. Without collection support, the name is taken
 * as a bucket and deleted. With collection support, SchemaCache resolves it to bucket, scope and
 * collection, and either the collection or, for a bucket-only table, the whole bucket is dropped.
 */
using System;
using System.Data.Common;
using System.Runtime.Versioning;
using EvdeFen.Sql;

namespace Couchbase.Provider {
    //Handles table deletion
    internal class DropTableCommand : CouchbaseContext, IResultHandler {
        public string GetStatementText() {
            String m = "";
            return m;
        }

        public void Execute(QueryConnection connection) {
            Initialize(connection);
            this.a("DropTable", ExecutionMode.e);
            SqlParser parser = (SqlParser)connection.QA("query");
            EvdeFen.Sql.SqlDropStatement drop = parser.GetDrop();

            // A query without a DROP statement returns without changing anything.
            if (drop == null)
            {
                return;
            }

            if (ServerSupportsCollections) {
                deleteCollectionsWithBucket = StringUtils.nR (Settings.MI ("DeleteCollectionsWithBucket"), false);
                this.DropKeyspace (drop.GetTableName ());
                return;
            }
            Settings.Rf("name", drop.GetTableName());
            connection.Tu(new DeleteBucketCommand(), Settings);
        }

        private void DropKeyspace(String tableName) {
            SchemaCache cache = new SchemaCache(IsAnalytics, Connection.GetLogger());
            cache.LoadTableFromRequest(Context, tableName);
            string bucket = cache.GetDataverse(tableName);
            string scope = cache.GetScope(tableName);
            string collection = cache.GetCollection(tableName);

            // When the Oj test on collection holds, the table maps to its bucket. Unless
            // DeleteCollectionsWithBucket is set, any row in system:keyspaces for that bucket
            // blocks the drop.
            if(StringUtils.Oj(collection)) {
                if(!deleteCollectionsWithBucket) { // if we aren't deleting collections, we must check if there are any
                    String query = "SELECT * FROM system:keyspaces WHERE `bucket` = " + StringUtils.Mn(bucket, true);
                    Settings.Rf("mode", "data");
                    Settings.Rf("query", query);
                    Settings.Rf("CouchbaseService", "N1QL");
                    TransactionManager.AddTransactionDefaults(Settings);
                    QueryOptions[] rows = Context.Tv(new ResultCollector(), Settings);
                    if(rows.Length > 0) {
                        throw new CouchbaseException("Couchbase", "Cannot delete this table because its bucket contains non-default collections");
                    }
                }
                Settings.Rf("name", bucket);
                Context.Tu(new DeleteBucketCommand(), Settings);
            } else {
                Settings.Rf("bucket", bucket);
                Settings.Rf("scope", scope);
                Settings.Rf("name", collection);
                Context.Tu(new CollectionDropCommand(), Settings);
            }
        }

        /// <summary>
        /// Set from DeleteCollectionsWithBucket in Execute before DropKeyspace reads it.
        /// </summary>
        internal bool deleteCollectionsWithBucket = false;
    }
}
