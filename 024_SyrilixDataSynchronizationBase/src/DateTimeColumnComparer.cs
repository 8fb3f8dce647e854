using System;
using System.Data;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Column comparer implementation which allows certain fault tolerance when comparing time data.
    /// </summary>
    internal class DateTimeColumnComparer : IDataColumnComparer
    {
        /// <summary>
        /// Maximum allowed difference between two time values.
        /// </summary>
        private readonly TimeSpan _maxDifference;

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeColumnComparer"/> class.
        /// </summary>
        /// <param name="maxDifference">The maximum allowed difference between two time values.</param>
        public DateTimeColumnComparer(TimeSpan maxDifference)
        {
            _maxDifference = maxDifference;
        }

        /// <summary>
        /// Returns a value indicating whether the specified values represent an equal state.
        /// </summary>
        /// <param name="column1">Column of the first value.</param>
        /// <param name="value1">First value to check.</param>
        /// <param name="column2">Column of the second value.</param>
        /// <param name="value2">Second value.</param>
        /// <returns>Returns true if both values are considered to be equal, otherwise false.</returns>
        public bool AreEqual(DataColumn column1, object value1, DataColumn column2, object value2)
        {
            ErrorHandling.CheckForNull("column1", column1);
            ErrorHandling.CheckForNull("value1", value1);
            ErrorHandling.CheckForNull("column2", column2);
            ErrorHandling.CheckForNull("value2", value2);

            // Both values must be convertible to DateTime; strings are parsed with the current
            // culture, and other types can throw.
            var convertedValue1 = (DateTime)Convert.ChangeType(value1, typeof(DateTime));
            var convertedValue2 = (DateTime)Convert.ChangeType(value2, typeof(DateTime));

            // Duration makes the result symmetric. The bound is strict, so a zero tolerance makes
            // even identical times unequal; with 1 second, 12:00:00.9 and 12:00:00 are equal.
            return (convertedValue1 - convertedValue2).Duration() < _maxDifference;
        }
    }
}
