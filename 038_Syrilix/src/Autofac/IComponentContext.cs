using System.Collections.Generic;
using Autofac.Core;

namespace Autofac
{
    /// <summary>
    /// Provides component creation services within a scope.
    /// </summary>
    internal interface IComponentContext
    {
        /// <summary>
        /// Resolve an instance of the provided registration within the context.
        /// </summary>
        /// <param name="registration">The registration.</param>
        /// <param name="parameters">Parameters for the instance.</param>
        /// <returns>The component instance.</returns>
        /// <exception cref="DependencyResolutionException">
        /// Thrown when a component or one of its dependencies cannot be resolved.
        /// </exception>
        object ResolveComponent(IComponentRegistration registration, IEnumerable<Parameter> parameters);

        /// <summary>
        /// The component registry for this context.
        /// </summary>
        IComponentRegistry ComponentRegistry { get; }
    }
}
