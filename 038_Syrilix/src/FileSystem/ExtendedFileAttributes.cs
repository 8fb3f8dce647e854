/*
 * Reads the Windows shell property set of a file or folder and returns it either as
 * ExtendedAttribute objects or as a JSON string. Get checks that the path exists, then copies the
 * key, names, type and value of each shell property; GetAsJson serializes that list with
 * Newtonsoft.Json.
 */
namespace Syrilix.FileSystem
{
    using System.Collections.Generic;
    using System.IO;
    using Syrilix.Common;
    using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
    using Newtonsoft.Json;

    internal static class ExtendedFileAttributes
    {
        public static string GetAsJson(string fullName)
        {
            var attributes = Get(fullName);
            return JsonConvert.SerializeObject(attributes);
        }

        public static List<ExtendedAttribute> Get(string elementPath)
        {
            ErrorHandling.CheckForNull(nameof(elementPath), elementPath);
            // A path that names neither an existing file nor an existing folder fails with
            // FileNotFoundException before the shell is asked.
            if (!System.IO.File.Exists(elementPath) && !System.IO.Directory.Exists(elementPath))
            {
                throw new FileNotFoundException($@"Could not find the specified file or directory: '{elementPath}'");
            }

            var result = new List<ExtendedAttribute>();

            var shellPropertyCollection = new ShellPropertyCollection(elementPath);
            foreach (IShellProperty shellProperty in shellPropertyCollection)
            {
                // The property key is stored as its format GUID plus numeric id, which together
                // identify a shell property; the value is kept as the raw object.
                result.Add(new ExtendedAttribute(
                    shellProperty.PropertyKey.FormatId,
                    shellProperty.PropertyKey.PropertyId,
                    shellProperty.CanonicalName,
                    shellProperty.Description.DisplayName,
                    shellProperty.ValueType,
                    shellProperty.ValueAsObject));
            }

            return result;
        }
    }

    /// <summary>
    /// Plain holder for one shell property; its settable properties let the JSON serializer write
    /// all six fields.
    /// </summary>
    internal class ExtendedAttribute
    {
        public System.Guid FormatId { get; set; }

        public int PropertyId { get; set; }

        public string CanonicalName { get; set; }

        public string DisplayName { get; set; }

        public System.Type ValueType { get; set; }

        public object Value { get; set; }

        public ExtendedAttribute(System.Guid formatId, int propertyId, string canonicalName, string displayName, System.Type valueType, object value)
        {
            this.FormatId = formatId;
            this.PropertyId = propertyId;
            this.CanonicalName = canonicalName;
            this.DisplayName = displayName;
            this.ValueType = valueType;
            this.Value = value;
        }
    }
}
