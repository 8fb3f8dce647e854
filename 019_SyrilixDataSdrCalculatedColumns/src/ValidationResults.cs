/*
 * Gathers ValidationResult entries into one growable list that can be enumerated, merged through
 * Add, checked for errors and turned into an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    public class ValidationResults : IEnumerable<ValidationResult>
    {
        private readonly List<ValidationResult> _results;
        public ValidationResults(IEnumerable<ValidationResult> results)
        {
            _results = new List<ValidationResult>(results);
        }

        /// <summary>
        /// True when no entry has Error severity, so warnings and information still count as
        /// success, and an empty list also succeeds.
        /// </summary>
        public bool Success => _results.All(x => x.Severity != Severity.Error);

        /// <summary>
        /// Builds a new empty instance on every read, so calling Add on it never changes a shared
        /// object.
        /// </summary>
        public static ValidationResults Empty => new ValidationResults(new ValidationResult[0]);

        public IEnumerator<ValidationResult> GetEnumerator()
        {
            return _results.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public static ValidationResults CreateError(int line, int character, string message)
        {
            return new ValidationResults(new[] { new ValidationResult(Severity.Error, line, character, message) });
        }

        public void ThrowIfError()
        {
            // Only the first error's message reaches the exception, and later errors are dropped.
            var first = _results.FirstOrDefault(x => x.Severity == Severity.Error);
            if (first == null) { return; }
            throw ErrorHandling.CreateException(first.Message);
        }

        public void Add(ValidationResults validationResults)
        {
            _results.AddRange(validationResults);
        }
    }
}
