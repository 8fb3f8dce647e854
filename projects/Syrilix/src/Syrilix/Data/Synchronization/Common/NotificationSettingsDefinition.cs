namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Whether a connection appears in the daily mail and in the error mail; by default only in the error mail.
    /// </summary>
    public class NotificationSettingsDefinition : INotificationSettingsDefinition
    {
        public bool IncludeInDailyMail { get; set; }

        public bool IncludeInErrorMail { get; set; } = true;

        public void CopyTo(INotificationSettingsDefinition otherNotificationSettings)
        {
            otherNotificationSettings.IncludeInDailyMail = IncludeInDailyMail;
            otherNotificationSettings.IncludeInErrorMail = IncludeInErrorMail;
        }
    }
}
