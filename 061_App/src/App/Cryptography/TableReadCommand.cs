/*
 * Prepares a GET with JSON output and no path, then calls ExecuteDelete; PrepareRequest switches
 * the method to DELETE when the SQL statement is a DELETE.
 */
namespace App.Cryptography
{
    internal class TableReadCommand : DeleteOperation, ICommand
    {
        public void Execute(IRequestContext response)
        {
            this.q(response);

            // Required method parameters
            base.U = true;

            this.csf = "json";

            string version = TableRequestHelper.GetServiceVersion(response);
            TableRequestHelper.PrepareRequest(this.csa, this.a, null, "GET", version);
            ExecuteDelete(response);
        }
    }
}
