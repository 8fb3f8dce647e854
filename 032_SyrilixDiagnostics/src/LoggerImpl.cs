/*
 * Exposes the static Logger through the ILogger interface so callers can hold an instance, passing
 * each call and its arguments straight to the matching Logger member.
 */
namespace Syrilix.Diagnostics
{
	using System;
	using System.Collections.Generic;

	public class LoggerImpl : ILogger
	{

		#region Methods

		public void LogException(Exception ex)
		{
			Logger.LogException(ex);
		}

		public void LoadConfiguration(string fileName)
		{
			Logger.LoadConfiguration(fileName);
		}
		public void LogException(LoggingLevel level, Exception ex)
		{
			Logger.LogException(level, ex);
		}
		public void Write(LoggingLevel level, string message, params object[] args)
		{
			Logger.Write(level, message, args);
		}
		public void Write(LoggingLevel level, IDictionary<string, string> customData, string message, params object[] args)
		{
			Logger.Write(level, customData, message, args);
		}
		public void Write(string message, params object[] args)
		{
			Logger.Write(message, args);
		}
		#endregion Methods

		/// <summary>
		/// Handlers are stored on Logger's static event, not on this instance, so they stay
		/// subscribed until removed, even after this object is dropped.
		/// </summary>
		public event EventHandler<LogEventArgs> NewLogEntry
		{
			add { Logger.NewLogEntry += value; }
			remove { Logger.NewLogEntry -= value; }
		}
	}
}
