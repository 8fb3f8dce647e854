using System;
using System.Collections.Generic;

namespace Autofac.Core
{
    /// <summary>
    /// Creates instances given a context and dependencies.
    /// </summary>
    internal interface IInstanceActivator : IDisposable
    {
        /// <summary>
        /// Create an instance using the parameters provided.
        /// </summary>
        /// <param name="context">The context into which the instance should be activated.</param>
        /// <param name="parameters">Parameters for the instance.</param>
        /// <returns>The new instance.</returns>
        object ActivateInstance(IComponentContext context, IEnumerable<Parameter> parameters);

        /// <summary>
        /// Gets the most specific type that the created instances are known to be castable to.
        /// </summary>
        /// <value>The limit type.</value>
        Type LimitType { get; }
    }
}
