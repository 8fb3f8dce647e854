namespace Autofac.Core.Activators.Reflection
{
    /// <summary>
    /// Selects which constructor to use to construct an object.
    /// </summary>
    internal interface IConstructorSelector
    {
        /// <summary>
        /// Select the constructor to use to intialise the object.
        /// </summary>
        /// <param name="constructorBindings">Available constructor bindings.</param>
        /// <returns>The selected, bound constructor (or null if none are suitable).</returns>
        ConstructorParameterBinding SelectConstructorBinding(ConstructorParameterBinding[] constructorBindings);
    }
}
