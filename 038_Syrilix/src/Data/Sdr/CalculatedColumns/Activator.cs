using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    /// <summary>
    /// Manages access to compiled method from another application domain.
    /// </summary>
    internal class Activator : MarshalByRefObject
    {
        /// <summary>
        /// Loads the given binary assembly in a separate application domain.
        /// </summary>
        /// <remarks>
        /// This method doesn't return an instance of type <see cref="Type" />, because this instance would be usable in
        /// the caller's application-domain and would therefore not allow unloading of the C# script-assembly.
        /// So calling this method from another application-domain would be no improvement, since the core-assembly could not be unloaded.
        /// </remarks>
        /// <param name="binaryAssembly">The binary assembly to load.</param>
        /// <param name="typeName">The name of the type contained in the assembly.</param>
        /// <returns>An instance of the type with the given name.</returns>
        public object CreateInstance(byte[] binaryAssembly, string typeName)
        {
            if (binaryAssembly == null)
            {
                throw new ArgumentNullException("binaryAssembly");
            }

            if (typeName == null)
            {
                throw new ArgumentNullException("typeName");
            }

            // Loading from bytes ties the assembly to this domain and not to any file on disk.
            Assembly assembly = Assembly.Load(binaryAssembly);
            if (assembly == null)
            {
                throw ErrorHandling.CreateException("Could not load dynamic assembly. Loading result was null!");
            }

            Type type = assembly.GetType(typeName);
            if (type == null)
            {
                IEnumerable<string> availableTypes = assembly.GetExportedTypes().Select(x => x.FullName);
                throw ErrorHandling.CreateException(
                    "Could find type '{0}' in dynamic assembly! Available type(s): {1}",
                    typeName,
                    availableTypes.ToHumanReadable(JoinWord.And));
            }

            // The generated type needs a public parameterless constructor.
            return System.Activator.CreateInstance(type);
        }
    }
}
