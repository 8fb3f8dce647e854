namespace Autofac.Features.GeneratedFactories
{
    /// <summary>
    /// Determines how the parameters of a generated factory are mapped to the constructor parameters.
    /// </summary>
    internal enum ParameterMapping
    {
        /// <summary>
        /// Chooses the mapping adaptively.
        /// </summary>
        Adaptive = 0,

        /// <summary>
        /// Maps parameters by name.
        /// </summary>
        ByName = 1,

        /// <summary>
        /// Maps parameters by type.
        /// </summary>
        ByType = 2,

        /// <summary>
        /// Maps parameters by position.
        /// </summary>
        ByPosition = 3
    }
}
