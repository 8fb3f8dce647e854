namespace Syrilix.Common.Appointments
{
    /// <summary>
    /// Defines methods that returns a recurrence info from one format to another.
    /// </summary>
    internal interface IRecurrenceConverter
    {
        /// <summary>
        /// Determines whether this instance is able to convert the specified recurrence info.
        /// </summary>
        /// <param name="recurrenceInfo">The recurrence info.</param>
        /// <returns>
        ///   <c>true</c> if this instance can convert the specified recurrence info; otherwise, <c>false</c>.
        /// </returns>
        bool CanConvertFrom(RecurrenceInfo recurrenceInfo);

        /// <summary>
        /// Determines whether this instance can convert the specified recurrence.
        /// </summary>
        /// <param name="recurrence">The recurrence.</param>
        /// <returns>
        ///   <c>true</c> if this instance can convert the specified recurrence; otherwise, <c>false</c>.
        /// </returns>
        bool CanConvertFrom(object recurrence);

        /// <summary>
        /// Converts the inernal recurrence info to a native recurrence info.
        /// </summary>
        /// <param name="recurrenceInfo">The internal recurrence info.</param>
        /// <param name="item">The recurrence item.</param>
        /// <returns>A native recurrence info used to specify a recurrence.</returns>
        object Convert(RecurrenceInfo recurrenceInfo, IRecurrenceItem item);

        /// <summary>
        /// Converts the native recurrence info to a recurrence info.
        /// </summary>
        /// <param name="recurrence">The native recurrence info.</param>
        /// <param name="item">The recurrence item.</param>
        /// <returns>A recurrence info used to represent the recurrence of a task.</returns>
        RecurrenceInfo ConvertToRecurrenceInfo(object recurrence, IRecurrenceItem item);
    }
}
