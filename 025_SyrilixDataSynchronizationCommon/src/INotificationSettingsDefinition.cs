/*
 * Per-connection flags for the daily and error mails, with CopyTo to transfer them into another
 * instance.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface INotificationSettingsDefinition
    {
        bool IncludeInDailyMail
        {
            get;
            set;
        }

        bool IncludeInErrorMail
        {
            get;
            set;
        }

        void CopyTo(INotificationSettingsDefinition otherNotificationSettings);
    }
}
