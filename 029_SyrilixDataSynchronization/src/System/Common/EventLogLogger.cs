/*
 * Writes messages and exceptions to the Windows Application event log under a fixed source name,
 * creating that source if it is missing. Both writing methods call Initialize until a static flag
 * records that it has run.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Syrilix.Data.Synchronization.System.Common
{
	public static class EventLogLogger
	{
		#region Constants

		private const string SOURCE_NAME = "Syrilix Cloud Connector";
		private const string LOG_NAME = "Application";

		#endregion


		#region Private statics

		private static bool _isInitialized;

		#endregion


		#region Static methods

		public static void Write(EventLogEntryType type, string message, params object[] parameters)
		{
			if (!_isInitialized)
			{
				Initialize();
			}

			// The message is a composite format string, so literal braces must be doubled or
			// string.Format throws.
			var formattedMessage = string.Format(message, parameters);
			EventLog.WriteEntry(SOURCE_NAME, formattedMessage, type);
		}

		public static void Initialize()
		{
			if (!EventLog.SourceExists(SOURCE_NAME))
			{
				EventLog.CreateEventSource(SOURCE_NAME, LOG_NAME);
			}

			_isInitialized = true;
		}

		public static void WriteException(Exception ex)
		{
			try
			{
				if (!_isInitialized)
				{
					Initialize();
				}

				var stringBuilder = new StringBuilder();
				RenderException(stringBuilder, ex);

				// Only the first inner exception is rendered, and deeper ones are not.
				if (ex.InnerException != null)
				{
					RenderException(stringBuilder, ex.InnerException);
				}

				EventLog.WriteEntry(SOURCE_NAME, stringBuilder.ToString(), EventLogEntryType.Error);
			}
			catch (Exception)
			{
				throw;
			}
		}

		private static void RenderException(StringBuilder stringBuilder, Exception ex)
		{
			Append(stringBuilder, "Type", ex.GetType());
			Append(stringBuilder, "Message", ex.Message);
			Append(stringBuilder, "Stack", ex.StackTrace);
			stringBuilder.AppendLine();
		}

		private static void Append(StringBuilder stringBuilder, string name, object value)
		{
			// The label is padded to 30 characters, so "Type:" is followed by 25 spaces and the
			// values line up.
			stringBuilder.AppendFormat("{0}{1}{2}", (name + ":").PadRight(30), value, Environment.NewLine);
		}

		#endregion
	}
}
