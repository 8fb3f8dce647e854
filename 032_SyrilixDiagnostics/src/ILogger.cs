using NLog.Config;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Syrilix.Diagnostics
{
    /// <summary>
    /// The Write overload without a level writes a Trace entry; LogException without a level writes
    /// an Error entry.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Wird aufgetreten, wenn ein neuer Protokolleintrag erstellt wurde.
        /// </summary>
        event EventHandler<LogEventArgs> NewLogEntry;

        #region Write

        /// <summary>
        /// Erstellt einen neuen Protokolleintrag.
        /// </summary>
        /// <param name="level">Art des Protokolleintrages.</param>
        /// <param name="customData">Benutzerdefinierte Daten.</param>
        /// <param name="message">Dier Protokollmeldung.</param>
        /// <param name="args">Liste der Formatierungsobjekte.</param>
        void Write(LoggingLevel level, IDictionary<string, string> customData, string message,
            params object[] args);

        /// <summary>
        /// Erstellt einen LogLevel.Trace Eintrag im Protokoll.
        /// </summary>
        /// <param name="message">Protokollmeldung.</param>
        /// <param name="args">Liste der Formatierungsobjekte.</param>
        void Write(string message, params object[] args);

        /// <summary>
        /// Erstellt einen neues Protokolleintrag.
        /// </summary>
        /// <param name="level">Art des Protokolleintrages.</param>
        /// <param name="message">Die Protokollmeldung.</param>
        /// <param name="args">Liste der Formatierungsobjekte.</param>
        void Write(LoggingLevel level, string message, params object[] args);

        #endregion

        /// <summary>
        /// Erstellt einen LogLevel.Error Eintrag für die angegebene Exception.
        /// </summary>
        /// <param name="ex">Exception die protokolliert werden soll.</param>
        void LogException(Exception ex);

        /// <summary>
        /// Erstellt einen Protokolleintrag für die angegebene Exception.
        /// </summary>
        /// <param name="level">Art des Protokolleintrages.</param>
        /// <param name="ex">Exception die protokolliert werden soll.</param>
        void LogException(LoggingLevel level, Exception ex);

        /// <summary>
        /// Läd die angegebene NLog-Konfiguration.
        /// </summary>
        /// <param name="fileName">Dateipfad.</param>
        void LoadConfiguration(string fileName);
    }
}
