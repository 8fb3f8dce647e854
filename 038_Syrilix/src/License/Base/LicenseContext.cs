namespace Syrilix.License.Base
{
    /// <summary>
    /// Beschreibt den kompletten Kontext eines (möglicherweise existierenden) Lizenzdatensatzes.
    /// </summary>
    internal static class LicenseContext
    {
        /// <summary>
        /// Flag wird benötigt, um die Rückwärtskompatibilität der Lizenz-Implementierung zu gewährleisten.
        /// </summary>
        public static bool UseFixedHashCalculation { get; set; }

        /// <summary>
        /// Dieser sollte die Versionsnummer wiederspiegeln.
        /// </summary>
        public static int WildcardRepresentation { get; set; } = 4000;
    }
}
