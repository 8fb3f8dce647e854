/*
 * Writes formatted messages and exceptions to the Windows Application event log under one fixed
 * source name. Both writers call Initialize first through the shared _isInitialized flag, and that
 * call registers the source if it is missing. WriteException puts the exception and its inner
 * exception into one Error entry and swallows any failure, while Write lets its errors propagate.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Syrilix.Data.Synchronization.Api.Common
{
    public static class EventLogLogger
    {
        const string SOURCE_NAME = "Syrilix Cloud Connector";
        const string LOG_NAME = "Application";
        static bool _isInitialized;

        public static void Write(EventLogEntryType type, string message, params object[] parameters)
        {
            if (!_isInitialized)
                Initialize();

            // The message is a composite format string, so a stray brace or a missing parameter
            // makes string.Format throw, and Write does not catch that.
            var renderedMessage = string.Format(message, parameters);

            EventLog.WriteEntry(SOURCE_NAME, renderedMessage, type);
        }

        public static void Initialize()
        {
            if (!EventLog.SourceExists(SOURCE_NAME))
                EventLog.CreateEventSource(SOURCE_NAME, LOG_NAME);

            _isInitialized = true;
        }

        public static void WriteException(Exception ex)
        {

            try
            {
                if (!_isInitialized)
                    Initialize();

                var stringBuilder = new StringBuilder();
                RenderException(stringBuilder, ex);

                // Only one level of inner exception is rendered, and deeper ones are dropped.
                if (ex.InnerException != null)
                    RenderException(stringBuilder, ex.InnerException);

                EventLog.WriteEntry(SOURCE_NAME, stringBuilder.ToString(), EventLogEntryType.Error);
            }
            catch (Exception)
            {
                //ignore exceptions in Logger
	        }
        }

        static void RenderException(StringBuilder stringBuilder, Exception ex)
        {
            Append(stringBuilder, "Type", ex.GetType());
            Append(stringBuilder, "Message", ex.Message);
            Append(stringBuilder, "Stack", ex.StackTrace);
            stringBuilder.AppendLine();
        }

        static void Append(StringBuilder stringBuilder, string name, object value)
        {
            // The padding applies to the colon alone, so a label such as "Type" is followed by a
            // colon and 29 spaces, then the value.
            stringBuilder.AppendFormat("{0}{1}{2}", name + ":".PadRight(30), value, Environment.NewLine);
        }
    }
}
