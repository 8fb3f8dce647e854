/*
 * Resolves the authentication for a provider connection string by building a chain of factories
 * and handing it the parser's settings. Each call to GetAuthentication creates new factory
 * instances that share one persistence handler factory. These are wrapped in an
 * AggregatedAuthenticationFactory inside an EnhancedAuthenticationFactory, with the Office 365
 * factory listed last. GetWebRequestAuthentication wraps the result in an AuthenticationHandler
 * for web requests.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Web;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.ProviderBase
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public static class ProviderAuthenticationFactory
    {
        private static IAuthenticationFactory _authenticationFactory;

        public static IHttpWebRequestAuthentication GetWebRequestAuthentication(ConnectionStringParser parser)
        {
            var authentication = GetAuthentication(parser);
            var handler = new AuthenticationHandler(authentication);
            return handler;
        }

        public static IAuthentication GetAuthentication(ConnectionStringParser parser)
        {
            // An empty string means no default authentication name is passed.
            return GetAuthentication(parser, "");
        }

        public static IAuthentication GetAuthentication(ConnectionStringParser parser, string defaultAuthenticationName)
        {
            var fileSystem = new SafeIOFileSystem();
            IPersistenceHandlerFactory persistenceHandlerFactory = AuthenticationPersistence.GetHandlerFactory();
            var customAuthFactory = new CustomAuthenticationsFactory(persistenceHandlerFactory);
            var adalFactory = new AdalAuthenticationFactory(persistenceHandlerFactory, false);
            var dynamicAuthenticationsFactory = new DynamicAuthenticationFactory(AuthenticationPersistence.AuthenticationsPath, false, fileSystem, persistenceHandlerFactory);
            var legacyAuthenticationFactory = new LegacyAuthenticationsFactory();
            var office365AuthenticationFactory = new Office365AuthenticationFactory();
            IAuthenticationFactory factory =
                new EnhancedAuthenticationFactory(
                    new AggregatedAuthenticationFactory(new IAuthenticationFactory[]
                    {
                        customAuthFactory,
                        adalFactory,
                        dynamicAuthenticationsFactory,
                        legacyAuthenticationFactory,
                        office365AuthenticationFactory
                    }));
            // defaultAuthenticationName is handed through unchanged along with the settings
            // dictionary.
            return factory.Create(parser.AsDictionary(), defaultAuthenticationName);
        }
    }
}
