namespace Syrilix.Data.Sdr.CalculatedColumns
{
    /// <summary>
    /// Severity of <see cref="IMethod"/> invocation failure.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Informational.
        /// </summary>
        Information,

        /// <summary>
        /// Warning.
        /// </summary>
        Warning,

        /// <summary>
        /// Error.
        /// </summary>
        Error
    }
}
