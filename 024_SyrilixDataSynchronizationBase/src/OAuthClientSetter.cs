/*
 * Fills the OAuthClientId and OAuthClientSecret connection string values for two given provider
 * names when neither is already set. Credentials are fetched lazily through the value getter,
 * Dtg.Get by default, under the configured setting names.
 */
using System;

namespace Syrilix.Data.Synchronization.Base
{
    public class OAuthClientSetter : ICDataHandler
    {
        private readonly string _cdataProviderName;
        private readonly string _layer2ProviderName;
        private readonly string _clientIdSettingName;
        private readonly string _clientSecretSettingName;
        private readonly Func<string, string> _valueGetter;

        private string _clientId;
        private string _clientSecret;

        /// <summary>
        /// Cached only once non-null; a null result means the getter is asked again on the next
        /// access.
        /// </summary>
        private string ClientId => _clientId ?? (_clientId = _valueGetter(_clientIdSettingName));
        private string ClientSecret => _clientSecret ?? (_clientSecret = _valueGetter(_clientSecretSettingName));

        public OAuthClientSetter(
            string cdataProviderName, 
            string layer2ProviderName, 
            string clientIdSettingName, 
            string clientSecretSettingName
        ) : this(
            cdataProviderName,
            layer2ProviderName,
            clientIdSettingName,
            clientSecretSettingName,
            Dtg.Get
        ) 
        {
        }

        /// <summary>
        /// Takes the value getter directly, so the credential lookup can be replaced.
        /// </summary>
        public OAuthClientSetter(
            string cdataProviderName, 
            string layer2ProviderName, 
            string clientIdSettingName, 
            string clientSecretSettingName,
            Func<string, string> valueGetter
        )
        {
            _cdataProviderName = cdataProviderName;
            _layer2ProviderName = layer2ProviderName;
            _clientIdSettingName = clientIdSettingName;
            _clientSecretSettingName = clientSecretSettingName;
            _valueGetter = valueGetter;
        }

        public bool CanHandle(string providerInvariantName)
        {
            // Exact, case-sensitive comparison against both provider names.
            return providerInvariantName == _cdataProviderName || providerInvariantName == _layer2ProviderName;
        }

        public void Handle(ConnectionStringParser parser)
        {
            // If either value is present, neither is written, so a connection string holding only
            // a client id gets no secret.
            if (parser.HasValue("OAuthClientId") || parser.HasValue("OAuthClientSecret"))
            {
                return;
            }
            
            parser["OAuthClientId"] = ClientId;
            parser["OAuthClientSecret"] = ClientSecret;
        }
    }
}
