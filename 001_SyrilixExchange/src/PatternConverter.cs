/*
 * Base for converters between one EWS Recurrence subclass T and the library's RecurrenceInfo.
 * Subclasses supply the pattern and override the two ConvertInternal hooks. The public methods add
 * the fields common to all patterns: start date, interval and end. CanConvertFrom lets a caller
 * pick the right converter before either Convert method, which cast without checking.
 */
using System;
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
  internal abstract class PatternConverter<T> : IRecurrenceConverter
    where T : Recurrence
  {
    protected abstract RecurrencePattern Pattern { get; }

    public virtual bool CanConvertFrom(RecurrenceInfo recurrenceInfo)
    {
      return recurrenceInfo.Pattern == Pattern;
    }

    public virtual bool CanConvertFrom(object recurrence)
    {
      return recurrence is T;
    }

    public object Convert(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
    {
      var recurrence = ConvertInternal(recurrenceInfo, item);

      // The start always comes from the item, not from the RecurrenceInfo.
      recurrence.StartDate = item.GetStart();
      SetInterval(recurrence, recurrenceInfo.Interval);

      if (!recurrenceInfo.HasEnd)
        return recurrence;

      // An occurrence count above zero wins; otherwise the end date is used, e.g. 10 gives
      // NumberOfOccurrences 10 and 0 gives EndDate.
      if (recurrenceInfo.EndAfterOccurrences > 0)
        recurrence.NumberOfOccurrences = recurrenceInfo.EndAfterOccurrences;
      else
        recurrence.EndDate = recurrenceInfo.EndDate;

      return recurrence;
    }

    protected virtual T ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
    {
      // The default creates T through its public parameterless constructor.
      return Activator.CreateInstance<T>();
    }

    private static void SetInterval(Recurrence recurrence, int interval)
    {
      if (recurrence is Recurrence.IntervalPattern intervalPattern)
        intervalPattern.Interval = interval;
    }

    public RecurrenceInfo ConvertToRecurrenceInfo(object recurrenceData, IRecurrenceItem item)
    {
      var recurrence = (Recurrence)recurrenceData;
      // Throws InvalidCastException when the data is not a T.
      var info = ConvertInternal((T)recurrence, item);

      info.Interval = GetInterval(recurrence);

      if (!recurrence.HasEnd)
        return info;

      if (recurrence.EndDate != null)
        info.EndDate = recurrence.EndDate.Value;

      if (recurrence.NumberOfOccurrences != null)
        info.EndAfterOccurrences = recurrence.NumberOfOccurrences.Value;

      return info;
    }

    protected virtual RecurrenceInfo ConvertInternal(T recurrence, IRecurrenceItem item)
    {
      return new RecurrenceInfo { Pattern = Pattern };
    }

    private static int GetInterval(Recurrence recurrence)
    {
      if (recurrence is Recurrence.IntervalPattern scheduleIntervalPattern)
        return scheduleIntervalPattern.Interval;

      // Patterns without an interval, such as the relative yearly one, count as every period, i.e.
      // 1.
      return 1;
    }
  }
}
