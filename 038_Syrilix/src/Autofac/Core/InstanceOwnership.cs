namespace Autofac.Core
{
    /// <summary>
    /// Describes whether the container or some other entity is responsible for
    /// disposal of instances.
    /// </summary>
    internal enum InstanceOwnership
    {
        /// <summary>
        /// Owned by an external entity - never attempt to dispose instances.
        /// </summary>
        ExternallyOwned,

        /// <summary>
        /// Owned by the lifetime scope, which will take the responsibility
        /// for disposal when it itself ends.
        /// </summary>
        OwnedByLifetimeScope
    }
}
