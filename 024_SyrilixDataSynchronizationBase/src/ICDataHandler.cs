/*
 * Implementations say whether they accept a provider invariant name, then act on the parsed
 * connection string.
 */
namespace Syrilix.Data.Synchronization.Base
{
    public interface ICDataHandler
    {
        bool CanHandle(string providerInvariantName);
        void Handle(ConnectionStringParser parser);
    }
}
