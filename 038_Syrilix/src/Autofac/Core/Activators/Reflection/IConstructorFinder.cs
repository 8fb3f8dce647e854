using System;
using System.Reflection;

namespace Autofac.Core.Activators.Reflection
{
    /// <summary>
    /// Enumerates the constructors that can be used to build the specified type.
    /// </summary>
    internal interface IConstructorFinder
    {
        /// <summary>
        /// Find the constructors from which to choose when building the specified type.
        /// </summary>
        /// <param name="targetType">Type that will be built.</param>
        /// <returns>Available constructors.</returns>
        ConstructorInfo[] FindConstructors(Type targetType);
    }
}
