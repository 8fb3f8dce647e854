/*
 * Process-wide settings read by the hashing and version-matching code; changing them affects every
 * later call.
 */
namespace Syrilix.License.Base
{
    public static class LicenseContext
    {
        public static bool UseFixedHashCalculation { get; set; }

        public static int WildcardRepresentation { get; set; }

        static LicenseContext()
        {
            // Version parts equal to this number are treated and printed as "*".
            WildcardRepresentation = 0xFA0;
        }
    }
}
