using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix
{
    /// <summary>
    /// Blocking waits for tasks, for synchronous callers. The task's own exception is thrown, not
    /// an AggregateException. (In the root namespace, so every Syrilix namespace sees one copy.)
    /// </summary>
    public static class TaskWaitExtender
    {
        public static void WaitFor(this Task task)
        {
            task.GetAwaiter().GetResult();
        }

        public static T WaitFor<T>(this Task<T> task)
        {
            return task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Stops waiting with an OperationCanceledException once the source is cancelled.
        /// </summary>
        public static void WaitFor(this Task task, CancellationTokenSource cancellationTokenSource)
        {
            WaitUntilDoneOrCancelled(task, cancellationTokenSource);
            task.GetAwaiter().GetResult();
        }

        public static T WaitFor<T>(this Task<T> task, CancellationTokenSource cancellationTokenSource)
        {
            WaitUntilDoneOrCancelled(task, cancellationTokenSource);
            return task.GetAwaiter().GetResult();
        }

        private static void WaitUntilDoneOrCancelled(Task task, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                task.Wait(cancellationTokenSource.Token);
            }
            catch (AggregateException)
            {
                // The task's exception is thrown unwrapped by the caller's GetResult.
            }
        }
    }

    public static class BooleanExtender
    {
        public static bool IsFalse(this bool value) => !value;
    }
}
