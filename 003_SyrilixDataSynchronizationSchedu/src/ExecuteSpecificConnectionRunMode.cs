/*
 * Run mode chosen by -execute. It checks the named connection against the system's connection
 * list, starts its synchronization and waits until the system reports it running. It then polls
 * the execution state every 500 ms while a ConnectionLogger copies the connection's log to the
 * Logger. A missing or unknown name prints a message and the list of connections instead.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using CommandLine.Utility;

using Syrilix.Common;
using Syrilix.Diagnostics;

using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.System.Client;

namespace Syrilix.Data.Synchronization.Scheduler
{
    class ExecuteSpecificConnectionRunMode : RunMode
    {
        const string EXECUTE_CONNECTION_PARAMETER = "-execute";

        public override bool CanHandleArguments(string[] args)
        {
            return args.Contains(EXECUTE_CONNECTION_PARAMETER, StringComparer.InvariantCultureIgnoreCase);
        }

        public override void Run(string[] args)
        {
            var system = SynchronizationManager.CurrentSystem;
            // An empty result means no usable name was given.
            string connectionName = ReadConnectionName(args);

            if (string.IsNullOrEmpty(connectionName))
            {
                PrintMissingConnectionName();
                return;
            }

            var connectionNames = system.GetConnections().Select(x => x.Name);
            // The match ignores case, but the argument as typed is what gets passed on to the
            // system.
            if (!connectionNames.Contains(connectionName, StringComparer.InvariantCultureIgnoreCase))
            {
                PrintUnknownConnection(connectionName);
                return;
            }

            Exception synchronizationException = null;

            // The start and the wait for the running state happen on a separate thread named after
            // the connection. Any exception is stored and rethrown here after Join, so failures
            // still surface from Run.
            var thread = new Thread(() =>
            {
                try
                {
                    system.Synchronize(connectionName);

                    var watch = Stopwatch.StartNew();
                    // Spins without sleeping until IsRunning is true, and throws once more than
                    // 10000 ms have passed.
                    while (!system.GetExecutionState(connectionName).IsRunning)
                    {
                        if (watch.ElapsedMilliseconds > 10000)
                        {
                            throw ErrorHandling.CreateException("System did not respond!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    synchronizationException = ex;
                }
            })
            {
                Name = connectionName
            };
            thread.Start();
            thread.Join();

            if (synchronizationException != null)
            {
                throw synchronizationException;
            }

            var logger = new ConnectionLogger(connectionName);
            while (true)
            {
                var executionState = system.GetExecutionState(connectionName);
                // The state is read before the log update, so the last log entries are still
                // written on the pass that finds the connection stopped.
                logger.Update();

                if (!executionState.IsRunning)
                {
                    break;
                }

                Thread.Sleep(500);
            }

            Thread.Sleep(2000);
            Console.WriteLine(Texts.SynchronizationCompleteMessage);
        }

        private static string ReadConnectionName(string[] args)
        {
            var commandLineArguments = new Arguments(args);
            // A value of "true" is treated the same as a missing value, so it can never name a
            // connection.
            if (commandLineArguments["execute"] == null || commandLineArguments["execute"] == "true")
            {
                return string.Empty;
            }

            return commandLineArguments["execute"];
        }

        private static void PrintUnknownConnection(string connectionName)
        {
            Console.WriteLine(Texts.UnknownConnectionNameMessage, connectionName);
            PrintConnections();
        }

        private static void PrintMissingConnectionName()
        {
            Console.WriteLine(Texts.MissingConnectionNameErrorMessage);
            PrintConnections();
        }

        private static void PrintConnections()
        {
            foreach (var connection in SynchronizationManager.CurrentSystem.GetConnections())
            {
                // Names are padded to 30 characters so that the enabled state lines up in a
                // column.
                Console.WriteLine(@"{0} {1}", connection.Name.PadRight(30), connection.IsEnabled ? "Enabled" : "Disabled");
            }
        }
    }
}
