namespace ehp220I {
    using EvdeFen.ADO;

    /// <summary>
    /// Builds the authorization URL with the BAP app.
    /// </summary>
    class BAx : AuthorizationUrlBuilder {
        public override void kZ(OperationContext operation) {
            this.i(operation, new BAP());
        }
    }
}
