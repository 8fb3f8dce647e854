/*
 * A RunMode chosen only when no command-line arguments are given. It hosts WindowsService under
 * the Windows service control manager and logs the exit code once the service ends.
 */
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Scheduler
{
    internal class ServiceRunMode : RunMode
    {
        public override bool CanHandleArguments(string[] args)
        {
            return args.Length == 0;
        }

        public override void Run(string[] args)
        {
            var service = new WindowsService() { AutoLog = true };
            // ServiceBase.Run blocks until the service stops, so the exit code below is read after
            // shutdown.
            ServiceBase.Run(service);

            Logger.Write(LoggingLevel.Info, "Service exited with exit code {0}.", service.ExitCode);
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls are removed from non-DEBUG builds. It polls 100
        /// times at 100 ms, waiting up to about 10 seconds.
        /// </summary>
        [Conditional("DEBUG")]
        private static void WaitForDebugger()
        {
            Logger.Write(LoggingLevel.Medium, "Waiting for debugger to attach...");

            const int MAX_ATTEMPTS = 100;
            const int POLL_MS = 100;

            for (var attempt = 0; attempt < MAX_ATTEMPTS; attempt++)
            {
                if (Debugger.IsAttached)
                {
                    Logger.Write(LoggingLevel.Info, "Debugger is attached.");
                    return;
                }

                Thread.Sleep(POLL_MS);
            }

            Logger.Write(LoggingLevel.Medium, "No debugger within timeout.");
        }
    }
}
