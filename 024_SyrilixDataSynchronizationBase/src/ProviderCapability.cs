/*
 * Lists what a provider supports, reading or writing.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal enum ProviderCapability
    {
        Read,
        Write
    }
}
