/*
 * Fallback run mode that accepts any arguments and logs a warning listing them, joined by single
 * spaces.
 */
using System.Linq;

using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Scheduler
{
    class InvalidArgumentsRunMode : RunMode
    {
        public override bool CanHandleArguments(string[] args)
        {
            // Because this always matches, it must stay last in the run mode list.
            return true;
        }

        public override void Run(string[] args)
        {
            var sum = args.Aggregate(string.Empty, (current, item) => current + (item + " "));

            Logger.Write(LoggingLevel.Warning, "The specified arguments '{0}' are invalid!", sum.TrimEnd());
        }
    }
}
