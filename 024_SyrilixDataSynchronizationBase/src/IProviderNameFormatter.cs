/*
 * Turns a provider name into the form used for display or lookup.
 */
namespace Syrilix.Data.Synchronization.Base
{
    public interface IProviderNameFormatter
    {
        string Format(string providerName);
    }
}
