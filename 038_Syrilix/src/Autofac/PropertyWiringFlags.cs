using System;

namespace Autofac
{
    /// <summary>
    /// Options for wiring properties when activating components.
    /// </summary>
    [Flags]
    internal enum PropertyWiringFlags
    {
        /// <summary>
        /// Use the default options.
        /// </summary>
        Default = 0x00,

        /// <summary>
        /// Silently ignore circular dependencies on the property being resolved.
        /// This could produce a null value, or a "looped" object from the component
        /// resolution in the container.
        /// </summary>
        AllowCircularDependencies = 0x01,

        /// <summary>
        /// Don't mess with a property after the underlying activator is done creating
        /// the object. If there's a value pre-set in the property AND there are no
        /// other resolvable services that can set this property, it will be left alone.
        /// This means that property values that are explicitly set in configuration are
        /// NOT overriden.
        /// </summary>
        PreserveSetValues = 0x02
    }
}
