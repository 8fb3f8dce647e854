using System.Collections.Generic;

namespace Syrilix.Web
{
    /// <summary>
    /// First link of the provider authentication chain, for authentication methods added by the installation.
    /// The code base defines none, so every name is passed on (null) to the next factory of the chain.
    /// </summary>
    internal class CustomAuthenticationsFactory : IAuthenticationFactory
    {
        public CustomAuthenticationsFactory(Syrilix.Common.IPersistenceHandlerFactory persistenceHandlerFactory)
        {
        }

        public IAuthentication Create(IDictionary<string, string> settings)
        {
            return null;
        }
    }
}
