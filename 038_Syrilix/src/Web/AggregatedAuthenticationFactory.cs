/*
 * Tries the given factories in constructor order and returns the first non-null authentication, or
 * null when none matches or the list is empty.
 */
using System.Collections.Generic;

namespace Syrilix.Web
{
    internal class AggregatedAuthenticationFactory : IAuthenticationFactory
    {
        private readonly IAuthenticationFactory[] _factories;

        public AggregatedAuthenticationFactory(params IAuthenticationFactory[] factories)
        {
            _factories = factories;
        }

        public IAuthentication Create(IDictionary<string, string> settings)
        {
            foreach (IAuthenticationFactory factory in _factories)
            {
                IAuthentication authentication = factory.Create(settings);
                if (authentication != null)
                {
                    return authentication;
                }
            }

            return null;
        }
    }
}
