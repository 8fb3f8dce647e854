/*
 * Prepares CData ADO.NET connections just before they open. It sets a runtime license through
 * reflection and lets the OAuth client setters that match the provider edit the parsed connection
 * string. For integrated providers only, it also adds a default OEM key and stored OAuth
 * parameters, and under Debug logging a rotating trace log file with raised verbosity.
 * GetNextCDataLogfileName picks that file and also prunes old logs in the shared log directory.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    internal class CDataProviderPlugin : IAdoProviderPlugin
    {
        /// <summary>
        /// Size in bytes above which the newest log is no longer reused and the next index is
        /// taken.
        /// </summary>
        private const int CDATA_MAX_LOGFILE_SIZE = 10000000;

        private readonly List<ICDataHandler> _cdataHandlers = new List<ICDataHandler>
        {
            new OAuthClientSetter("System.Data.CData.Twitter", "Syrilix.LaCuaba.Twitter", "TwitterConsumerKey", "TwitterConsumerSecret"),
            new OAuthClientSetter("System.Data.CData.Gmail", "Syrilix.LaCuaba.Gmail", "GmailClientId", "GmailClientSecret"),
            new OAuthClientSetter("System.Data.CData.Asana", "Syrilix.LaCuaba.Asana", "AsanaClientId", "AsanaClientSecret"),
        };


        public AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
        {
            // Only BeforeConnect is handled, rewriting the connection string before the connection
            // opens; the result never sets a change detection field.
            if (pluginEvent.Type == AdoEventType.BeforeConnect)
            {
                var connection = pluginEvent.Connection;
                LicenseCDataProvider(pluginEvent.ProviderId, connection);
                connection.ConnectionString = GetAdjustedConnectionString(pluginEvent.ProviderId, pluginEvent.ProviderName, connection.ConnectionString);
            }

            return new AdoPluginResult();
        }


        private static void LicenseCDataProvider(string providerId, DbConnection connection)
        {
            // The lookup key is the provider id with the dots removed, lowercased below.
            var licenseKey = providerId.Replace(".", string.Empty);
            var dtgKey = string.Empty;
            try
            {
                dtgKey = Dtg.Get(licenseKey.ToLower());
            }
            catch (Exception e)
            {
                Logger.Write(LoggingLevel.Warning, "Could not retrieve DTG: " + e.Message);
            }

            // A failed or empty lookup leaves the connection unlicensed without failing the
            // connect.
            if (string.IsNullOrEmpty(dtgKey))
            {
                return;
            }

            // The property is found by name at runtime, so connection types without RuntimeLicense
            // are left untouched.
            var setter = connection.GetType().GetProperty("RuntimeLicense");
            if (setter != null)
            {
                setter.SetValue(connection, dtgKey);
            }
        }


        private string GetAdjustedConnectionString(string providerId, string providerName, string connectionString)
        {
            var parsedConnectionString = ConnectionStringParser.Parse(connectionString ?? string.Empty);

            foreach (var cdataHandler in _cdataHandlers.Where(handler => handler.CanHandle(providerId)))
            {
                cdataHandler.Handle(parsedConnectionString);
            }

            // Other providers keep only the handler edits; the steps below apply only to the
            // integrated namespace.
            if (!providerId.StartsWith(Common.Constants.IntegratedCDataProviderNamespace))
            {
                return parsedConnectionString.CreateConnectionString();
            }

            // An OEM key already given in the connection string is kept.
            if (!parsedConnectionString.HasValue("OEMKey"))
            {
                parsedConnectionString["OEMKey"] = Dtg.Get("layer2lacuabaoem");
            }

            EnsureOAuthParameters(parsedConnectionString, providerId);

            var connectionName = Logger.ThreadContextIdentifier;
            // This runs before the Debug check, so log rotation and pruning happen even when no
            // log file is set.
            var logFileName = GetNextCDataLogfileName(connectionName + "_" + providerName);
            if (string.IsNullOrEmpty(logFileName))
            {
                return parsedConnectionString.CreateConnectionString();
            }

            if (Logger.MinLoggingLevel != LoggingLevel.Debug)
            {
                // Only tracing should persist CData trace logging
                return parsedConnectionString.CreateConnectionString();
            }

            if (parsedConnectionString.HasValue("LogFile") || parsedConnectionString.HasValue("Verbosity"))
            {
                Logger.Write(LoggingLevel.Warning, $"Due to trace logging, the connection string parameters 'LogFile' and 'Verbosity' are being overwritten for entity '{providerName}' in connection '{connectionName}'.");
            }

            parsedConnectionString["LogFile"] = logFileName;
            // Verbosity is raised to at least 2 and a higher value is kept: 1 becomes 2, while 3
            // stays 3.
            var verbosity = parsedConnectionString.GetValue("Verbosity", 0);
            const int logLevelVerbose = 2; // SQL, response status codes and headers, metadata, and additional information.
            if (verbosity < logLevelVerbose)
            {
                parsedConnectionString["Verbosity"] = "2";
            }

            return parsedConnectionString.CreateConnectionString();
        }


        private static void EnsureOAuthParameters(ConnectionStringParser parsedConnectionString, string providerId)
        {
            // Stored data is looked up by provider id, Url and User, with missing values passed as
            // empty strings.
            var oauthData = AuthenticationPersistence.Load(providerId, parsedConnectionString.GetValue("Url", ""), parsedConnectionString.GetValue("User", ""));

            if (oauthData.Count == 0)
            {
                return;
            }

            // An explicit 'initiate oauth' setting is kept; only a blank one defaults to Refresh.
            if (string.IsNullOrEmpty(parsedConnectionString.GetValue("initiate oauth", "")))
            {
                parsedConnectionString["initiate oauth"] = "Refresh";
            }

            foreach (var parameter in oauthData)
            {
                // Stored values never override parameters that are already in the connection
                // string.
                parsedConnectionString.AddValueIfNotExists(parameter.Key, parameter.Value);
            }
        }


        private static string GetNextCDataLogfileName(string logFileBaseName)
        {
            var logDirectory = Path.Combine(Environment.ExpandEnvironmentVariables("%ProgramData%"), "Syrilix Cloud Connector", "Logs") + Path.DirectorySeparatorChar;
            var info = new DirectoryInfo(logDirectory);
            if (!info.Exists)
            {
                Logger.Write(LoggingLevel.Info, $"Could not set provider log file information because the log directory {info.FullName} does not exist.");
                return string.Empty;
            }

            // Names end in a five-digit zero-padded index, so sorting names in descending order
            // lists the highest index first.
            List<FileInfo> files = info.EnumerateFiles(logFileBaseName + "*.log").OrderByDescending(x => x.Name).ToList();
            var currentFileIndex = 1;
            var logFilePattern = new Regex(Regex.Escape(logFileBaseName) + @"(?<fileIndex>\d{5})\.log$", RegexOptions.Compiled);
            // The predicate stops at the first file whose name fits the base-and-index pattern and
            // records that index. With no match the index stays 1, and the null length skips
            // rotation.
            if (files.FirstOrDefault(x =>
            {
                var match = logFilePattern.Match(x.Name);
                if (match.Success)
                {
                    var fileIndex = match.Groups["fileIndex"].Value;
                    currentFileIndex = int.Parse(fileIndex);
                    return true;
                }

                return false;
            })?.Length > CDATA_MAX_LOGFILE_SIZE)
            {
                // At the last five-digit index, all listed logs are deleted and numbering restarts
                // at 1. Otherwise, for example, a 12 MB base00007.log leads to base00008.log.
                if (currentFileIndex == 99999)
                {
                    files.ForEach(x => x.Delete());
                    currentFileIndex = 0;
                }

                currentFileIndex += 1;
            }

            // Keeps the ten highest-named logs and deletes the rest.
            foreach (var file in files.Skip(10))
            {
                file.Delete();
            }

            return $"{logDirectory}{logFileBaseName}{currentFileIndex:00000}.log";
        }
    }
}
