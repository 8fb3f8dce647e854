/*
 * Models the time units millisecond, second, minute, hour and day, plus a no-unit sentinel, as a
 * fixed ordered list of singletons, and rounds a TimeSpan to a chosen unit. Order comparisons
 * between units compare their list positions. Rounding adds up the parts of the TimeSpan below the
 * target unit, adds one target unit when that sum exceeds the threshold of the next smaller unit,
 * and then floors, which strips each smaller unit's part in turn down to the sentinel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Common
{
    public abstract class DateTimeUnit
    {
        /// <summary>
        /// The indices follow the order built in Units; the second and the no-unit entries have no
        /// public accessor.
        /// </summary>
        public static DateTimeUnit Millisecond => Units[1];
        public static DateTimeUnit Minute => Units[3];
        public static DateTimeUnit Hour => Units[4];
        public static DateTimeUnit Day => Units[5];

        private static IList<DateTimeUnit> _dateTimeUnits;

        internal static IEnumerable<DateTimeUnit> All => Units.Reverse();

        /// <summary>
        /// The unit one position lower in Units; NoUnit has none and indexing -1 throws, but
        /// NoUnit's own Floor ends the recursion before that.
        /// </summary>
        private DateTimeUnit NextSmallerUnit
        {
            get
            {
                var index = Units.IndexOf(this) - 1;
                return Units[index];
            }
        }

        /// <summary>
        /// Built on first access; the nested unit classes are private and created only here, so
        /// every DateTimeUnit is one of these six instances and IndexOf finds it by reference.
        /// </summary>
        private static IList<DateTimeUnit> Units
        {
            get
            {
                if (_dateTimeUnits == null)
                {
                    _dateTimeUnits = new List<DateTimeUnit>();
                    _dateTimeUnits.Add(new NoUnit());
                    _dateTimeUnits.Add(new MillisecondUnit());
                    _dateTimeUnits.Add(new SecondUnit());
                    _dateTimeUnits.Add(new MinuteUnit());
                    _dateTimeUnits.Add(new HourUnit());
                    _dateTimeUnits.Add(new DayUnit());
                }
                return _dateTimeUnits;
            }
        }

        protected abstract string Text { get; }
        protected abstract int MaximumRoundDownValue { get; }
        protected abstract TimeSpan Increment { get; }

        /// <summary>
        /// Removes this unit's part and then, through NextSmallerUnit, each smaller part. Example:
        /// Second.Floor of 1h2m3.456s drops 3s, Millisecond drops 456ms, and NoUnit returns 1h2m;
        /// ticks finer than a millisecond belong to no unit and remain.
        /// </summary>
        protected virtual TimeSpan Floor(TimeSpan timeSpan)
        {
            timeSpan = timeSpan.Add(-GetValue(timeSpan));

            return NextSmallerUnit.Floor(timeSpan);
        }

        protected abstract TimeSpan GetValue(TimeSpan timeSpan);
        protected internal abstract double GetTotal(TimeSpan timeSpan);

        /// <summary>
        /// The whole-number count of this unit's part, for example 2 for Minute and 1h2m40s.
        /// </summary>
        internal int GetComponent(TimeSpan timeSpan)
        {
            return (int)GetTotal(GetValue(timeSpan));
        }


        /// <summary>
        /// Example for Minute and 1h2m40s: the smaller units sum to 40s, the next smaller unit is
        /// Second, 40 exceeds its threshold of 30, so one minute is added to give 1h3m40s and
        /// Second.Floor leaves 1h3m. At exactly 2m30s, 30 is not above 30 and the result is 1h2m.
        /// The threshold is that of the next smaller unit, so Hour rounds up above 30 minutes and
        /// Day above 12 hours.
        /// </summary>
        public TimeSpan Round(TimeSpan timeSpan)
        {
            var unitValue = new TimeSpan();

            // All runs from Day down to NoUnit, and only units below this one add their parts.
            foreach (var dateTimeUnit in All)
            {
                // calculate unit value
                if (dateTimeUnit >= this)
                {
                    continue;
                }

                var currentUnitValue = dateTimeUnit.GetValue(timeSpan);
                unitValue = unitValue.Add(currentUnitValue);
            }

            var nextSmallerUnit = NextSmallerUnit;

            if (nextSmallerUnit.GetTotal(unitValue) > nextSmallerUnit.MaximumRoundDownValue)
            {
                timeSpan = timeSpan.Add(Increment);
            }

            return nextSmallerUnit.Floor(timeSpan);
        }
        #region Sub classes

        private class MillisecondUnit : DateTimeUnit
        {
            protected override string Text => Syrilix_Common_Texts.MillisecondText;
            /// <summary>
            /// Compared when rounding to seconds: above 500 ms rounds up.
            /// </summary>
            protected override int MaximumRoundDownValue => 500;
            protected override TimeSpan Increment => new TimeSpan(0, 0, 0, 0, 1);

            protected override TimeSpan GetValue(TimeSpan timeSpan)
            {
                return new TimeSpan(0, 0, 0, 0, timeSpan.Milliseconds);
            }

            protected internal override double GetTotal(TimeSpan timeSpan)
            {
                return timeSpan.TotalMilliseconds;
            }
        }

        private class SecondUnit : DateTimeUnit
        {
            protected override string Text => Syrilix_Common_Texts.SecondText;
            /// <summary>
            /// Compared when rounding to minutes: above 30 seconds rounds up.
            /// </summary>
            protected override int MaximumRoundDownValue => 30;
            protected override TimeSpan Increment => new TimeSpan(0, 0, 0, 1, 0);

            protected override TimeSpan GetValue(TimeSpan timeSpan)
            {
                return new TimeSpan(0, 0, 0, timeSpan.Seconds, 0);
            }

            protected internal override double GetTotal(TimeSpan timeSpan)
            {
                return timeSpan.TotalSeconds;
            }
        }

        private class MinuteUnit : DateTimeUnit
        {
            protected override string Text => Syrilix_Common_Texts.MinuteText;
            /// <summary>
            /// Compared when rounding to hours: above 30 minutes rounds up.
            /// </summary>
            protected override int MaximumRoundDownValue => 30;
            protected override TimeSpan Increment => new TimeSpan(0, 0, 1, 0, 0);

            protected override TimeSpan GetValue(TimeSpan timeSpan)
            {
                return new TimeSpan(0, 0, timeSpan.Minutes, 0, 0);
            }

            protected internal override double GetTotal(TimeSpan timeSpan)
            {
                return timeSpan.TotalMinutes;
            }

        }

        private class HourUnit : DateTimeUnit
        {
            protected override string Text => Syrilix_Common_Texts.HourText;
            /// <summary>
            /// Compared when rounding to days: above 12 hours rounds up.
            /// </summary>
            protected override int MaximumRoundDownValue => 12;
            protected override TimeSpan Increment => new TimeSpan(0, 1, 0, 0, 0);

            protected override TimeSpan GetValue(TimeSpan timeSpan)
            {
                return new TimeSpan(0, timeSpan.Hours, 0, 0, 0);
            }

            protected internal override double GetTotal(TimeSpan timeSpan)
            {
                return timeSpan.TotalHours;
            }

        }

        private class DayUnit : DateTimeUnit
        {
            protected override string Text => Syrilix_Common_Texts.DayText;
            protected override int MaximumRoundDownValue => 182;
            protected override TimeSpan Increment => new TimeSpan(1, 0, 0, 0, 0);

            protected override TimeSpan GetValue(TimeSpan timeSpan)
            {
                return new TimeSpan(timeSpan.Days, 0, 0, 0,0);
            }

            protected internal override double GetTotal(TimeSpan timeSpan)
            {
                return timeSpan.TotalDays;
            }
        }

        private class NoUnit : DateTimeUnit
        {
            protected override string Text => string.Empty;
            /// <summary>
            /// GetTotal returns 0 here, so this is never exceeded; Millisecond.Round adds nothing
            /// and, as NoUnit.Floor returns its input, gives back the TimeSpan unchanged.
            /// </summary>
            protected override int MaximumRoundDownValue => 0;
            protected override TimeSpan Increment => new TimeSpan();

            protected override TimeSpan GetValue(TimeSpan timeSpan)
            {
                return new TimeSpan();
            }

            protected internal override double GetTotal(TimeSpan timeSpan)
            {
                return 0;
            }
            /// <summary>
            /// Ends the Floor recursion without changing the value.
            /// </summary>
            protected override TimeSpan Floor(TimeSpan timeSpan)
            {
                return timeSpan;
            }
        }

        /// <summary>
        /// Same result as the &gt; operator.
        /// </summary>
        public static bool Compare(DateTimeUnit dateTime1, DateTimeUnit dateTime2)
        {
            return dateTime1 > dateTime2;
        }
        /// <summary>
        /// Units compare by position in Units, from NoUnit lowest to Day highest; a null operand
        /// has position -1 and ranks below every unit.
        /// </summary>
        public static bool operator >(DateTimeUnit dateTime1, DateTimeUnit dateTime2)
        {
            return Units.IndexOf(dateTime1) > Units.IndexOf(dateTime2);
        }
        public static bool operator <(DateTimeUnit dateTime1, DateTimeUnit dateTime2)
        {
            return Units.IndexOf(dateTime1) < Units.IndexOf(dateTime2);
        }
        public static bool operator >=(DateTimeUnit dateTime1, DateTimeUnit dateTime2)
        {
            return Units.IndexOf(dateTime1) >= Units.IndexOf(dateTime2);
        }
        public static bool operator <=(DateTimeUnit dateTime1, DateTimeUnit dateTime2)
        {
            return Units.IndexOf(dateTime1) <= Units.IndexOf(dateTime2);
        }

        public override string ToString()
        {
            return Text;
        }

        #endregion
    }
}
