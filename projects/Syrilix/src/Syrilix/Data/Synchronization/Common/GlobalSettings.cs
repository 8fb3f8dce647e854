namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Settings that are not tied to any connection, as stored in GlobalSettings.json and sent by the API.
    /// </summary>
    public class GlobalSettings : IGlobalSettings
    {
        /// <summary>
        /// The settings in force when none have been saved.
        /// </summary>
        public static GlobalSettings None => new GlobalSettings();

        public string NotificationEmailAddress { get; set; }
    }
}
