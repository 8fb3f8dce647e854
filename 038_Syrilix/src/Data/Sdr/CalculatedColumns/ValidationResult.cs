/*
 * Holds one immutable diagnostic from checking a calculated column: its severity, the line and
 * character it points at, and a message.
 */
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Common;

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
