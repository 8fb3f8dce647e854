// Stand-in for the recurrence patterns of Microsoft.Exchange.WebServices.Data and their day, index and month enums.
using System;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>The first seven values line up with System.DayOfWeek.</summary>
    public enum DayOfTheWeek
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Day,
        Weekday,
        WeekendDay
    }

    public enum DayOfTheWeekIndex
    {
        First,
        Second,
        Third,
        Fourth,
        Last
    }

    public enum Month
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }

    /// <summary>
    /// Holds System.DayOfWeek values, whereas the library's collection holds DayOfTheWeek values.
    /// </summary>
    public class DayOfTheWeekCollection : IEnumerable<DayOfWeek>
    {
        private readonly List<DayOfWeek> _days = new List<DayOfWeek>();

        public int Count => _days.Count;

        /// <summary>A day already in the collection is not added twice.</summary>
        public void Add(DayOfWeek day)
        {
            if (!_days.Contains(day))
            {
                _days.Add(day);
            }
        }

        internal DayOfTheWeekCollection Copy()
        {
            var copy = new DayOfTheWeekCollection();
            copy._days.AddRange(_days);
            return copy;
        }

        public IEnumerator<DayOfWeek> GetEnumerator() => _days.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Start, and an end given either as a date or as a number of occurrences: setting one clears the other.
    /// </summary>
    public abstract class Recurrence
    {
        private DateTime? _endDate;
        private int? _numberOfOccurrences;

        public DateTime StartDate { get; set; }

        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                _numberOfOccurrences = null;
            }
        }

        public int? NumberOfOccurrences
        {
            get => _numberOfOccurrences;
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "NumberOfOccurrences must be greater than 0.");
                }
                _numberOfOccurrences = value;
                _endDate = null;
            }
        }

        public bool HasEnd => _endDate.HasValue || _numberOfOccurrences.HasValue;

        internal virtual Recurrence Copy() => (Recurrence)MemberwiseClone();

        public abstract class IntervalPattern : Recurrence
        {
            private int _interval = 1;

            public int Interval
            {
                get => _interval;
                set
                {
                    if (value < 1)
                    {
                        throw new ArgumentOutOfRangeException(nameof(value), "The interval must be greater than or equal to 1.");
                    }
                    _interval = value;
                }
            }
        }

        public sealed class DailyPattern : IntervalPattern
        {
        }

        public sealed class WeeklyPattern : IntervalPattern
        {
            private DayOfWeek? _firstDayOfWeek;

            public DayOfTheWeekCollection DaysOfTheWeek { get; private set; } = new DayOfTheWeekCollection();

            /// <summary>Reading it before it was set throws, as with a pattern from a server that does not store it.</summary>
            public DayOfWeek FirstDayOfWeek
            {
                get => _firstDayOfWeek ?? throw new ServiceValidationException("The recurrence pattern's FirstDayOfWeek property must be specified.");
                set => _firstDayOfWeek = value;
            }

            internal override Recurrence Copy()
            {
                var copy = (WeeklyPattern)base.Copy();
                copy.DaysOfTheWeek = DaysOfTheWeek.Copy();
                return copy;
            }
        }

        public sealed class MonthlyPattern : IntervalPattern
        {
            public int DayOfMonth { get; set; }
        }

        public sealed class RelativeMonthlyPattern : IntervalPattern
        {
            public DayOfTheWeek DayOfTheWeek { get; set; }

            public DayOfTheWeekIndex DayOfTheWeekIndex { get; set; }
        }

        public sealed class YearlyPattern : Recurrence
        {
            public Month Month { get; set; }

            public int DayOfMonth { get; set; }
        }
    }
}
