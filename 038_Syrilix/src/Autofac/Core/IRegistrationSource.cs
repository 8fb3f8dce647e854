using System;
using System.Collections.Generic;

namespace Autofac.Core
{
    /// <summary>
    /// Bundles together logic that can retrieve or create registrations for
    /// services. Used to support lambdas, collection interfaces, and wildcards
    /// as resolvable services.
    /// </summary>
    internal interface IRegistrationSource
    {
        /// <summary>
        /// Retrieve registrations for an unregistered service, to be used
        /// by the container.
        /// </summary>
        /// <param name="service">The service that was requested.</param>
        /// <param name="registrationAccessor">A function that will return existing registrations for a service.</param>
        /// <returns>Registrations providing the service.</returns>
        IEnumerable<IComponentRegistration> RegistrationsFor(Service service, Func<Service, IEnumerable<IComponentRegistration>> registrationAccessor);

        /// <summary>
        /// Gets a value indicating whether <see langword="this"/> source is an adapter for other registrations.
        /// If true, RegistrationsFor(service) will be called only if the service has other, non-adapting
        /// registrations.
        /// </summary>
        bool IsAdapterForIndividualComponents { get; }
    }
}
