/*
 * Shared literals for the provider: names, the copy buffer size, and the conflict-marker format
 * with its roles.
 */
namespace Syrilix.FileSystem
{
    using System.Text.RegularExpressions;

    internal static class Constants
    {
        public const string ErrorAdapterSelectCommandIsNull = "The select statement of the adapter is null!";

        public const string CrudParametersName = "CrudParameters";

        public const int BufferSize = 1024;

        public const string ProviderName = "Syrilix.FileSystem.Provider";

        public const string FileNameSuffixFormat = " (L2CC-{0})";

        public const string ConflictRoleConflict = "CONFLICT";

        public const string ConflictRoleOriginal = "ORIGINAL";

        /// <summary>
        /// Matches the marker written by FileNameSuffixFormat, together with surrounding spaces, at
        /// the end of the name or just before an extension dot.
        /// </summary>
        public static readonly Regex FileNameSuffixRegex = new Regex(@"\s*\(L2CC-(.*)\)\s*($|(?=\.))", RegexOptions.Compiled);
    }
}
