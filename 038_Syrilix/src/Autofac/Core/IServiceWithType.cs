using System;

namespace Autofac.Core
{
    /// <summary>
    /// A service that provides information about the type of object it refers to.
    /// </summary>
    internal interface IServiceWithType
    {
        /// <summary>
        /// The type of object referred to by the service.
        /// </summary>
        Type ServiceType { get; }

        /// <summary>
        /// Create a service that refers to a different <see cref="Type"/> than the original.
        /// </summary>
        /// <param name="newType">The new service type.</param>
        /// <returns>Equivalent service permitting specification of different <see cref="Type"/>.</returns>
        Service ChangeType(Type newType);
    }
}
