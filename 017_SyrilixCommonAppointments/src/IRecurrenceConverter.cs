/*
 * Contract for translating between a RecurrenceInfo and an item's stored recurrence value;
 * RecurrenceInfoManager uses the first converter whose CanConvertFrom overload accepts the input.
 */
namespace Syrilix.Common.Appointments
{
    public interface IRecurrenceConverter
    {
        bool CanConvertFrom(RecurrenceInfo recurrenceInfo);

        bool CanConvertFrom(object recurrence);

        object Convert(RecurrenceInfo recurrenceInfo, IRecurrenceItem item);

        RecurrenceInfo ConvertToRecurrenceInfo(object recurrence, IRecurrenceItem item);
    }
}
