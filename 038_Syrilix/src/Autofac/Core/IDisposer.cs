using System;

namespace Autofac.Core
{
    /// <summary>
    /// Disposes lifetime-scoped instances that were not registered as externally owned.
    /// </summary>
    /// <remarks>There is one instance of this class per lifetime scope.</remarks>
    internal interface IDisposer : IDisposable
    {
        /// <summary>
        /// Add an instance for disposal with the disposer.
        /// </summary>
        /// <param name="instance">The disposable instance to attach to the scope.</param>
        void AddInstanceForDisposal(IDisposable instance);
    }
}
