/*
 * A gate where any number of threads can hold a sub section at once, while the dominator section
 * waits until the count of active subs reaches zero and, by holding a monitor, keeps new subs from
 * entering. Enter and EnterSub both return an IDisposable that leaves the section when disposed.
 */
using System;
using System.Threading;
using Syrilix.Diagnostics;

namespace Syrilix.CloudConnector.Common
{
    public class DominatorCriticalSection
    {
        /// <summary>
        /// Set by every sub exit to wake a waiting dominator so it re-checks the count.
        /// </summary>
        private readonly EventWaitHandle _waitForSubs = new AutoResetEvent(false);
        private readonly object _dominatorLock = new Object();
        private int _activeSubs;

        public IDisposable Enter()
        {
            Logger.Write(LoggingLevel.All, $"Thread {Thread.CurrentThread.ManagedThreadId}: Trying to enter dominator monitor.");
            // The monitor stays held for the whole dominator section and is released only by
            // disposing the result, which must happen on the same thread because Monitor.Exit
            // requires the owning thread.
            Monitor.Enter(_dominatorLock);
            Logger.Write(LoggingLevel.All, $"Thread {Thread.CurrentThread.ManagedThreadId}: Dominator monitor entered.");

            // Looped because one signal may arrive while other subs remain: with two subs active,
            // the first exit wakes the dominator at a count of 1 and it waits again.
            while (_activeSubs > 0)
            {
                Logger.Write(LoggingLevel.All, $"Thread {Thread.CurrentThread.ManagedThreadId}: Waiting for {_activeSubs} subs.");
                _waitForSubs.WaitOne();
            }

            Logger.Write(LoggingLevel.All, $"Thread {Thread.CurrentThread.ManagedThreadId}: Dominator section entered.");

            return new DisposableWrapper(() => Monitor.Exit(_dominatorLock));
        }

        public IDisposable EnterSub()
        {
            lock (_dominatorLock)
            {
                // Incremented under the dominator's lock, so a sub cannot start while a dominator
                // is inside or waiting.
                Interlocked.Increment(ref _activeSubs);
            }

            // The exit does not take the lock, so subs can leave while a dominator waits holding
            // it; each Dispose call decrements once, so the result must be disposed exactly once.
            var disposableWrapper = new DisposableWrapper(() =>
                                                          {
                                                              Interlocked.Decrement(ref _activeSubs);
                                                              _waitForSubs.Set();
                                                          });
            return disposableWrapper;
        }

        private class DisposableWrapper : IDisposable
        {
            private readonly Action _disposeAction;

            public DisposableWrapper(Action disposeAction)
            {
                _disposeAction = disposeAction;
            }

            public void Dispose()
            {
                _disposeAction();
            }
        }
    }
}
