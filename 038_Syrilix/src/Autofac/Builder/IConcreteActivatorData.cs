using Autofac.Core;

namespace Autofac.Builder
{
    /// <summary>
    /// Describes the instance activator data when using the concrete activator.
    /// </summary>
    internal interface IConcreteActivatorData
    {
        /// <summary>
        /// Gets the activator.
        /// </summary>
        /// <value>The activator.</value>
        IInstanceActivator Activator { get; }
    }
}
