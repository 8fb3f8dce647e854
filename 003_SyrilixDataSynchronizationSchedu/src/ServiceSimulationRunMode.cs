/*
 * A RunMode that runs ServiceExecutor in the console instead of as a service. It is chosen when
 * the arguments contain -simulateService in any letter case, and it runs until 'q' is pressed.
 */
using System;
using System.Linq;
using System.Threading;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Scheduler
{
    internal class ServiceSimulationRunMode : RunMode
    {
        #region Constants

        private const string SIMULATE_SERVICE_PARAMETER = "-simulateService";

        #endregion

        public override bool CanHandleArguments(string[] args)
        {
            return args.Contains(SIMULATE_SERVICE_PARAMETER, StringComparer.InvariantCultureIgnoreCase);
        }

        public override void Run(string[] args)
        {
            Console.WriteLine("Starting service simulation. Press 'q' to exit.");

            var executor = new ServiceExecutor();
            executor.Start();

            // ReadKey is called only when a key is waiting, so the loop never blocks. Keys other
            // than 'q' are consumed and ignored, and the loop checks every 500 ms.
            while ((!Console.KeyAvailable) || (Console.ReadKey(true).KeyChar != 'q'))
            {
                Thread.Sleep(500);
            }

            executor.Stop();
        }
    }
}
