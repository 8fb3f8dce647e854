/*
 * Severity levels attached to dynamic column validation results.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public enum Severity
    {
        Error,
        Warning,
        Success,
        Information,
    }
}
