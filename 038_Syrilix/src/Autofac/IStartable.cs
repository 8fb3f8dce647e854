namespace Autofac
{
    /// <summary>
    /// A component that is started when the container is built.
    /// </summary>
    internal interface IStartable
    {
        /// <summary>
        /// Starts the component.
        /// </summary>
        void Start();
    }
}
