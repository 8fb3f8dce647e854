using System;

namespace Autofac.Builder
{
    /// <summary>
    /// Options for building containers.
    /// </summary>
    [Flags]
    internal enum ContainerBuildOptions
    {
        /// <summary>
        /// No options.
        /// </summary>
        None = 0,

        /// <summary>
        /// Same as <see cref="None"/>.
        /// </summary>
        Default = 0x00,

        /// <summary>
        /// When building a container, prevent the set of default modules from running.
        /// </summary>
        ExcludeDefaultModules = 0x02,

        /// <summary>
        /// When building a container, don't start all Startable components.
        /// </summary>
        IgnoreStartableComponents = 0x04
    }
}
