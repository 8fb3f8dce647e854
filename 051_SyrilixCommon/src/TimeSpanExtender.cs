/*
 * Formats a TimeSpan as readable text between a minimum and a maximum DateTimeUnit. Spans under
 * one minimum unit become "less than" one of that unit. Otherwise the span is rounded to the
 * minimum unit. The whole count of the maximum unit comes first, followed by each smaller unit's
 * nonzero component in DateTimeUnit.All order. The parts are joined by the list's ToHumanReadable.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Common
{
    public static class TimeSpanExtender
    {
        public static string ToHumanReadable(this TimeSpan timeSpan, DateTimeUnit minimumUnit, DateTimeUnit maximumUnit)
        {
            var exactTotalSizeInMinimumUnit = minimumUnit.GetTotal(timeSpan);

            if (exactTotalSizeInMinimumUnit < 1)
            {
                return String.Format("less than {0}", ToHumanReadable(1, minimumUnit));
            }

            timeSpan = minimumUnit.Round(timeSpan);

            var output = new List<string>();

            // The cast drops any fraction, so a span of 1.9 maximum units gives 1.
            var totalMaximumUnit = (int)maximumUnit.GetTotal(timeSpan);

            if (totalMaximumUnit > 0)
            {
                output.Add(ToHumanReadable(totalMaximumUnit, maximumUnit));
            }

            foreach (var unit in DateTimeUnit.All)
            {
                // Skips the maximum unit and any larger unit, because the total above already
                // covers them.
                if (unit >= maximumUnit)
                {
                    continue;
                }

                var componentSize = unit.GetComponent(timeSpan);

                if (componentSize > 0)
                {
                    output.Add(ToHumanReadable(componentSize, unit));
                }
            }

            return output.ToHumanReadable();
        }

        private static string ToHumanReadable(int value, DateTimeUnit unit)
        {
            var output = unit.ToString();

            if (value != 1)
            {
                // The suffix is added for every value other than 1.
                output = output + Syrilix_Common_Texts.PluralSuffix;
            }

            return String.Format("{0} {1}", value, output);
        }
    }
}
