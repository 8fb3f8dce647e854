/*
 * Severity levels in ascending order; Logger.Write relies on this order to compare against the
 * minimum.
 */
namespace Syrilix.Diagnostics
{
    public enum LoggingLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }
}
