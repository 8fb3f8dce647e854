/*
 * Converts in both directions between the two EWS monthly patterns and RecurrenceInfo. Because T
 * is the general Recurrence type, CanConvertFrom is narrowed to the absolute and the relative
 * monthly pattern. Toward RecurrenceInfo, an absolute pattern yields no days and a relative one
 * yields one RecurrenceDay. In the other direction, the presence of a day decides which pattern is
 * built. The base class adds start, interval and end in both directions.
 */
using Syrilix.Common;
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Linq;

namespace Syrilix.Exchange
{
  internal class MonthlyConverter : PatternConverter<Recurrence>
  {
    protected override RecurrencePattern Pattern => RecurrencePattern.Monthly;

    public override bool CanConvertFrom(object recurrence)
    {
      return recurrence is Recurrence.MonthlyPattern || recurrence is Recurrence.RelativeMonthlyPattern;
    }

    protected override RecurrenceInfo ConvertInternal(Recurrence recurrence, IRecurrenceItem item)
    {
      // The base sets the pattern to Monthly; an absolute MonthlyPattern adds nothing more and
      // returns here.
      var info = base.ConvertInternal(recurrence, item);

      // Relative Pattern:

      if (!(recurrence is Recurrence.RelativeMonthlyPattern relativeMonthlyRecurrence))
        return info;

      var dayInterval = GetDayInterval(relativeMonthlyRecurrence.DayOfTheWeekIndex);
      var dayKind = GetDayKind(relativeMonthlyRecurrence);
      var recurrenceDay = CreateRecurrenceDay(dayKind, dayInterval, relativeMonthlyRecurrence);

      info.AddDay(recurrenceDay);

      return info;
    }

    /// <summary>
    /// Maps the five ordinal positions one to one; any other value throws.
    /// </summary>
    private static DayInterval GetDayInterval(DayOfTheWeekIndex dayOfTheWeekIndex)
    {
      switch (dayOfTheWeekIndex)
      {
        case DayOfTheWeekIndex.First:
          return DayInterval.First;

        case DayOfTheWeekIndex.Second:
          return DayInterval.Second;

        case DayOfTheWeekIndex.Third:
          return DayInterval.Third;

        case DayOfTheWeekIndex.Fourth:
          return DayInterval.Fourth;

        case DayOfTheWeekIndex.Last:
          return DayInterval.Last;

        default:
          throw ErrorHandling.CreateException("The value '{0}' is invalid as a day-interval!", dayOfTheWeekIndex);
      }
    }

    /// <summary>
    /// Only the three grouped values give a kind; a named weekday leaves null, and
    /// CreateRecurrenceDay then uses the specific day instead.
    /// </summary>
    private static DayKind? GetDayKind(Recurrence.RelativeMonthlyPattern relativeMonthlyRecurrence)
    {
      DayKind? dayKind = null;

      if (relativeMonthlyRecurrence.DayOfTheWeek == DayOfTheWeek.Weekday)
        dayKind = DayKind.Weekday;

      if (relativeMonthlyRecurrence.DayOfTheWeek == DayOfTheWeek.WeekendDay)
        dayKind = DayKind.WeekendDay;

      if (relativeMonthlyRecurrence.DayOfTheWeek == DayOfTheWeek.Day)
        dayKind = DayKind.Any;

      return dayKind;
    }

    private static RecurrenceDay CreateRecurrenceDay(DayKind? dayKind, DayInterval dayInterval, Recurrence.RelativeMonthlyPattern relativeMonthlyRecurrence)
    {
      if (dayKind.HasValue)
        return new RecurrenceDay(dayInterval, dayKind.Value);

      // The cast maps by numeric value, so the named days of the EWS enum must share their numbers
      // with System.DayOfWeek.
      return new RecurrenceDay(dayInterval, (DayOfWeek)relativeMonthlyRecurrence.DayOfTheWeek);
    }

    protected override Recurrence ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
    {
      if (!recurrenceInfo.Days.Any())
        return new Recurrence.MonthlyPattern { DayOfMonth = item.GetStart().Day };

      var recurrence = new Recurrence.RelativeMonthlyPattern();

      // there can only be one day -> because the exchange pattern provides only one day.
      var day = recurrenceInfo.Days.Single();

      var dayOfTheWeek = GetDayOfTheWeek(day);
      var dayOfTheWeekIndex = GetDayOfTheWeekIndex(day);

      recurrence.DayOfTheWeek = dayOfTheWeek;
      recurrence.DayOfTheWeekIndex = dayOfTheWeekIndex;

      return recurrence;
    }

    private static DayOfTheWeek GetDayOfTheWeek(RecurrenceDay day)
    {
      // A specific weekday takes precedence over the kind and is cast back by numeric value.
      if (day.Day.HasValue)
        return (DayOfTheWeek)day.Day.Value;

      if (day.Kind == DayKind.Weekday)
        return DayOfTheWeek.Weekday;

      if (day.Kind == DayKind.WeekendDay)
        return DayOfTheWeek.WeekendDay;

      // DayKind.Any, or any other kind, becomes the generic Day.
      return DayOfTheWeek.Day;
    }

    /// <summary>
    /// Inverse of GetDayInterval, with the same five values and an exception for the rest.
    /// </summary>
    private static DayOfTheWeekIndex GetDayOfTheWeekIndex(RecurrenceDay day)
    {
      switch (day.Interval)
      {
        case DayInterval.First:
          return DayOfTheWeekIndex.First;

        case DayInterval.Second:
          return DayOfTheWeekIndex.Second;

        case DayInterval.Third:
          return DayOfTheWeekIndex.Third;

        case DayInterval.Fourth:
          return DayOfTheWeekIndex.Fourth;

        case DayInterval.Last:
          return DayOfTheWeekIndex.Last;

        default:
          throw ErrorHandling.CreateException("The value '{0}' is invalid as a day-interval!", day.Interval);
      }
    }
  }
}
