/*
 * Shared constants: the conflict-role suffix format, its two role values, and the regex that reads
 * a suffix back. Formatting "CONFLICT" gives " (L2CC-CONFLICT)". The regex captures the text after
 * "L2CC-" when the marker ends the name or stands before a dot.
 */
using System.Text.RegularExpressions;

namespace Syrilix.FileSystem
{
    public static class Constants
    {
        public static readonly Regex FileNameSuffixRegex = new Regex(@"\s*\(L2CC-(.*)\)\s*($|(?=\.))", RegexOptions.Compiled);
        public const string ErrorAdapterSelectCommandIsNull = "The select statement of the adapter is null!";
        public const string CrudParametersName = "CrudParameters";
        public const string ProviderName = "Syrilix.FileSystem.Provider";
        public const string FileNameSuffixFormat = " (L2CC-{0})";
        public const string ConflictRoleConflict = "CONFLICT";
        public const string ConflictRoleOriginal = "ORIGINAL";
    }
}
