namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// The store of runtime keys, the OEM key and OAuth client secrets that the provider plugin reads by name. It holds
    /// none: every name answers an empty string, so no licence or client secret is applied.
    /// </summary>
    internal static class Dtg
    {
        public static string Get(string name)
        {
            return string.Empty;
        }
    }
}
