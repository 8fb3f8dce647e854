/*
 * Defines the three ways Logger reacts when writing a log entry fails.
 */
namespace Syrilix.Diagnostics
{
    public enum ExceptionHandling
    {
        Ignore,
        Log,
        Throw
    }
}
