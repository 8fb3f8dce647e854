/*
 * Immutable record of one validation message: its severity, the line and character it refers to,
 * and its text.
 */
namespace Syrilix.Data.Sdr.CalculatedColumns
{
	public class ValidationResult
	{
		public ValidationResult(Severity severity, int line, int character, string message)
		{
			Severity = severity;
			Line = line;
			Character = character;
			Message = message;
		}

		public int Line { get; private set; }
		public int Character { get; private set; }
		public string Message { get; private set; }
		public Severity Severity { get; private set; }
	}
}
