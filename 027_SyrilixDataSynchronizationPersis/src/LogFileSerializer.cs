/*
 * Reads and writes connection log files as Windows-1252 text, one tab-separated line per entry:
 * timestamp as MM/dd/yyyy HH:mm:ss, source, level and quoted message. Deserialize joins
 * continuation lines onto the entry before them and skips entries it cannot parse, logging the
 * error. Serialize writes the same layout, mapping Warn to "Warning" and Deserialize maps it back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;

namespace Syrilix.Data.Synchronization.Persistence
{
	internal class LogFileSerializer : ISerializer<IEnumerable<LogEntry>>
	{
		/// <summary>
		/// Used only to tell whether a line starts a new entry; the fields come from splitting on
		/// tabs, not from these groups.
		/// </summary>
		private const string LOG_ENTRY_PATTERN = @"^(?<timestamp>\d\d/\d\d/\d\d\d\d \d\d:\d\d:\d\d)\t(?<processname>[_a-zA-Z0-9\\\-\.]+)\t(?<loglevel>\w*)\t(?<message>.*)$";
		private readonly Regex _regexLogEntryPattern = new Regex(LOG_ENTRY_PATTERN, RegexOptions.Compiled);

		public IEnumerable<LogEntry> Deserialize(Stream stream)
		{
            ErrorHandling.CheckForNull("stream", stream);

			var log = new List<LogEntry>();
			var encoding = Encoding.GetEncoding(1252);
			TextReader reader = new StreamReader(stream, encoding);
			var currentLine = reader.ReadLine();

			// Reading stops at end of stream and also at the first empty line, so entries after a
			// blank line are not read.
			while (!string.IsNullOrEmpty(currentLine))
			{
				try
				{
					var logEntryArray = currentLine.Split('\t');
					var timestamp = DateTime.Parse(logEntryArray[0], CultureInfo.GetCultureInfo("EN-us"));
					var levelStr = logEntryArray[2];
					if (levelStr == "Warning")
						levelStr = nameof(LoggingLevel.Warn);

					var loggingLevel = (LoggingLevel)Enum.Parse(typeof(LoggingLevel), levelStr);
					var processName = logEntryArray[1].Trim(new[]{'\'', ' '});
					var message = logEntryArray[3];

					// Lines that do not match the entry pattern are appended to the message with
					// no separator until the next entry line or end of stream. This leaves
					// currentLine on the next entry for the outer loop.
					currentLine = reader.ReadLine();
					while (currentLine != null && !_regexLogEntryPattern.IsMatch(currentLine))
					{
						message += currentLine;
						currentLine = reader.ReadLine();
					}

					// Messages starting with four spaces are dropped. The continue is safe because
					// currentLine already points at the next entry.
					if (message.StartsWith("    "))
						continue;

					// Strips the single quotes that Serialize writes around each message, plus
					// spaces.
					message = message.Trim(new[]{'\'', ' '});
                    if (string.IsNullOrEmpty(message))
                        continue;

					log.Add(new LogEntry(loggingLevel, timestamp, message, processName));
				}
				catch (Exception exception)
				{
					var exception2 = new Exception("Error while parsing log-entry '" + currentLine.Replace('\t', ' ') + "'. " + exception.Message + " Line will be omitted.");
					// The reader advances one line after a failure so the loop does not retry the
					// same line forever.
					currentLine = reader.ReadLine();
					Logger.LogException(LoggingLevel.Error, exception2);
				}					
			}

			return log;
		}

		public Stream Serialize(IEnumerable<LogEntry> log)
		{
            ErrorHandling.CheckForNull("log", log);

			var stream = new MemoryStream();
			var encoding = Encoding.GetEncoding(1252);
			var writer = new StreamWriter(stream, encoding);

			foreach (var logEntry in log)
			{
				var levelStr = logEntry.LoggingLevel.ToString();
				if (levelStr == nameof(LoggingLevel.Warn)) 
					levelStr = "Warning";

                // Warn is written as "Warning" and the message is wrapped in single quotes, e.g.
                // source, tab, Warning, tab, 'text'.
                var message = string.Format(CultureInfo.CreateSpecificCulture("EN-us"), 
                                    "{0:MM'/'dd'/'yyyy HH:mm:ss}\t{1}\t{2}\t'{3}'", logEntry.Timestamp, 
                                    logEntry.Source, levelStr, logEntry.Message);

				writer.WriteLine(message);
			}

			writer.Flush();
			// Rewound so the caller reads from the start.
			stream.Position = 0;

			return stream;
		}
	}
}
