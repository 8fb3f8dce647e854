/*
 * System-wide settings, read and saved through ISynchronizationSystem; holds one notification
 * address.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IGlobalSettings
    {
        string NotificationEmailAddress
        {
            get;
            set;
        }
    }
}
