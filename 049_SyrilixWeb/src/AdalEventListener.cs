/*
 * Forwards events from the ADAL event source to the application logger and maps each event level
 * to a logging level; AdalAuthentication keeps one alive for a single token request.
 */
using System;
using System.Diagnostics.Tracing;
using System.Linq;
using Syrilix.Diagnostics;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace Syrilix.Web
{
  public class AdalEventListener : EventListener
  {
    public AdalEventListener()
    {
      // LogAlways as the threshold enables events of every level.
      EnableEvents(AdalOption.AdalEventSource, EventLevel.LogAlways);
    }

    protected override void OnEventWritten(EventWrittenEventArgs eventData)
    {
      base.OnEventWritten(eventData);

      // Only the first payload item is logged; an empty payload logs an empty string.
      Logger.Write(GetLogLevel(eventData.Level), eventData.Payload.FirstOrDefault()?.ToString() ?? String.Empty);
    }

    private static LoggingLevel GetLogLevel(EventLevel eventLevel)
    {
      switch (eventLevel)
      {
        case EventLevel.LogAlways:
          return LoggingLevel.TRACE;

        case EventLevel.Critical:
          return LoggingLevel.FATAL;

        case EventLevel.Error:
          return LoggingLevel.ERROR;

        case EventLevel.Warning:
          return LoggingLevel.WARN;

        case EventLevel.Informational:
          return LoggingLevel.INFO;

        case EventLevel.Verbose:
          return LoggingLevel.DEBUG;

        default:
          throw new ArgumentOutOfRangeException(nameof(eventLevel), eventLevel, null);
      }
    }
  }
}
