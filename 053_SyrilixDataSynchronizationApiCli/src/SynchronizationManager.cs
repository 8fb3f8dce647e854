/*
 * Lazily builds one SynchronizationSystem on the first read of CurrentSystem and reuses it, so the
 * backend-service check and address choice happen on that first read.
 */
namespace Syrilix.Data.Synchronization.Api.Client
{
    using Syrilix.Data.Synchronization.Common;

    public static class SynchronizationManager
    {
        private static ISynchronizationSystem _system;

        public static ISynchronizationSystem CurrentSystem
        {
            get
            {
                return _system ?? (_system = CreateSynchronizationSysten());
            }
        }

        private static ISynchronizationSystem CreateSynchronizationSysten()
        {
            return new SynchronizationSystem();
        }
    }
}
