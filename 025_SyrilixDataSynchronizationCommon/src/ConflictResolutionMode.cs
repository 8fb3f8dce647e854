/*
 * Lists the ways a conflict between the two sides can be resolved; ProviderDefinition checks
 * KeepBoth separately for each provider.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public enum ConflictResolutionMode
    {
        WinnerLoser,
        FailAndAbort,
        WarnAndContinue,
        KeepBoth,
        Source,
        Field,
        NewestWins,
        OldestWins
    }
}
