/*
 * Run mode chosen when -console is present. It logs a start and a completion message, wraps any
 * exception in an ApplicationException for logging, and repeats while -askForNewRun is given and
 * the user answers y.
 */
using System;
using System.Linq;

using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Scheduler
{
    class ExecuteScheduledConnectionsRunMode : RunMode
    {
        const string CONSOLE_PARAMETER = "-console";
        const string FORCE_PARAMETER = "-force";
        const string ASK_FOR_NEW_RUN_PARAMETER = "-askForNewRun";

        public override bool CanHandleArguments(string[] args)
        {
            return args.Contains(CONSOLE_PARAMETER, StringComparer.InvariantCultureIgnoreCase);
        }

        public override void Run(string[] args)
        {
            var askForNewRun = args.Contains(ASK_FOR_NEW_RUN_PARAMETER, StringComparer.InvariantCultureIgnoreCase);
            var force = args.Contains(FORCE_PARAMETER, StringComparer.InvariantCultureIgnoreCase);
            var run = true;

            while (run)
            {
                try
                {
                    Logger.Write(LoggingLevel.Info, "Cloud Connector synchronization started in console mode.");

                    Logger.Write(LoggingLevel.Info, "-> Manual synchronization run completed.");
                }
                catch (Exception ex)
                {
                    // The exception is logged, not rethrown, so a failed pass still reaches the
                    // repeat prompt.
                    Logger.LogException(
                        new ApplicationException(
                            string.Format(Texts.ErrorStartingConsoleModeErrorMessage, ex.Message), ex));
                }

                // Without -askForNewRun the loop runs exactly once.
                run = askForNewRun && ConsoleUtilites.ReadYesNo(Texts.RestartSynchronizationMessage);
            }
        }
    }
}
