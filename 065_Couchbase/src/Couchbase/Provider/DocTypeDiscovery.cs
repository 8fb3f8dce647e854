/*
 * Finds the distinct doc type values in a bucket, scope or collection. It selects the DocTypeField
 * setting over at most RowScanDepth rows in schema-plus-data mode and handles each returned row
 * itself. Schema rows set the field's type code. Each value not yet seen in the data rows becomes
 * a flavor expression and value on Context, followed by Context.Qz().
 */
using System;
using System.Data.Common;
using System.Runtime.Versioning;
using EvdeFen.Sql;

namespace Couchbase.Provider {
    //Handles the retrieval of bucket doctypes (flavors)
    internal class DocTypeDiscovery : CouchbaseContext, IRowHandler, IResultHandler {
        public string GetStatementText() {
            String d = "";
            return d;
        }

        public void Execute(QueryConnection connection) {
            Initialize(connection);
            this.RequireProperty("DiscoverDocTypes", "bucket");
            // house unique fields discovered here
            flavorsKnown = new KeyedDictionary<String, String>();
            string bucket = connection.Qu("bucket");
            string scope = Context.Qu("scope");
            string collection = Context.Qu("collection");
            docTypeField = Settings.MI("DocTypeField");
            // Starting type code, and one of the string codes in ProcessRow, so values are quoted
            // as strings unless a schema row reports another type.
            type = 16;
            string maxTransfer = Settings.MI("RowScanDepth");

            //Retrieve rows and process
            PathBuilder n = new PathBuilder();
            // The query has the form SELECT field FROM bucket[.scope][.collection] LIMIT n, with
            // each name passed through Quote.
            n.Ml("SELECT ");
            n.Ml(CouchbaseContext.Quote(docTypeField));
            n.Ml(" FROM ");
            n.Ml(CouchbaseContext.Quote(bucket));
            if(!StringUtils.Oj(scope)) {
                n.Ml(".").Ml(CouchbaseContext.Quote(scope));
            }
            if(!StringUtils.Oj(collection)) {
                n.Ml(".").Ml(CouchbaseContext.Quote(collection));
            }
            n.Ml(" LIMIT ");
            n.Ml(maxTransfer);
            Settings.Rf("mode", "schema,data");
            Settings.Rf("query", n.ToString());
            TransactionManager.AddTransactionDefaults(Settings);

            //Issue query
            ResultCollector collector = new ResultCollector();
            connection.Hn(collector, Settings, this);
        }

        private string docTypeField;
        private int type;
        private KeyedDictionary<String, String> flavorsKnown;

        public void ProcessRow(QueryOptions row) {
            //only will see column if is schema, data
            bool isSchema = StringUtils.nR(row.MI("@isschema"), false);
            if(isSchema) {
                //browse the column name until we find the type field, then
                //assign type
                string columnName = row.MI("ColumnName");
                if(columnName.Equals(this.docTypeField)) {
                    type = TypeCodeMapper.X(row.MI("DataTypeName"));
                }
            } else { //data row
                string flavor = row.MI(this.docTypeField);
                if(!StringUtils.Oj(flavor)) {
                    // flavorsKnown remembers each value, so a value found in many rows is emitted
                    // once.
                    if(!flavorsKnown.ContainsKey(flavor)) {
                        flavorsKnown.L(flavor, flavor);
                        bool stringTypes = type == 16 || type == 1 || type == 6 || type == 17 || type == 5;
                        String match;
                        if(stringTypes) {
                            // String values are single-quoted with embedded quotes doubled, so
                            // O'Brien becomes 'O''Brien'. Other types are written bare, and the
                            // match is URL-encoded before it is stored.
                            match = CouchbaseContext.Quote(docTypeField) + " = '" + flavor.Replace("'", "''") + "'";
                        } else {
                            match = CouchbaseContext.Quote(docTypeField) + " = " + flavor;
                        }
                        Context.TQ(CouchbaseContext.FlavorExprKey, ClusterCommandBase.UrlEncode(match));
                        Context.TQ(CouchbaseContext.FlavorValueKey, flavor);
                        Context.Qz();
                    }
                }
            }
        }
    }
}
