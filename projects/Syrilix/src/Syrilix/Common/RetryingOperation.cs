using System;
using System.Threading;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
    /// <summary>
    /// Runs an operation and runs it again, after a waiting period, when it fails with an exception
    /// that the filter matches, until MaximumAttempts attempts have been made. Other exceptions, and
    /// the failure of the last attempt, propagate.
    /// </summary>
    public class RetryingOperation : ExceptionFilter
    {
        public int MaximumAttempts { get; set; } = 3;

        /// <summary>
        /// Milliseconds between two attempts.
        /// </summary>
        public int WaitingPeriod { get; set; } = 1000;

        public void Execute(string description, Action operation)
        {
            Execute<object>(description, () =>
            {
                operation();
                return null;
            });
        }

        public T Execute<T>(string description, Func<T> operation)
        {
            ErrorHandling.CheckForNull(nameof(operation), operation);

            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return operation();
                }
                catch (Exception ex) when (attempt < MaximumAttempts && IsMatch(ex))
                {
                    Logger.Write(LoggingLevel.Warn, "{0} failed (attempt {1} of {2}): {3} Retrying in {4} ms.",
                        description, attempt, MaximumAttempts, ex.Message, WaitingPeriod);
                    if (WaitingPeriod > 0)
                    {
                        Thread.Sleep(WaitingPeriod);
                    }
                }
            }
        }

        /// <summary>
        /// The same retries for an asynchronous operation; the waiting period does not block a thread.
        /// </summary>
        public async global::System.Threading.Tasks.Task<T> ExecuteAsync<T>(string description, Func<global::System.Threading.Tasks.Task<T>> operation)
        {
            ErrorHandling.CheckForNull(nameof(operation), operation);

            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return await operation().ConfigureAwait(false);
                }
                catch (Exception ex) when (attempt < MaximumAttempts && IsMatch(ex))
                {
                    Logger.Write(LoggingLevel.Warn, "{0} failed (attempt {1} of {2}): {3} Retrying in {4} ms.",
                        description, attempt, MaximumAttempts, ex.Message, WaitingPeriod);
                    if (WaitingPeriod > 0)
                    {
                        await global::System.Threading.Tasks.Task.Delay(WaitingPeriod).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
