namespace Autofac.Core
{
    /// <summary>
    /// Interface for modules that encapsulate sets of related component
    /// registrations.
    /// </summary>
    internal interface IModule
    {
        /// <summary>
        /// Configure componentRegistry by building and registering one or more components 
        /// using API.
        /// </summary>
        /// <param name="componentRegistry">Registry that the module should use to register its 
        /// components.</param>
        void Configure(IComponentRegistry componentRegistry);
    }
}
