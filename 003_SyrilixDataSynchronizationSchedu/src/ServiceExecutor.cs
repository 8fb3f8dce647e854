/*
 * Runs a background scheduler loop that, about once a minute, asks the synchronization system for
 * its connections and starts each one whose schedule says it is due and that is not already
 * running. Start reads the configured scheduling tolerance and then launches the worker thread,
 * which runs RunSynchronization. Each pass goes from StartScheduledConnections to
 * GetScheduledConnections, which filters the connections with ShouldRun, and then calls
 * Synchronize for each survivor. Stop signals a shared event that the worker waits on between
 * passes, then joins the thread with a two-minute limit.
 */
namespace Syrilix.Data.Synchronization.Scheduler
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Configuration;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Threading;
    using Syrilix.CloudConnector.Common;
    using Syrilix.Common;
    using Syrilix.Data.Synchronization.Api.Client;
    using Syrilix.Data.Synchronization.System.Client;
    using Syrilix.Data.Synchronization.System.Common;
    using Syrilix.Diagnostics;

    internal class ServiceExecutor
    {
        #region Constants

        /// <summary>
        /// Pause between passes, in milliseconds; 60000 gives the 60-second wait that the log
        /// message reports.
        /// </summary>
        private const int INTERVAL = 60000;
        private const string ERROR_STARTING_SERVICE_MESSAGE = "Error starting windows service: '{0}'";
        private const string ERROR_STOPPING_WINDOWS_SERVICE_MESSAGE = "Error stopping windows service: {0}";
        private const string SYNCHRONIZATION_ABORTED_MESSAGE = "Synchronization run aborted due to the following error: {0}";

        #endregion

        #region Fields and Properties

        private static readonly TimeSpan DEFAULT_SCHEDULING_TOLERANCE = new TimeSpan(0, 5, 0);

        /// <summary>
        /// Static, so every instance shares it; an AutoResetEvent stays set until one WaitOne
        /// consumes it, so a Stop issued during a pass takes effect at the next wait.
        /// </summary>
        private static readonly AutoResetEvent _stopSynchronizationEvent = new AutoResetEvent(false);
        private Thread _synchronizationThread;
        /// <summary>
        /// Static and created by the first constructor only; later instances reuse the same object
        /// and its ApiCallException registration.
        /// </summary>
        private static RetryingOperation _retryingOperation;

        /// <summary>
        /// Holds the five-minute default until Start replaces it with a configured tolerance.
        /// </summary>
        private SchedulingCalculator _schedulingCalculator = new SchedulingCalculator(DEFAULT_SCHEDULING_TOLERANCE);

        #endregion

        #region Construction and Destruction

        public ServiceExecutor()
        {
            if (_retryingOperation == null)
            {
                _retryingOperation = new RetryingOperation();
                _retryingOperation.AddException<ApiCallException>();
            }
        }

        #endregion

        #region Methods

        public void Start()
        {
            try
            {
                var schedulingToleranceInMinutesString = ConfigurationManager.AppSettings["SchedulingToleranceInMinutes"];
                // A value of "10" gives a ten-minute tolerance; a missing or non-numeric value
                // fails TryParse and keeps the default.
                if (int.TryParse(schedulingToleranceInMinutesString, out var schedulingToleranceInMinutes))
                {
                    _schedulingCalculator = new SchedulingCalculator(new TimeSpan(0, schedulingToleranceInMinutes, 0));
                }

                _synchronizationThread = new Thread(RunSynchronization);
                _synchronizationThread.Start();
            }
            catch (Exception exception)
            {
                Logger.LogException(new ApplicationException(string.Format(ERROR_STARTING_SERVICE_MESSAGE, exception.Message), exception));
                throw;
            }

            Logger.Write(LoggingLevel.Info, "-> Windows service started.");
        }

        private void RunSynchronization()
        {
            while (true)
            {
                try
                {
                    Logger.Write(LoggingLevel.Low, "Starting synchronization run for all currently scheduled items.");
                    // The whole pass runs through the shared retrying operation, which was given
                    // ApiCallException in the constructor.
                    _retryingOperation.Execute("Starting scheduled connections", StartScheduledConnections);

                    Logger.Write(LoggingLevel.Low, "Scheduler waits {0:0} seconds...", INTERVAL / 1000);
                    // WaitOne returns true only when Stop has set the event; a timeout means the
                    // loop simply starts the next pass.
                    if (_stopSynchronizationEvent.WaitOne(INTERVAL))
                    {
                        break;
                    }
                }
                catch (ThreadAbortException)
                {
                    Logger.Write(LoggingLevel.Standard, "Synchronization main thread has been aborted.");
                }
                catch (Exception exception)
                {
                    Logger.LogException(new ApplicationException(string.Format(SYNCHRONIZATION_ABORTED_MESSAGE, exception.Message), exception));
                    // After an error, the loop ends at once for exceptions marked to escalate;
                    // otherwise it waits one interval (or for Stop) before trying again.
                    if (exception.IsMarkedToEscalate() || _stopSynchronizationEvent.WaitOne(INTERVAL))
                    {
                        break;
                    }
                }
            }

            Logger.Write(LoggingLevel.Standard, "Exiting synchronization main thread.");
        }

        private void StartScheduledConnections()
        {
            // Every connection was filtered before this loop begins, so the schedule decisions are
            // not affected by the runs started here.
            foreach (var connection in GetScheduledConnections())
            {
                Logger.Write(LoggingLevel.Low, "Starting synchronization connection {0}.", connection.Name);
                SynchronizationManager.CurrentSystem.Synchronize(connection.Name);
            }
        }

        private IEnumerable<ConnectionModel> GetScheduledConnections()
        {
            Logger.Write(LoggingLevel.Low, "Searching for connections that are scheduled to execute.");
            // The final ToList forces ShouldRun to run for every connection now, instead of lazily
            // while the caller is synchronizing.
            return SynchronizationManager.CurrentSystem.GetConnections().ToList().Select(ModelConverter.Convert).Select(x => x).Where(ShouldRun).ToList();
        }

        private bool ShouldRun(ConnectionModel connection)
        {
            try
            {
                // A null schedule also makes this comparison false, so from here on only a missing
                // Interval can make the schedule invalid.
                if (connection.Schedule?.Enabled != true)
                {
                    Logger.Write(LoggingLevel.Low, "Connection '{0}' is disabled and therefore it will not be executed.", connection.Name);
                    return false;
                }

                if (connection.Schedule is null || !connection.Schedule.Interval.HasValue)
                {
                    Logger.Write(LoggingLevel.Info, "Connection '{0}' has no valid schedule defined and therefore will not be executed.", connection.Name);
                    return false;
                }

                // Interval is in minutes, as the log line and the TimeSpan.FromMinutes call below
                // show.
                var interval = connection.Schedule.Interval.Value;
                var executionStart = connection.Schedule.Start;

                Logger.Write(LoggingLevel.Medium, "Determining if connection '{0}' with an execution interval of {1} minutes is scheduled for execution.", connection.Name, interval);

                var executionState = ModelConverter.Convert(SynchronizationManager.CurrentSystem.GetExecutionState(connection.Name));
                // The last run is the latest EndTime in the history; it is null when the history
                // is empty.
                var lastExecution = SynchronizationManager.CurrentSystem.GetHistory(connection.Name).OrderBy(x => x.EndTime).LastOrDefault()?.EndTime;

                var connectionIsRunning = executionState.IsRunning == true;

                var scheduleState = _schedulingCalculator.GetScheduleState(executionStart, TimeSpan.FromMinutes(interval), lastExecution);

                // A due connection that is still executing is skipped for this pass and checked
                // again on the next one.
                if (scheduleState.RunNow && connectionIsRunning)
                {
                    string failure =
                        "The connection '{0}' should be started, but since there already is an active execution of this connection it can not be started yet. Presumably the configured interval is too short compared to the amount of data that is synchronized. An adjustment of the schedule for this connection should be considered.";
                    Logger.Write(LoggingLevel.Info, failure, connection.Name);
                    return false;
                }

                if (!scheduleState.RunNow)
                {
                    Logger.Write(LoggingLevel.Low, "Connection " + connection.Name + " is not scheduled to run now. Next run will be on " + scheduleState.NextRun.ToHumanReadableDateTime() + ".");
                    return false;
                }

                return true;
            }
            catch (ApiCallException exception)
            {
                Logger.LogException(new ApplicationException(string.Format(SYNCHRONIZATION_ABORTED_MESSAGE, exception.Message), exception));
            }

            return false;
        }

        public void Stop()
        {
            Logger.Write(LoggingLevel.Info, "Stopping windows service...");
            _stopSynchronizationEvent.Set();

            try
            {
                // Waits up to 120000 ms, which is 2 * INTERVAL, so it matches the seconds in the
                // error message; a thread still inside a long Synchronize call may exceed this.
                var stopped = _synchronizationThread.Join(2 * 60 * 1000);
                if (!stopped)
                {
                    Logger.Write(LoggingLevel.Error, string.Format("Scheduler thread could not be aborted within {0:0} seconds!", 2 * INTERVAL / 1000));
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(new ApplicationException(string.Format(ERROR_STOPPING_WINDOWS_SERVICE_MESSAGE, exception.Message), exception));
            }

            // Logged after a timeout too, so this line does not prove that the worker thread has
            // ended.
            Logger.Write(LoggingLevel.Info, "-> Windows service stopped.");
        }

        #endregion
    }
}
