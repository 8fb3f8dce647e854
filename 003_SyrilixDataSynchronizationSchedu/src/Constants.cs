/*
 * Builds the program's data folder paths under the machine-wide common application data folder.
 * ProgramDataDirectory uses the ApplicationDataFolder setting when it is not null and a built-in
 * folder name otherwise. The authentication, connection and license directories are subfolders of
 * it.
 */
using System;
using System.IO;
using Syrilix.Data.Synchronization.Scheduler.Properties;

namespace Syrilix.Data.Synchronization.Scheduler
{
    public class Constants
    {
        public static string ProgramDataDirectory
        {
            get
            {
                var applicationDataFolder = "Syrilix Cloud Connector";

                // An empty setting is not null, so it is used, and Path.Combine then returns the
                // common application data folder itself.
                if (Settings.Default.ApplicationDataFolder != null)
                {
                    applicationDataFolder = Settings.Default.ApplicationDataFolder;
                }

                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    applicationDataFolder);
            }
        }

        public static string AuthenticationDirectory
        {
            get { return Path.Combine(ProgramDataDirectory, "Authentication"); }
        }

        public static string ConnectionDirectory
        {
            get { return Path.Combine(ProgramDataDirectory, "Connections"); }
        }

        public static string LicenseDirectory
        {
            get { return Path.Combine(ProgramDataDirectory, "License"); }
        }
    }
}
