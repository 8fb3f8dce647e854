using System;
using System.Threading;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
    /// <summary>
    /// Lock with one exclusive "dominator" and any number of "sub" holders. The dominator waits
    /// until all subs have left, and new subs cannot enter while it holds the lock.
    /// </summary>
    public class DominatorCriticalSection
    {
        private readonly EventWaitHandle _waitForSubs = new AutoResetEvent(false);
        private readonly object _dominatorLock = new object();
        private int _activeSubs;

        /// <summary>
        /// Enters the critical section. No other threads are allowed to execute until the returned instance of <see cref="IDisposable" /> is disposed.
        /// If any other calls to any of the critical sections in this object are currently active, the calling thread will continue to
        /// wait until these calls have completed.
        /// </summary>
        public IDisposable Enter()
        {
            Logger.Write(LoggingLevel.Trace, $"Thread {Thread.CurrentThread.ManagedThreadId}: Trying to enter dominator monitor.");
            // The monitor is held until the returned object is disposed, and it must be released
            // on the same thread.
            Monitor.Enter(_dominatorLock);
            Logger.Write(LoggingLevel.Trace, $"Thread {Thread.CurrentThread.ManagedThreadId}: Dominator monitor entered.");

            // Loops because the auto-reset event is signalled on every sub exit; the count is
            // checked again after each wake-up.
            while (_activeSubs > 0)
            {
                Logger.Write(LoggingLevel.Trace, $"Thread {Thread.CurrentThread.ManagedThreadId}: Waiting for {_activeSubs} subs.");
                _waitForSubs.WaitOne();
            }

            Logger.Write(LoggingLevel.Trace, $"Thread {Thread.CurrentThread.ManagedThreadId}: Dominator section entered.");

            return new DisposableWrapper(
                () => { Monitor.Exit(_dominatorLock); }
                );
        }

        /// <summary>
        /// Enters the critical section as a non-dominator call. Any call to this method will wait until the state of the critical section allows it to enter. No threads are allowed to enter while an active call to act as the dominator has been made.
        /// </summary>
        public IDisposable EnterSub()
        {
            // Taking the dominator lock briefly blocks new subs while a dominator is active.
            lock (_dominatorLock)
            {
                Interlocked.Increment(ref _activeSubs);
            }

            return new DisposableWrapper(
                () =>
                {
                    Interlocked.Decrement(ref _activeSubs);
                    // Wakes one waiting dominator, which then checks the count again.
                    _waitForSubs.Set();
                });
        }

        private class DisposableWrapper : IDisposable
        {
            private readonly Action _disposeAction;

            public DisposableWrapper(System.Action disposeAction)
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
