/*
 * Windows service shell. Start, stop and shutdown are passed on to one ServiceExecutor created in
 * the constructor, while continue, pause, custom commands, session changes and power events are
 * only logged.
 */
using System.ServiceProcess;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Scheduler
{
    public partial class WindowsService : ServiceBase
    {
        #region Fields and Properties

        private readonly ServiceExecutor _executor;

        #endregion

        #region Construction and Destruction

        public WindowsService()
        {
            InitializeComponent();

            // Each service instance owns its own executor. The executor's RetryingOperation and
            // stop event are static, so they are shared across instances.
            _executor = new ServiceExecutor();
        }

        #endregion

        #region Methods

        protected override void OnStart(string[] args)
        {
            Logger.Write(LoggingLevel.Standard, "Service received start event.");

            // ServiceExecutor.Start rethrows after logging, so a failure to start the thread
            // reaches ServiceBase.
            _executor.Start();
        }

        protected override void OnStop()
        {
            Logger.Write(LoggingLevel.Standard, "Service received stop event.");

            _executor.Stop();
        }

        /// <summary>
        /// Only logs; the executor's loop is not touched and keeps running.
        /// </summary>
        protected override void OnContinue()
        {
            base.OnContinue();

            Logger.Write(LoggingLevel.Standard, "Service received continue event.");
        }

        protected override void OnShutdown()
        {
            base.OnShutdown();

            Logger.Write(LoggingLevel.Standard, "Service received shutdown event.");

            // Stops the executor the same way OnStop does, waiting up to two minutes for the loop
            // thread.
            _executor.Stop();
        }

        protected override void OnCustomCommand(int command)
        {
            base.OnCustomCommand(command);

            Logger.Write(LoggingLevel.Standard, "Service received custom command {0}.", command);
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            base.OnSessionChange(changeDescription);

            Logger.Write(LoggingLevel.Standard, "Service received session change event. Session: {0}, Reason: '{1}'.", changeDescription.SessionId, changeDescription.Reason);
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            Logger.Write(LoggingLevel.Standard, "Service received power event: {0}.", powerStatus);

            // The base method's return value is passed back unchanged, so logging does not change
            // how the power event is answered.
            return base.OnPowerEvent(powerStatus);
        }

        /// <summary>
        /// Pausing only logs; scheduled synchronizations keep running.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            Logger.Write(LoggingLevel.Standard, "Service received pause event.");
        }

        #endregion
    }
}
