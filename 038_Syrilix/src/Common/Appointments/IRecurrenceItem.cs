using System;

namespace Syrilix.Common.Appointments
{
    /// <summary>
    /// Defines a recurrence item.
    /// </summary>
    internal interface IRecurrenceItem
    {
        /// <summary>
        /// Event raised before the recurrence value is saved to the item.
        /// </summary>
        event EventHandler<EventArgs> BeforeSave;

        /// <summary>
        /// Gets the underlying instance.
        /// </summary>
        /// <value>The instance.</value>
        object Instance { get; }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetValue(object value);

        /// <summary>
        /// Gets the value.
        /// </summary>
        object GetValue();

        /// <summary>
        /// Gets the start date.
        /// </summary>
        DateTime GetStart();
    }
}
