using Syrilix.Diagnostics;
using System;
using Syrilix.Common;

namespace Syrilix.CloudConnector.Common
{
    public static class IPersistenceHandlerExtender
    {
        /// <summary>
        /// Only an UnauthorizedAccessException from the load is caught and yields the default value.
        /// The Load call is inside the try and its result is returned.
        /// </summary>
        public static T LoadSafely<T>(this IPersistenceHandler persistenceHandler, T defaultValue) where T : new()
        {
            var loadedValue = defaultValue;

            try
            {
                loadedValue = persistenceHandler.Load(defaultValue);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Write(LoggingLevel.All, "Could not load from persistence due to unauthorized access.");
                Logger.LogException(LoggingLevel.All, ex);
            }

            return loadedValue;
        }
    }
}
