using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.System.Client
{
    /// <summary>
    /// Provides access to the <see cref="ISynchronizationSystem"/> on the current system.
    /// </summary>
    public static class SynchronizationManager
    {
        /// <summary>
        /// Created on first access and then reused; the check is not locked, so concurrent first
        /// calls may each build a system and the last assignment wins.
        /// </summary>
        private static ISynchronizationSystem _system;

        /// <summary>
        /// Gets a service client representing the current synchronization system.
        /// </summary>
        public static ISynchronizationSystem CurrentSystem => _system ?? (_system = CreateSynchronizationSysten());

        private static ISynchronizationSystem CreateSynchronizationSysten()
        {
            // Constructing the system starts the backend service if needed, so the first access
            // may block for up to a minute.
            return new SynchronizationSystem();
        }
    }
}
