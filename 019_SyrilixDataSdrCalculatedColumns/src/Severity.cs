/*
 * Three levels for validation results; of these, only Error makes ValidationResults report
 * failure.
 */
namespace Syrilix.Data.Sdr.CalculatedColumns
{
    public enum Severity
    {
        Information,
        Warning,
        Error
    }
}
