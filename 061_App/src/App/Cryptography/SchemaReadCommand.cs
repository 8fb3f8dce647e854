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

            this.csf = "json";

            String version = TableRequestHelper.GetServiceVersion(context);
            TableRequestHelper.PrepareRequest(this.csa, this.a, null, "GET", version);

            UpdateEntity(context);
        }
    }
}
