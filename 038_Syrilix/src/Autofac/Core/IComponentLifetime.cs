namespace Autofac.Core
{
    /// <summary>
    /// Determine how instances are scoped during resolution.
    /// </summary>
    internal interface IComponentLifetime
    {
        /// <summary>
        /// Find the scope that instances should be directed to.
        /// </summary>
        /// <param name="mostNestedVisibleScope"> The most deeply nested visible scope. The component may
        /// elect to track an instance in a shallower scope than this.</param>
        /// <returns>A lifetime scope.</returns>
        /// <remarks>
        /// Making this decision is typically a matter of either returning the
        /// <paramref name="mostNestedVisibleScope"/> or its root.
        /// </remarks>
        ISharingLifetimeScope FindScope(ISharingLifetimeScope mostNestedVisibleScope);
    }
}
