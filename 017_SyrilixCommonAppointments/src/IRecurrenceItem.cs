/*
 * Wraps a stored appointment: Instance keys the manager's cache, GetValue and SetValue access the
 * raw recurrence value, and BeforeSave triggers the write-back.
 */
using System;

namespace Syrilix.Common.Appointments
{
    public interface IRecurrenceItem
    {
        event EventHandler<EventArgs> BeforeSave;

        object Instance { get; }

        void SetValue(object value);

        object GetValue();

        DateTime GetStart();
    }
}
