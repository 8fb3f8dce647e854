using System;

namespace Syrilix.License.Base
{
    /// <summary>
    /// Versions with "*" parts: a wildcard part is stored as the given wildcard number and matches any value.
    /// </summary>
    internal static class VersionExtender
    {
        public static Version ToVersion(this string version)
        {
            string[] parts = version.Split('.');
            var numbers = new int[parts.Length];
            for (int index = 0; index < parts.Length; index++)
            {
                string part = parts[index].Trim();
                numbers[index] = part == "*" ? LicenseContext.WildcardRepresentation : int.Parse(part);
            }

            switch (numbers.Length)
            {
                case 2: return new Version(numbers[0], numbers[1]);
                case 3: return new Version(numbers[0], numbers[1], numbers[2]);
                case 4: return new Version(numbers[0], numbers[1], numbers[2], numbers[3]);
                default: throw new FormatException(string.Format("'{0}' is not a version number.", version));
            }
        }

        /// <summary>
        /// True when every part of <paramref name="pattern"/> is the wildcard or equals the same part of <paramref name="version"/>.
        /// </summary>
        public static bool Matches(this Version version, Version pattern, int wildcard)
        {
            return PartMatches(version.Major, pattern.Major, wildcard)
                && PartMatches(version.Minor, pattern.Minor, wildcard)
                && PartMatches(version.Build, pattern.Build, wildcard)
                && PartMatches(version.Revision, pattern.Revision, wildcard);
        }

        private static bool PartMatches(int value, int pattern, int wildcard)
        {
            return pattern == wildcard || pattern == value;
        }
    }
}
