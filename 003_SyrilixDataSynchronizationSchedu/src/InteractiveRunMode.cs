/*
 * Run mode chosen by -interactive. It is a console command loop for listing connections, setting
 * the global log level, synchronizing all enabled connections and opening a connection. Opening a
 * connection starts a nested loop with its own prompt for saving, toggling enabled, synchronizing,
 * aborting, sampling data, and showing configuration, history or log. Commands are compared in
 * lowercase and unknown input is ignored.
 */
using System;
using System.Data;
using System.Linq;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.System.Client;

namespace Syrilix.Data.Synchronization.Scheduler
{
    class InteractiveRunMode : RunMode
    {
        private const string INTERACTIVE_PARAMETER = "-interactive";

        public override bool CanHandleArguments(string[] args)
        {
            return args.Contains(INTERACTIVE_PARAMETER, StringComparer.InvariantCultureIgnoreCase);
        }

        public override void Run(string[] args)
        {
            var synchronizationManager = SynchronizationManager.CurrentSystem;
            var currentCommand = string.Empty;
            // Unlike the commands, the exit check is case-sensitive, so only a lowercase "exit"
            // leaves the loop.
            while (currentCommand != "exit")
            {
                Console.Write(@">");
                currentCommand = Console.ReadLine();
                if (currentCommand.ToLower() == "get-connections")
                {
                    foreach (var connection in synchronizationManager.GetConnections())
                    {
                        Console.WriteLine(@"{0} {1} {2}", connection.Name, connection.Name.PadRight(30), connection.IsEnabled ? "Enabled" : "Disabled");
                    }
                }

                if (currentCommand.ToLower() == "set-loglevel")
                {
                    Console.Write(@"Log-Level: ");
                    var logLevel = Console.ReadLine();
                    // The level is passed on as the raw text typed.
                    SynchronizationManager.CurrentSystem.UpdateGlobalLogLevel(logLevel);
                }

                if (currentCommand.ToLower() == "synchronize")
                {
                    SynchronizeAllEnabledConnections();
                }

                if (currentCommand.ToLower() == "open-connection")
                {
                    Console.Write(@"Connection Name: ");
                    var connectionName = Console.ReadLine();
                    foreach (var connection in synchronizationManager.GetConnections())
                    {
                        // The prefix match is case-sensitive, and every matching connection is
                        // opened in turn. For example, "Sales" opens "Sales" and then, after that
                        // session exits, "SalesEU".
                        if (connection.Name.StartsWith(connectionName))
                        {
                            StartConnectionMode(connection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests synchronization for each enabled connection, in the order GetConnections
        /// returns them.
        /// </summary>
        private void SynchronizeAllEnabledConnections()
        {
            var syncronizationManager = SynchronizationManager.CurrentSystem;
            foreach (var connection in syncronizationManager.GetConnections())
            {
                if (connection.IsEnabled)
                {
                    syncronizationManager.Synchronize(connection.Name);
                }
            }
        }

        /// <summary>
        /// The nested session works on the passed definition object. Edits such as switch-enabled
        /// stay local until "save" hands the object to UpdateConnection.
        /// </summary>
        private void StartConnectionMode(IConnectionDefinition connection)
        {
            var mgr = SynchronizationManager.CurrentSystem;
            
            var currentCommand = string.Empty;
            while (currentCommand != "exit")
            {
                Console.Write(@"{0}>", connection.Name);
                currentCommand = Console.ReadLine();
                if (currentCommand.ToLower() == "save")
                {
                    mgr.UpdateConnection(connection);
                }

                if (currentCommand.ToLower() == "switch-enabled")
                {
                    // Changes only the in-memory definition. Use "save" to send it to the system.
                    connection.IsEnabled = !connection.IsEnabled;
                }

                if (currentCommand.ToLower() == "synchronize")
                {
                    mgr.Synchronize(connection.Name);
                }

                if (currentCommand.ToLower() == "select-exampledata")
                {
                    Console.Write(@"Entity: ");
                    // The typed number indexes DataEntityDefinitions directly, and up to 10 rows
                    // are requested. The output shows only the first three columns, each padded to
                    // 20 characters.
                    var entityIndex = int.Parse(Console.ReadLine());
                    var data = mgr.LoadData(connection.Name, connection.DataEntityDefinitions[entityIndex], 10);
                    Console.WriteLine(@"{0} {1} {2}", data.Columns[0].ColumnName.PadRight(20), data.Columns[1].ColumnName.PadRight(20), data.Columns[2].ColumnName.PadRight(20));
                    Console.WriteLine(@"--------------------------------------------------------------------------------");
                    foreach (DataRow dataRow in data.Rows)
                    {
                        Console.WriteLine(@"{0} {1} {2}", dataRow[0].ToString().PadRight(20), dataRow[1].ToString().PadRight(20), dataRow[2].ToString().PadRight(20));
                    }
                }

                if (currentCommand.ToLower() == "abort")
                {
                    mgr.AbortSynchronization(connection.Name);
                }

                if (currentCommand.ToLower() == "show-configuration")
                {
                    Console.WriteLine(@"Name:       {0}", connection.Name);
                    Console.WriteLine(@"Interval:   {0}", connection.Interval);
                    // The FirstRun value is what is shown under the "Next Run" label.
                    Console.WriteLine(@"Next Run:   {0}", connection.FirstRun);
                    Console.WriteLine(@"Enabled:    {0}", connection.IsEnabled);
                    Console.WriteLine(@"Conflicts:  {0}", connection.ConflictResolution.Mode);
                }

                if (currentCommand.ToLower() == "history")
                {
                    foreach (var synchronizationResult in mgr.GetHistory(connection.Name))
                    {
                        Console.WriteLine(@"{0} - {1}", synchronizationResult.StartTime, synchronizationResult.EndTime);
                    }
                }

                if (currentCommand.ToLower() == "log")
                {
                    // A null start time is passed here, whereas ConnectionLogger passes its last
                    // seen timestamp.
                    foreach (var logEntry in mgr.GetLog(connection.Name, null))
                    {
                        string logEntryFormatted = logEntry.Message;
                        // Messages longer than 50 characters are cut to 47 plus "...". For
                        // example, a 60-character message prints its first 47 characters followed
                        // by the dots.
                        if (logEntryFormatted.Length > 50)
                        {
                            logEntryFormatted = logEntryFormatted.Substring(0, 47) + @"...";
                        }

                        Console.WriteLine(@"{0} : {1} '{2}'", logEntry.Timestamp.ToString().PadRight(10), logEntry.LoggingLevel.ToString().PadRight(10), logEntryFormatted);
                    }
                }
            }
        }
    }
}
