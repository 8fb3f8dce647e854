/*
 * Prepares a GET with JSON output and no path, so the url is the service base alone, then hands
 * off to ExecuteInsert.
 */
namespace App.Cryptography
{
    internal class EntityListCommand : InsertOperation, ICommand
    {
        public void Execute(IRequestContext response)
        {
            ((FeedQueryBase)this).q(response);

            this.csf = "json";

            string version = TableRequestHelper.GetServiceVersion(response);
            TableRequestHelper.PrepareRequest(this.csa, this.a, null, "GET", version);

            ExecuteInsert(response);
        }
    }
}
