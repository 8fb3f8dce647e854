/*
 * Lists the tables of a storage account one page at a time. The first Execute call prepares the
 * shared request once: it signs the request, adds the JSON accept header and saves the base url,
 * then sets initialized. Each call then runs PopulateTables. During that call,
 * ProcessTableDefinition reads the continuation header from the first row it gets and fills in
 * each row's href. When a next table name was found, Execute rewrites the url with it and calls
 * itself for the following page.
 */
using System;

namespace App.Cryptography
{
    /// <summary>
    /// Lists the tables available for a Windows Azure Storage instance.
    /// </summary>
    internal class ListTablesCommand : TableSchemaLoader, ICommand
    {
        public void Execute(IRequestContext context)
        {
            if (!this.initialized)
            {
                this.q(context);

                // Required method parameters
                String version = TableRequestHelper.GetServiceVersion(context);
                TableRequestHelper.PrepareRequest(this.csa, ((FeedQueryBase)this).a, "Tables", "GET", version);
                TableRequestHelper.SetJsonAcceptHeader(((FeedQueryBase)this).a);

                // The base url is saved so that every later page adds its NextTableName to the
                // same address, not to a url that already carries an earlier token.
                this.tablesUrl = ((FeedQueryBase)this).a.QS("url");

                this.initialized = true;
            }

            try
            {
                context.Qr().Pi(true);
                this.PopulateTables(context);
            }
            catch (MirorelException ex)
            {
                String exceptMsg = ex.YH();
                // The hint about the Tables property is added only for the unauthorized-request
                // message combined with the SharedAccessSignature and Tables checks here. Any
                // other failure is thrown again unchanged.
                if (exceptMsg.Contains("This request is not authorized to perform this operation.") && !((FeedQueryBase)this).e.GetConnectionProperty("SharedAccessSignature").lp() && ((FeedQueryBase)this).e.GetConnectionProperty("Tables").lp())
                {
                    throw new MirorelException("ListTables", "The request was not authorized. You may need to set the Tables connection property. " + ex.L(), ex);
                }
                else
                {
                    throw ex;
                }
            }

            if (!this.nextTableName.lp())
            {
                this.checkContinuation = true;
                // For example, token T1 turns the saved url into that url plus ?NextTableName=T1.
                // nextTableName is cleared before the call, so a page that sets no new token ends
                // the recursion.
                String url = this.tablesUrl + "?NextTableName=" + this.nextTableName;
                this.nextTableName = null;
                ((FeedQueryBase)this).a.FP("url", url);
                this.Execute(this.csa);
            }
        }

        public override void ProcessTableDefinition(BatchRequestItem request)
        {
            // Only the first row of each page is checked, because the flag is reset after that row
            // and set again only before the next page is requested. The header loop counts from 1
            // up to the count from Qw, and the first matching header wins.
            if (this.checkContinuation)
            {
                // Handle the next page token.
                int count = request.Qw("odata:header_name");
                bool found = false;
                for (int i = 1; i <= count; i++)
                {
                    String headerName = request.FQ("odata:header_name", i);
                    if (headerName.vw("x-ms-continuation-NextTableName"))
                    {
                        this.nextTableName = request.FQ("odata:header_value", i);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    this.nextTableName = null;
                }
                this.checkContinuation = false;
            }

            if (!request.QS("name").lp())
            {
                // Each row that has a name gets an href made of the backend's base url followed by
                // that name.
                request.FP("href", TableRequestHelper.BuildBaseUrl(((FeedQueryBase)this).a, ((EvdeFen.Sql.IDataConnection)this.csa.Qe("connection")).GetConnectionProperty("backend")) + request.QS("name"));
            }

            base.ProcessTableDefinition(request);
        }

        /// <summary>
        /// Starts true so that the header of the very first page is read as well.
        /// </summary>
        private bool checkContinuation = true;
        private bool initialized = false;

        private string nextTableName;
        private string tablesUrl;

    }
}
