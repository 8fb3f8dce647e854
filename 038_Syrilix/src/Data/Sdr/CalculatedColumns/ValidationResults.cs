/*
 * Gathers validation diagnostics into a list that callers enumerate, merge through Add, and then
 * either test with Success or turn into an exception with ThrowIfError. Empty and CreateError each
 * build a new instance, so results never share a list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Common;
namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class ValidationResults : IEnumerable<ValidationResult>
	{
		private readonly List<ValidationResult> _results;

		public ValidationResults(IEnumerable<ValidationResult> results)
		{
			_results = new List<ValidationResult>(results);
		}

		public bool Success
		{
			// An empty list counts as success because All is true when there is nothing to check,
			// and non-error severities never cause failure.
			get { return _results.All(x => x.Severity != Severity.Error); }
		}

		public static ValidationResults Empty
		{
			get { return new ValidationResults(new ValidationResult[0]); }
		}

		public IEnumerator<ValidationResult> GetEnumerator()
		{
			return _results.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public static ValidationResults CreateError(int line, int character, string message)
		{
			return new ValidationResults(new[] { new ValidationResult(Severity.Error, line, character, message) });
		}

		public void ThrowIfError()
		{
			var result = _results.FirstOrDefault(x => x.Severity == Severity.Error);
			if (result == null)
			{
				return;
			}

			// Only the first error's message goes into the exception, and any later errors are not
			// reported.
			throw ErrorHandling.CreateException(result.Message);
		}
		public void Add(ValidationResults validationResults)
		{
			_results.AddRange(validationResults);
		}
	}
}
