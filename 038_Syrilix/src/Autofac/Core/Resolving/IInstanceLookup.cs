using System;
using System.Collections.Generic;

namespace Autofac.Core.Resolving
{
    /// <summary>
    /// Represents the process of finding a component during a resolve operation.
    /// </summary>
    internal interface IInstanceLookup
    {
        /// <summary>
        /// Gets the component registration.
        /// </summary>
        /// <value>The component registration.</value>
        IComponentRegistration ComponentRegistration { get; }

        /// <summary>
        /// Gets the activation scope.
        /// </summary>
        /// <value>The activation scope.</value>
        ILifetimeScope ActivationScope { get; }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        IEnumerable<Parameter> Parameters { get; }

        /// <summary>
        /// Raised while lookup is ending.
        /// </summary>
        event EventHandler<InstanceLookupEndingEventArgs> InstanceLookupEnding;

        /// <summary>
        /// Raised when the instance completion process is beginning.
        /// </summary>
        event EventHandler<InstanceLookupCompletionBeginningEventArgs> CompletionBeginning;

        /// <summary>
        /// Raised when the instance completion process is ending.
        /// </summary>
        event EventHandler<InstanceLookupCompletionEndingEventArgs> CompletionEnding;
    }
}
