namespace ehp220I {
    using EvdeFen.ADO;

    /// <summary>
    /// Gets an access token with the AccountEndpointOAuthApp app.
    /// </summary>
    class GetOAuthAccessTokenOperation : AccessTokenHandler {
        public override void kZ(OperationContext operation) {
            b(operation, new AccountEndpointOAuthApp());
        }
    }
}
