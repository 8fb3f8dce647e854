/*
 * Holds a provider's invariant name, client id and secret, and a flag saying whether persistence
 * needs write access.
 */
namespace Syrilix.FileSystem
{
    public class ProviderDefaultCredentials
    {
        public ProviderDefaultCredentials(string providerInvariantName, string clientId, string clientSecret,
            bool needsPersistenceWriteAccess)
        {
            ProviderInvariantName = providerInvariantName;
            ClientId = clientId;
            ClientSecret = clientSecret;
            NeedsPersistenceWriteAccess = needsPersistenceWriteAccess;
        }

        /// <summary>
        /// Every property has a private setter and is set only in the constructor, so the values
        /// stay fixed afterwards.
        /// </summary>
        public bool NeedsPersistenceWriteAccess { get; private set; }


        public string ProviderInvariantName { get; private set; }

        public string ClientId { get; private set; }

        public string ClientSecret { get; private set; }
    }
}
