namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Tells for a conflict resolution mode whether it takes a focused entity and under which name it
    /// is shown: the winning entity of WinnerLoser, the master entity of KeepBoth.
    /// </summary>
    public class FocusedEntityDetails
    {
        private FocusedEntityDetails(string focusedEntityName, bool usesFocusedEntity)
        {
            FocusedEntityName = focusedEntityName;
            UsesFocusedEntity = usesFocusedEntity;
        }

        public string FocusedEntityName { get; }

        public bool UsesFocusedEntity { get; }

        public static FocusedEntityDetails GetFor(ConflictResolutionMode mode)
        {
            switch (mode)
            {
                case ConflictResolutionMode.WinnerLoser:
                    return new FocusedEntityDetails("WinningEntity", true);
                case ConflictResolutionMode.KeepBoth:
                    return new FocusedEntityDetails("MasterEntity", true);
                default:
                    return new FocusedEntityDetails("FocusedEntity", false);
            }
        }
    }
}
