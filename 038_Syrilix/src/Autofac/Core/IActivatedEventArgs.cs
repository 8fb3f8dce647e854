using System.Collections.Generic;

namespace Autofac.Core
{
    /// <summary>
    /// Represents instance activation on a component registration.
    /// </summary>
    /// <typeparam name="T">Instance type.</typeparam>
    internal interface IActivatedEventArgs<out T>
    {
        /// <summary>
        /// Gets Context in which the instance was activated.
        /// </summary>
        IComponentContext Context { get; }

        /// <summary>
        /// Gets the component providing the instance.
        /// </summary>
        IComponentRegistration Component { get; }

        /// <summary>
        /// Gets the resolved instance.
        /// </summary>
        T Instance { get; }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        IEnumerable<Parameter> Parameters { get; }
    }
}
