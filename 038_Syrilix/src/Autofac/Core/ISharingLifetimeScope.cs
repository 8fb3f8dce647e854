using System;

namespace Autofac.Core
{
    /// <summary>
    /// Instances created in the scope can be shared with child scopes and will be
    /// disposed when parent lifetime scopes are disposed.
    /// </summary>
    internal interface ISharingLifetimeScope : ILifetimeScope
    {
        /// <summary>
        /// Gets the root lifetime scope for this context.
        /// </summary>
        ISharingLifetimeScope RootLifetimeScope { get; }

        /// <summary>
        /// Gets the parent lifetime scope.
        /// </summary>
        /// <value>The parent lifetime scope, or null if this is the root scope.</value>
        ISharingLifetimeScope ParentLifetimeScope { get; }

        /// <summary>
        /// Gets the existing instance keyed by <paramref name="id"/> or if one does not exist, invokes <c>creator</c>
        /// to create it and adds it to the container.
        /// </summary>
        /// <param name="id">The identifier to return an instance for.</param>
        /// <param name="creator">The creator to get the value if one is not found.</param>
        /// <returns>The created value stored against <paramref name="id"/>.</returns>
        object GetOrCreateAndShare(Guid id, Func<object> creator);
    }
}
