namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>
    /// XML namespaces of the stored connection definitions and synchronization histories.
    /// </summary>
    internal static class Const
    {
        public const string NamespaceCloudConnections = "http://www.schemas.example/schemas/cloudConnections";

        public const string NamespaceSynchronizationHistory = "http://www.schemas.example/schemas/synchronizationHistory";
    }
}
