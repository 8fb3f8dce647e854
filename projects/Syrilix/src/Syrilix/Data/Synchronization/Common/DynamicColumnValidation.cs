namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// One finding of the check of a dynamic column's expression, with its position in the expression.
    /// </summary>
    public class DynamicColumnValidation : IDynamicColumnValidation
    {
        public DynamicColumnValidation(Severity? severity, int? line, int? character, string message)
        {
            Severity = severity ?? Severity.Error;
            Line = line ?? 0;
            Character = character ?? 0;
            Message = message;
        }

        public Severity Severity { get; }

        public int Line { get; }

        public int Character { get; }

        public string Message { get; }
    }
}
