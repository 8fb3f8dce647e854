using System;
using System.Collections.Generic;

namespace Autofac.Core
{
    /// <summary>
    /// Represents the registration of some set of services with component
    /// creation logic, ownership, scope, and metadata.
    /// </summary>
    internal interface IComponentRegistration : IDisposable
    {
        /// <summary>
        /// Gets an identifier for the service that is unique to the component.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the activator used for this component registration.
        /// </summary>
        /// <value>The activator.</value>
        IInstanceActivator Activator { get; }

        /// <summary>
        /// Gets the lifetime scope associated with this registration.
        /// </summary>
        /// <value>The registrations lifetime scope.</value>
        IComponentLifetime Lifetime { get; }

        /// <summary>
        /// Gets the instance sharing preference.
        /// </summary>
        InstanceSharing Sharing { get; }

        /// <summary>
        /// Gets the instance ownership preference.
        /// </summary>
        InstanceOwnership Ownership { get; }

        /// <summary>
        /// Gets the services provided by this component.
        /// </summary>
        /// <value>The services.</value>
        IEnumerable<Service> Services { get; }

        /// <summary>
        /// Metadata associated with the registration.
        /// </summary>
        IDictionary<string, object> Metadata { get; }

        /// <summary>
        /// Event raised when the instance is being prepared.
        /// </summary>
        event EventHandler<PreparingEventArgs> Preparing;

        /// <summary>
        /// Called by the container when an instance is being prepared to participate
        /// in the dependency graph.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parameters">The parameters.</param>
        void RaisePreparing(IComponentContext context, ref IEnumerable<Parameter> parameters);

        /// <summary>
        /// Event raised before the instance is activated.
        /// </summary>
        event EventHandler<ActivatingEventArgs<object>> Activating;

        /// <summary>
        /// Called by the container just prior to activation.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="instance">The instance.</param>
        void RaiseActivating(IComponentContext context, IEnumerable<Parameter> parameters, ref object instance);

        /// <summary>
        /// Event raised when the instance is activated.
        /// </summary>
        event EventHandler<ActivatedEventArgs<object>> Activated;

        /// <summary>
        /// Called by the container just after activation.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="instance">The instance.</param>
        void RaiseActivated(IComponentContext context, IEnumerable<Parameter> parameters, object instance);

        /// <summary>
        /// Gets the target registration.
        /// </summary>
        /// <value>
        /// The target registration.
        /// </value>
        IComponentRegistration Target { get; }
    }
}
