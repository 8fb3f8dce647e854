/*
 * Reads and writes the global settings as a JSON file through an IPersistenceHandler. The
 * parameterless constructor puts "GlobalSettings.json" in the directory named by the DataDirectory
 * app setting and writes camel-case property names. Read never throws and falls back to
 * GlobalSettings.None.
 */
using System;
using System.Configuration;
using System.IO;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    public class GlobalSettingsPersistence
    {
        private readonly IPersistenceHandler _persistence;

        public GlobalSettingsPersistence(IPersistenceHandler persistence)
        {
            _persistence = persistence;
        }

        public GlobalSettingsPersistence()
        {
            var directory = ConfigurationManager.AppSettings["DataDirectory"];

            // If the DataDirectory setting is absent, the value is null and Path.Combine throws
            // ArgumentNullException here.
            var filePath = Path.Combine(directory, "GlobalSettings.json");

            var settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

            _persistence = new JsonFilePersistence(new SafeIOFileSystem(), filePath, settings);
        }

        public void Write(IGlobalSettings settings)
        {
            _persistence.Save(settings);
        }

        public GlobalSettings Read()
        {
            try
            {
                // A null result and any exception, such as a missing or malformed file, both yield
                // GlobalSettings.None.
                return _persistence.Load(GlobalSettings.None) ?? GlobalSettings.None;
            }
            catch
            {
                return GlobalSettings.None;
            }
        }

        public string NotificationEmailAddress;
    }
}
