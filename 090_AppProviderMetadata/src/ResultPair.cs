/*
 * Carries one command group and its reply buffer from a scan job to the cursor.
 */
namespace App.ProviderMetadata
{
    internal sealed class ResultPair
    {
        public QueryGroup Context;
        public ReadBuffer Result;

        public ResultPair(QueryGroup context, ReadBuffer result)
        {
            Result = result;
            Context = context;
        }
    }
}
