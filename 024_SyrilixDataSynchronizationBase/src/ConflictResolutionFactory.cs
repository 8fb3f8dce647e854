/*
 * Maps a conflict resolution definition's Mode to a new strategy instance. Only the winner/loser
 * and keep-both strategies receive the definition's FocusedEntity. A null definition returns null.
 */
using Syrilix.Data.Synchronization.Common;
using Syrilix.Common;
using static Syrilix.Diagnostics.Logger;
using Syrilix.Data.Sdr;

namespace Syrilix.Data.Synchronization.Base
{
    internal static class ConflictResolutionFactory
    {
        public static IConflictResolutionStrategy CreateConflictResolution(IConflictResolutionDefinition conflictResolution)
        {
            if(conflictResolution == null)
            {
                return null;
            }

            if(conflictResolution.Mode == ConflictResolutionMode.FailAndAbort)
            {
                return new ConflictFailAndAbort();
            }
            else if(conflictResolution.Mode == ConflictResolutionMode.WarnAndContinue)
            {
                return new ConflictWarnAndContinue();
            }            
            else if(conflictResolution.Mode == ConflictResolutionMode.WinnerLoser)
            {
                return new ConflictWinnerLoser(conflictResolution.FocusedEntity);
            }
            else if (conflictResolution.Mode == ConflictResolutionMode.KeepBoth)
            {
                return new ConflictKeepBoth(conflictResolution.FocusedEntity);
            }
            // Any mode other than the four handled above also returns null, so callers must handle
            // a null strategy.
            return null;
        }
    }
}
