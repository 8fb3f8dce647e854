using System;

namespace Syrilix.Data.Synchronization.Scheduler
{
    /// <summary>
    /// Describes the state a synchronization should have relative to the current <see cref="DateTime"/>.
    /// </summary>
    public class ScheduleState
    {
        /// <summary>
        /// Instances come only from ScheduledForNow and ScheduledForLater.
        /// </summary>
        private ScheduleState(Boolean runNow, DateTime nextRun)
        {
            RunNow = runNow;
            NextRun = nextRun;
        }

        /// <summary>
        /// Gets a new <see cref="ScheduleState"/> that specifies that the synchronization should be run now.
        /// </summary>
        public static ScheduleState ScheduledForNow
        {
            // Each access creates a new state with NextRun set to the time of the call.
            get { return new ScheduleState(true, DateTime.Now); }
        }

        /// <summary>
        /// Gets a new <see cref="ScheduleState"/> that specifies that the synchronization should be run in the future.
        /// </summary>
        public static ScheduleState ScheduledForLater(DateTime nextRun)
        {
            return new ScheduleState(false, nextRun);
        }

        /// <summary>
        /// Gets whether the synchronization should be run now.
        /// </summary>
        public Boolean RunNow { get; private set; }

        /// <summary>
        /// Gets the next time the synchronization should be run.
        /// </summary>
        public DateTime NextRun { get; private set; }
    }
}
