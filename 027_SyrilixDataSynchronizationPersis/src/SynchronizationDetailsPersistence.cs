/*
 * Stores one connection's synchronization details as a JSON file through an IPersistenceHandler.
 * The connection-name constructor puts the file in a "History" folder under the DataDirectory app
 * setting; for connection "Orders" the path ends in "History\Orders.json".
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
    public class SynchronizationDetailsPersistence
    {
        private readonly IPersistenceHandler _persistence;

        public SynchronizationDetailsPersistence(IPersistenceHandler persistence)
        {
            _persistence = persistence;
        }

        public SynchronizationDetailsPersistence(string connectionName)
        {
            var directory = Path.Combine(ConfigurationManager.AppSettings["DataDirectory"], "History");

            var filePath = Path.Combine(directory, connectionName + ".json");

            // Camel-case property names, the same JSON settings the global settings file uses.
            var settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

            _persistence = new JsonFilePersistence(new SafeIOFileSystem(), filePath, settings);
        }

        public void Write(SynchronizationDetails synchronizationDetails)
        {
            _persistence.Save(synchronizationDetails);
        }

        public SynchronizationDetails Read()
        {
            try
            {
                // A null result and any failure both return SynchronizationDetails.None, so
                // callers never see a load exception.
                return _persistence.Load(SynchronizationDetails.None) ?? SynchronizationDetails.None;
            }
            catch (Exception)
            {
                return SynchronizationDetails.None;
            }
        }
    }
}
