namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A conflict resolution held in memory: the mode and, for the modes that take one, the focused entity.
    /// </summary>
    public class ConflictResolutionDescription : IConflictResolutionDefinition
    {
        public ConflictResolutionDescription(ConflictResolutionMode mode)
        {
            Mode = mode;
        }

        public ConflictResolutionMode Mode { get; set; }

        public string FocusedEntity { get; set; }

        public FocusedEntityDetails FocusedEntityDetails => FocusedEntityDetails.GetFor(Mode);

        public void CopyTo(IConflictResolutionDefinition otherConflictResolution)
        {
            otherConflictResolution.Mode = Mode;
            otherConflictResolution.FocusedEntity = FocusedEntity;
        }
    }
}
