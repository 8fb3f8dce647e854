/*
 * Holds the settings of a recurring appointment (pattern, interval, end, first day of week and
 * selected days) and exposes them by field name through GetValue and SetValue. Those calls
 * lower-case the name and dispatch to a handler taken from a dictionary shared by all instances;
 * the first constructor call fills that dictionary under a lock. Each handler reads or writes one
 * setting of the instance passed to it. Setters and AddDay reject invalid values with
 * ArgumentException, so entries parsed by DaysHandler face the same checks as direct calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Common.Appointments
{
    public class RecurrenceInfo
    {
        /// <summary>
        /// The dictionary is static and is filled only by the first constructor call; the lock
        /// keeps concurrent first constructions from both building it.
        /// </summary>
        private static readonly object _lock = new object();
        private static IDictionary<string, RecurrenceInfoHandler> _parsers;

        private readonly IList<RecurrenceDay> _days = new List<RecurrenceDay>();
        private DateTime _endDate;

        /// <summary>
        /// -1 means no occurrence count is set; the EndDate setter resets it to -1, and the
        /// EndAfterOccurrences setter accepts only positive values.
        /// </summary>
        private int _endAfterOccurrences = -1;
        /// <summary>
        /// Starts at 1, and the Interval setter keeps it above zero.
        /// </summary>
        private int _interval = 1;

        public RecurrenceInfo()
        {
            FirstDayOfWeek = DayOfWeek.Monday;
            lock (_lock)
            {
                if (_parsers == null)
                {
                    _parsers = new Dictionary<string, RecurrenceInfoHandler>();
                    _parsers.Add("recurrenceinterval", new IntervalHandler());
                    _parsers.Add("recurrenceend", new RecurrenceEndHandler());
                    _parsers.Add("recurrencefirstdayofweek", new FirstDayOfWeekHandler());
                    _parsers.Add("recurrencepattern", new PatternHandler());
                    _parsers.Add("recurrencedays", new DaysHandler());
                }
            }
        }

        public RecurrencePattern Pattern { get; set; }

        public int Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                if (value <= 0)
                {
                    throw ErrorHandling.CreateException<ArgumentException>("The value '{0}' is not a valid recurrence-interval!", value);
                }

                _interval = value;
            }
        }

        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                // Setting an end date turns on HasEnd and drops any occurrence count, while
                // setting a count leaves _endDate as it was.
                _endDate = value;
                HasEnd = true;
                _endAfterOccurrences = -1;
            }
        }

        public int EndAfterOccurrences
        {
            get
            {
                return _endAfterOccurrences;
            }
            set
            {
                if (value <= 0)
                {
                    throw ErrorHandling.CreateException<ArgumentException>("The value '{0}' is not a valid recurrence-end!", value);
                }

                HasEnd = true;
                _endAfterOccurrences = value;
            }
        }

        public DayOfWeek FirstDayOfWeek { get; set; }

        public IEnumerable<RecurrenceDay> Days => _days;

        /// <summary>
        /// Both end setters turn this on, but it can also be set directly without either of them.
        /// </summary>
        public bool HasEnd { get; set; }

        public void ClearDays()
        {
            _days.Clear();
        }

        /// <summary>
        /// Several entries are allowed only when every one names a weekday and has Interval None. A
        /// repeated name throws, an entry without a day or with an interval needs an empty list,
        /// and once such an entry is stored nothing more can be added. For example, Monday then
        /// Wednesday succeeds, while an entry with no Day followed by Monday throws.
        /// </summary>
        public void AddDay(RecurrenceDay day)
        {
            if (day.Day != null && _days.Any(x => x.Day == day.Day))
            {
                throw ErrorHandling.CreateException<ArgumentException>("The recurrence-info already contains the day '{0}'!", day.Day);
            }

            if (day.Day == null && _days.Any())
            {
                throw ErrorHandling.CreateException<ArgumentException>("The recurrence-info already contains a day!");
            }

            if (day.Interval != DayInterval.None && _days.Any())
            {
                throw ErrorHandling.CreateException<ArgumentException>("The recurrence-info already contains a day!");
            }

            if (_days.Any(x => x.Day == null))
            {
                throw ErrorHandling.CreateException<ArgumentException>("The recurrence-info already contains a day!");
            }

            if (_days.Any(x => x.Interval != DayInterval.None))
            {
                throw ErrorHandling.CreateException<ArgumentException>("The recurrence-info already contains a day!");
            }

            _days.Add(day);
        }

        public object GetValue(string name)
        {
            // Names match regardless of case, so "RecurrenceDays" and "recurrencedays" reach the
            // same handler; an unknown name throws before any handler runs.
            var parserKey = GetParserKey(name);
            return _parsers[parserKey].GetValue(this);
        }

        /// <summary>
        /// This is called only from instance methods, so a constructor has already run and _parsers
        /// is filled.
        /// </summary>
        private static string GetParserKey(string name)
        {
            var propertyName = name.ToLowerInvariant();
            if (!_parsers.ContainsKey(propertyName))
            {
                throw ErrorHandling.CreateException<ArgumentException>("The specified field '{0}' is not a valid recurrence-info!", name);
            }

            return propertyName;
        }

        public void SetValue(string name, object value)
        {
            var parserKey = GetParserKey(name);
            _parsers[parserKey].SetValue(this, value);
        }
    }

    /// <summary>
    /// One instance of each subclass is registered in the static dictionary and shared by every
    /// RecurrenceInfo, which is why both methods receive the instance to act on.
    /// </summary>
    internal abstract class RecurrenceInfoHandler
    {
        public abstract object GetValue(RecurrenceInfo recurrenceInfo);

        public abstract void SetValue(RecurrenceInfo recurrenceInfo, object value);
    }
}
