using System.Configuration;

namespace Syrilix.Data.Synchronization.UI.MMC.Properties
{
    /// <summary>
    /// The snap-in's application settings (App.config, section applicationSettings).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>Folder under the machine's program data folder that holds connections and logs.</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("Syrilix Cloud Connector")]
        public string ApplicationProgramFolder => (string)this[nameof(ApplicationProgramFolder)];
    }
}
