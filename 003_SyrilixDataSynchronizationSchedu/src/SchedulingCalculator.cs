using System;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Scheduler
{
    /// <summary>
    /// Calculates the next execution time for a synchronization.
    /// </summary>
    public class SchedulingCalculator
    {
        private readonly Func<DateTime> _getCurrentDate;
        private readonly TimeSpan _schedulingTolerance;
        

        /// <summary>
        /// Creates a new <see cref="SchedulingCalculator"/> that calculates the next execution time.
        /// </summary>
        /// <param name="schedulingTolerance">The scheduling tolerance.</param>
        public SchedulingCalculator(TimeSpan schedulingTolerance)
            : this(() => DateTime.Now, schedulingTolerance)
        {}

        /// <summary>
        /// Creates a new <see cref="SchedulingCalculator"/> that calculates the next execution time.
        /// </summary>
        /// <param name="getCurrentDate">A function returning the <see cref="DateTime"/> to calculate against.</param>
        /// <param name="schedulingTolerance">The scheduling tolerance.</param>
        public SchedulingCalculator(Func<DateTime> getCurrentDate, TimeSpan schedulingTolerance)
        {
            _getCurrentDate = getCurrentDate;
            _schedulingTolerance = schedulingTolerance;
        }


        /// <summary>
        /// Gets the schedule state for the next synchronization.
        /// </summary>
        /// <param name="start">The start date of the synchronization.</param>
        /// <param name="interval">The interval between synchronizations.</param>
        /// <param name="lastRun">The last time the synchronization was run.</param>
        /// <returns>Schedule state for the next synchronization.</returns>
        public ScheduleState GetScheduleState(DateTime? start, TimeSpan interval, DateTime? lastRun)
        {
            // A missing start means the schedule is aligned from DateTime.MinValue.
            if (start == null)
            {
                start = DateTime.MinValue;
            }

            var currentDate = _getCurrentDate();
            if (currentDate < start)
            {
                
                // Before the start, the first run is the start itself.
                return ScheduleState.ScheduledForLater(start.Value);
            }

            // The current date is read a second time here, so a clock that moves between calls can
            // give a slightly different value from currentDate.
            var timeSinceStart = _getCurrentDate() - start.Value;
            var totalMinutesSinceStart = timeSinceStart.TotalMinutes;
            var minutesRemainingFromInterval = totalMinutesSinceStart % interval.TotalMinutes;
            // Start of the current interval. Example: start 08:00, interval 60 min, now 10:07,
            // remainder 7, interval start 10:00, next run 11:00.
            var totalMinutesInInterval = start.Value.AddMinutes(totalMinutesSinceStart - minutesRemainingFromInterval);
            var nextRun = totalMinutesInInterval + interval;

            // A run at or after the current interval start means this interval is done.
            if (lastRun != null && lastRun.Value >= totalMinutesInInterval)
            {
                return ScheduleState.ScheduledForLater(nextRun);
            }

            // Runs now only within the tolerance after the interval start; with a 5-minute
            // tolerance 10:07 waits for 11:00, while 10:04 runs now.
            if (minutesRemainingFromInterval > _schedulingTolerance.TotalMinutes)
            {
                return ScheduleState.ScheduledForLater(nextRun);
            }

            return ScheduleState.ScheduledForNow;
        }
    }
}
