namespace ehp220I {
    using EvdeFen.ADO;

    /// <summary>
    /// Builds the authorization URL with the AccountEndpointOAuthApp app.
    /// </summary>
    class GetOAuthAuthorizationUrlOperation : AuthorizationUrlBuilder {
        public override void kZ(OperationContext operation) {
            this.i(operation, new AccountEndpointOAuthApp());
        }
    }
}
