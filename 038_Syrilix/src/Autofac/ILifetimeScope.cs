using System;
using Autofac.Core;

namespace Autofac
{
    /// <summary>
    /// Defines the basic behaviour of lifetime scoped containers.
    /// </summary>
    internal interface ILifetimeScope : IComponentContext, IDisposable
    {
        /// <summary>
        /// Start a new lifetime scope using the configuration provided.
        /// </summary>
        /// <returns>A lifetime scope.</returns>
        ILifetimeScope BeginLifetimeScope();

        /// <summary>
        /// Start a new lifetime scope using the configuration provided.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>A lifetime scope.</returns>
        ILifetimeScope BeginLifetimeScope(object tag);

        /// <summary>
        /// Start a new lifetime scope using the configuration provided.
        /// </summary>
        /// <param name="configurationAction">Action on a <see cref="ContainerBuilder"/> that adds
        /// component registration mechanisms the enclosed scope will use to
        /// resolve dependencies.</param>
        /// <returns>A lifetime scope.</returns>
        ILifetimeScope BeginLifetimeScope(Action<ContainerBuilder> configurationAction);

        /// <summary>
        /// Start a new lifetime scope using the configuration provided.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="configurationAction">Action on a <see cref="ContainerBuilder"/> that adds
        /// component registration mechanisms the enclosed scope will use to
        /// resolve dependencies.</param>
        /// <returns>A lifetime scope.</returns>
        ILifetimeScope BeginLifetimeScope(object tag, Action<ContainerBuilder> configurationAction);

        /// <summary>
        /// A disposer associated with this <see cref="ILifetimeScope"/>.
        /// Instances can be associated with it manually if required.
        /// </summary>
        IDisposer Disposer { get; }

        /// <summary>
        /// Gets the tag applied to the lifetime scope.
        /// </summary>
        /// <value>The tag.</value>
        object Tag { get; }

        /// <summary>
        /// Fired when a new scope based on the current scope is beginning.
        /// </summary>
        event EventHandler<Autofac.Core.Lifetime.LifetimeScopeBeginningEventArgs> ChildLifetimeScopeBeginning;

        /// <summary>
        /// Fired when this scope is ending.
        /// </summary>
        event EventHandler<Autofac.Core.Lifetime.LifetimeScopeEndingEventArgs> CurrentScopeEnding;

        /// <summary>
        /// Fired when a resolve operation is beginning in this scope.
        /// </summary>
        event EventHandler<Core.Resolving.ResolveOperationBeginningEventArgs> ResolveOperationBeginning;
    }
}
