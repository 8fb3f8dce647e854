using System;

namespace App.Cryptography
{
    internal class SchemaReadCommand : BatchUpdateHandler, ICommand
    {
        /// <summary>
        /// Reads through the GET request prepared below; the output format is JSON.
        /// </summary>
        public void Execute(IRequestContext context)
        {
            this.q(context);

            // Required method parameters
            base.U = true;
            // The MERGE goes with If-Match (the WHERE's Etag, else *): without it the service inserts a missing entity.
            base.i = true;

            this.csf = "json";

            String version = TableRequestHelper.GetServiceVersion(context);
            TableRequestHelper.PrepareRequest(this.csa, this.a, null, "GET", version);

            UpdateEntity(context);
        }
    }
}
