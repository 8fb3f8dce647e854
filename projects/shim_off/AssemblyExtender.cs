using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
    /// <summary>
    /// Provides extensions for the <see cref="Assembly" /> class.
    /// </summary>
    internal static class AssemblyExtender
    {
        /// <summary>
        /// Dictionary containing mapping between multiple assembly name + type names and the actual types, in order to not query the assembly more than necessary.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<Type>> _typeCache = new Dictionary<string, IEnumerable<Type>>();

        /// <summary>
        /// Cache containing text content of embedded resources per assembly.
        /// </summary>
        private static readonly Cache<Assembly, string, string> _resourceCache = new Cache<Assembly, string, string>(RetrieveEmbeddedStringResource);

        /// <summary>
        /// Retrieves the embedded string resource as string for the specified assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="name">The name of the embedded resource within the assembly.</param>
        /// <returns>The string representation of the text content from the embedded resource.</returns>
        private static string RetrieveEmbeddedStringResource(Assembly assembly, string name)
        {
            // The stream comes from the first manifest resource whose name ends with or equals the
            // given name, so two resources sharing that suffix resolve to whichever the assembly
            // lists first.
            using (Stream stream = assembly.ReadEmbeddedResource(name))
            using (var reader = new StreamReader(stream))
            {
                // The reader uses its default encoding detection, and the whole text is held in
                // memory and cached for the life of the process.
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns the text content of an embedded text resource file within the given <see cref="Assembly" /> of the specified filename.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="name">The name of the embedded resource.</param>
        /// <returns>
        /// A <see cref="String" /> containing the text content of the embedded resource.
        /// </returns>
        public static string ReadEmbeddedStringResource(this Assembly assembly, string name)
        {
            // Results are cached per assembly and name, so a resource is read from the manifest at
            // most once through this path, and later calls return the same text.
            return _resourceCache.Get(assembly, name);
        }

        /// <summary>
        /// Returns the names of all embedded resources within the given <see cref="Assembly" /> which match the given <paramref name="prefix" />.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="prefix">The prefix to search for.</param>
        /// <returns>
        /// An <see cref="IEnumerable{String}" /> containing all matching resource names within the <see cref="Assembly" />.
        /// </returns>
        public static IEnumerable<string> GetEmbeddedResourceNames(this Assembly assembly, string prefix)
        {
            // The match is case-insensitive under the current culture, so which names match can
            // depend on the thread culture; an empty prefix matches every resource.
            return assembly.GetManifestResourceNames().Where(x => x.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns a <see cref="Stream"/> containing the the embedded file contents of the resource of the provided name.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="name">The name of the resource to read.</param>
        /// <returns>
        /// A <see cref="Stream"/> containing the file contents.
        /// </returns>
        /// <exception cref="InvalidResourceNameException">If the resource cannot be found .</exception>
        public static Stream ReadEmbeddedResource(this Assembly assembly, string name)
        {
            ErrorHandling.CheckForNull(nameof(name), name);

            // A null name has already thrown, so this branch only rejects the empty string.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentOutOfRangeException(nameof(name), Syrilix_Common_Texts.EmptyResourceNameErrorMessage);
            }

            // The assembly is checked only after the name, so when both are invalid the name error
            // is reported.
            ErrorHandling.CheckForNull(nameof(assembly), assembly);

            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                // Suffix matching lets callers pass a short name instead of the fully qualified
                // manifest name that includes the default namespace and folders.
                if (PathUtility.Property.EndsWithOrEqual(resourceName, name))
                {
                    return assembly.GetManifestResourceStream(resourceName);
                }
            }

            // Reached when no manifest name ends with the requested name, including when the
            // assembly has no resources at all.
            throw ErrorHandling.CreateException<InvalidResourceNameException>(Syrilix_Common_Texts.InvalidResourceNameErrorMessage, name, assembly.FullName);
        }

        /// <summary>
        /// Returns the type reference to the explicit type name. Errors if multiple types are found or parameters are invalid.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>
        /// The matching Type, or <c>null</c> if none found.
        /// </returns>
        public static Type TryFindType(this Assembly assembly, string typeName)
        {
            List<Type> types = assembly.FindTypes(typeName).ToList();

            // Returning null here means "not found", whereas more than one match throws, so
            // callers must handle both outcomes.
            if (!types.Any())
            {
                return null;
            }

            if (types.Count > 1)
            {
                throw ErrorHandling.CreateException(Syrilix_Common_Texts.MultipleTypesErrorMessage, typeName);
            }

            // At this point the list holds exactly one element, so Single cannot throw.
            return types.Single();
        }

        /// <summary>
        /// Returns the type reference to the explicit type name and checks if it resides within an assembly of the specified assembly type. Errors otherwise, or if types cannot be found at all.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>
        /// The matching Type.
        /// </returns>
        public static IEnumerable<Type> FindTypes(this Assembly assembly, string typeName)
        {
            // A single lock guards the whole dictionary, so lookups for different assemblies
            // serialize, including the first, possibly slow scan of an assembly.
            lock (_typeCache)
            {
                // The key joins the assembly full name and the type pattern, so the same pattern
                // against two assemblies is cached separately.
                string key = assembly.FullName + ":" + typeName;

                if (_typeCache.ContainsKey(key))
                {
                    return _typeCache[key];
                }

                List<Type> matchingTypes = GetMatchingTypes(assembly, typeName);

                // Empty results are deliberately not cached, so a miss re-scans the assembly on
                // every call.
                if (matchingTypes.Count > 0)
                {
                    _typeCache[key] = matchingTypes;
                }

                return matchingTypes;
            }
        }

        /// <summary>
        /// Collects the types whose full name matches the pattern through IsLike; a failure to load
        /// types yields an empty list instead of an exception.
        /// </summary>
        private static List<Type> GetMatchingTypes(Assembly assembly, string typeName)
        {
            var matchingTypes = new List<Type>();

            try
            {
                // If GetTypes throws, AddRange never runs, so even the types that did load are
                // discarded and the list stays empty.
                matchingTypes.AddRange(assembly.GetTypes().Where(x => x.FullName.IsLike(typeName)));
            }
            catch (ReflectionTypeLoadException ex)
            {
                var exceptionStringBuilder = new StringBuilder();

                foreach (Exception currentExceptionMember in ex.LoaderExceptions)
                {
                    exceptionStringBuilder.AppendLine(currentExceptionMember.Message);
                }

                // The loader messages are only written at verbose level, so a silent empty result
                // may be the only sign that type loading failed.
                Logger.Write(LoggingLevel.Debug, "Could not get types from assembly '{0}': {1}{2}", assembly, Environment.NewLine, exceptionStringBuilder);
            }

            return matchingTypes;
        }
    }
}
