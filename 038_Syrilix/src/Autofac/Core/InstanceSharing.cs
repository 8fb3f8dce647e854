namespace Autofac.Core
{
    /// <summary>
    /// Describes whether or not the instances of a registration should
    /// share a single location for storage.
    /// </summary>
    internal enum InstanceSharing
    {
        /// <summary>
        /// Don't share instances - each instance supplied from the registration
        /// is retrieved from its own store.
        /// </summary>
        None,

        /// <summary>
        /// Share instances - components will be called on to provide instances
        /// a single time in the lifetime scope.
        /// </summary>
        Shared
    }
}
