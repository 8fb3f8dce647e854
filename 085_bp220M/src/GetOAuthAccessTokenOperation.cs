namespace bp220M
{


    /// <summary>
    /// Hands the request to ClientCredentialsTokenOperation to fetch a token.
    /// </summary>
    internal class GetOAuthAccessTokenOperation : IOperation
    {
        public void qT(OperationContext context)
        {
            context.sr(new ClientCredentialsTokenOperation(), context.HD());
        }

        public string qX()
        {
            string result = null;
            return result;
        }
    }
}
