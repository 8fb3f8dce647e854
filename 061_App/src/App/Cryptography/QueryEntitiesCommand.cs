/*
 * Sets up a paged entity query against one table and hands it to BuildFeedRequest. Execute first
 * sets the inherited feed options, with 1000 as the page limit. It then signs the request through
 * TableRequestHelper.PrepareRequest with a null path and sets the base url. Next it matches the
 * entity set name against the Tables connection property and registers the two continuation
 * response headers. All of this must be done before BuildFeedRequest is called.
 */
using System;
using System.Security;

namespace App.Cryptography
{
    internal class QueryEntitiesCommand : ODataQueryBuilder, ICommand
    {
        public void Execute(IRequestContext context)
        {
            this.q(context);

            this.csf = "json";
            PageLimit = 1000;

            i = true;
            csv = false;
            UseSkip = false;

            U = true;

            if (!((FeedQueryBase)this).e.GetConnectionProperty("backend").lp() && ((FeedQueryBase)this).e.GetConnectionProperty("backend").vw("CosmosDB"))
            {
                this.a.FP("odataversion", "3.0");
            }

            String version = TableRequestHelper.GetServiceVersion(context);

            TableRequestHelper.PrepareRequest(this.csa, this.a, null, "GET", version);

            this.s(TableRequestHelper.BuildBaseUrl(this.a, ((EvdeFen.Sql.IDataConnection)context.Qe("connection")).GetConnectionProperty("backend")));

            if (!((FeedQueryBase)this).e.GetConnectionProperty("Tables").lp())
            {
                EvdeFen.Sql.SqlParser sql = (EvdeFen.Sql.SqlParser)context.Qe("query");
                // EntitySetName starts as the table named in the parsed query. It is replaced by
                // the first entry of the Tables list that vw matches, so the name sent is the
                // entry as configured.
                EntitySetName = sql.GetSelect().GetTable().GetName();

                string[] tables = ((FeedQueryBase)this).e.GetConnectionProperty("Tables").Nq(true);
                foreach (string table in tables)
                {
                    if (table.vw(this.EntitySetName))
                    {
                        this.EntitySetName = table;
                        break;
                    }
                }
            }

            this.UseServerPaging = true;
            this.a.FP("addHeadersToOutput", "true");
            this.a.FP("pagination:type", "responseheader");
            // Each name# and value# pair links an output name to a response header. The two pairs
            // carry the next partition key and the next row key that responseheader pagination
            // needs for the following page.
            this.a.FP("responseheader:name#", "NextPartitionKey");
            this.a.FP("responseheader:value#", "x-ms-continuation-nextpartitionkey");
            this.a.FP("responseheader:name#", "NextRowKey");
            this.a.FP("responseheader:value#", "x-ms-continuation-nextrowkey");

            this.Options = new TableQueryOptionsBuilder();

            BuildFeedRequest(context);
            
            return ;
        }
    }
}
