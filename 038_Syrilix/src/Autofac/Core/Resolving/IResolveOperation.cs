using System;
using System.Collections.Generic;

namespace Autofac.Core.Resolving
{
    /// <summary>
    /// Coordinates multiple providers that take part in resolving an instance
    /// by delegating control between them and disposing contexts.
    /// </summary>
    /// <remarks>Not intnded to be implemented by external classes.</remarks>
    internal interface IResolveOperation
    {
        /// <summary>
        /// Gets or creates an instance.
        /// </summary>
        /// <param name="currentOperationScope">The current operation scope.</param>
        /// <param name="registration">The registration.</param>
        /// <param name="parameters">The parameters.</param>
        object GetOrCreateInstance(ISharingLifetimeScope currentOperationScope, IComponentRegistration registration, IEnumerable<Parameter> parameters);

        /// <summary>
        /// Event raised when the operation is in the process of ending and before
        /// any components are disposed.
        /// </summary>
        event EventHandler<ResolveOperationEndingEventArgs> CurrentOperationEnding;

        /// <summary>
        /// Event raised when an instance lookup is beginning.
        /// </summary>
        event EventHandler<InstanceLookupBeginningEventArgs> InstanceLookupBeginning;
    }
}
