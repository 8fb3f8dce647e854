/*
 * Lets an ILicense be handed to a provider through SetLicense.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface ILayer2Provider
    {
        void SetLicense(ILicense license);
    }
}
