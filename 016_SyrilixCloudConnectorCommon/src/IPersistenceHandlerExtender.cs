/*
 * Loads a value through an IPersistenceHandler and returns a new T instead of failing when the
 * load throws UnauthorizedAccessException.
 */
using Syrilix.Diagnostics;
using System;
using Syrilix.Common;

namespace Syrilix.CloudConnector.Common
{
    public static class IPersistenceHandlerExtender
    {
        public static T LoadSafely<T>(this IPersistenceHandler persistenceHandler, T defaultValue) where T : new()
        {
            // This call is outside the try and its result is discarded, so an exception from it
            // still propagates.
            persistenceHandler.Load(defaultValue);

            var loadedValue = new T();

            try
            {
                // On failure the new T created above is returned, not defaultValue; other
                // exception types propagate.
                loadedValue = persistenceHandler.Load(new T());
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
