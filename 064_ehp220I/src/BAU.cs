namespace ehp220I {
    using EvdeFen.ADO;

    /// <summary>
    /// Gets an access token with the BAP app.
    /// </summary>
    class BAU : AccessTokenHandler {
        public override void kZ(OperationContext operation) {
            b(operation, new BAP());
        }
    }
}
