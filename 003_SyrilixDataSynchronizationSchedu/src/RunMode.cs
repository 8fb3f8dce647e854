/*
 * Base for run modes. CanHandleArguments decides whether a mode takes the command line, and Run
 * executes it.
 */
namespace Syrilix.Data.Synchronization.Scheduler
{
    abstract class RunMode
    {
        public abstract bool CanHandleArguments(string[] args);

        public abstract void Run(string[] args);
    }
}
