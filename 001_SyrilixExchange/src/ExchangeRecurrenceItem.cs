/*
 * Adapts an Exchange item to the recurrence interface by reading and writing its "Recurrence" and
 * "Start" properties by name. It re-raises the item's BeforeSave with itself as sender.
 */
using System;
using Syrilix.Common.Appointments;

namespace Syrilix.Exchange
{
  internal class ExchangeRecurrenceItem : IRecurrenceItem
  {
    private readonly IExchangeItem _item;

    public ExchangeRecurrenceItem(IExchangeItem item)
    {
      _item = item;
      _item.BeforeSave += ItemBeforeSave;

      // The empty handler keeps BeforeSave non-null, so the forwarding in ItemBeforeSave can
      // invoke it without a null check.
      BeforeSave += (s, e) => { };
    }

    public object Instance => _item;

    private void ItemBeforeSave(object sender, EventArgs e)
    {
      BeforeSave(this, e);
    }

    public void SetValue(object value)
    {
      _item.SetValue("Recurrence", value);
    }

    public object GetValue()
    {
      return _item.GetValue("Recurrence");
    }

    public DateTime GetStart()
    {
      return (DateTime)_item.GetValue("Start");
    }

    public event EventHandler<EventArgs> BeforeSave;
  }
}
