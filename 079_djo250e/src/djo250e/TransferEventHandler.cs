using System;
using System.Threading;

namespace djo250e
{
    /// <summary>
    /// Represents a class that handles upload/download events.
    /// </summary>
    internal sealed class TransferEventHandler : yx
    {
        /// <summary>
        /// Updated with Interlocked from transfer callbacks, so increments from concurrent
        /// transfers are not lost.
        /// </summary>
        private int completedCount = 0;
        /// <summary>
        /// Holds only the most recent failure; an earlier error is overwritten by a later one.
        /// </summary>
        private Exception lastError;

        /// <summary>
        /// Intentionally empty.
        /// </summary>
        public void Tm(jrM operation)
        {
        }

        /// <summary>
        /// Intentionally empty.
        /// </summary>
        public void TW(jrM operation)
        {
        }

        /// <summary>
        /// Intentionally empty.
        /// </summary>
        public void TV(jrM operation)
        {
        }

        /// <summary>
        /// Intentionally empty.
        /// </summary>
        public void lQ(jrM operation, yT transfer)
        {
        }

        /// <summary>
        /// Increments the counter.
        /// </summary>
        public void lU(jrM operation, yT transfer)
        {
            Interlocked.Increment(ref this.completedCount);
        }

        /// <summary>
        /// Increments the counter and stores the reported exception.
        /// </summary>
        public void X(jrM operation, yT transfer, Exception error)
        {
            // A failed transfer still counts as completed, so the count covers finished transfers
            // whether or not they succeeded.
            Interlocked.Increment(ref this.completedCount);
            // Written without a lock; a reader on another thread sees whichever failure was stored
            // last.
            this.lastError = error;
        }

        /// <summary>
        /// Intentionally empty.
        /// </summary>
        public void Tj(string value)
        {
        }

        /// <summary>
        /// Returns the stored exception, any exception that might have been reported by the 
        /// X method.
        /// </summary>
        /// <returns>The stored exception.</returns>
        public Exception H()
        {
            return this.lastError;
        }

        /// <summary>
        /// Returns the count of completed operations.
        /// </summary>
        /// <returns>The count.</returns>
        public int y()
        {
            // A plain read of the counter, so a caller polling during transfers may see a value
            // that is already stale.
            var result = this.completedCount;
            return result;
        }
    }
}
