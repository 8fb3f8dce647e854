/*
 * Gives name-based access to the recurrence settings of stored items, converting each item's raw
 * value into a RecurrenceInfo through the first matching IRecurrenceConverter. Reads with no
 * pending edits convert afresh each time and cache nothing. The first SetValue for an item caches
 * its RecurrenceInfo by item.Instance and subscribes to BeforeSave. When that event fires, the
 * cached settings are converted back and written to the item, and the cache entry and subscription
 * are removed, so edits reach the item only when it is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Common.Appointments
{
    public class RecurrenceInfoManager
    {
        private readonly IEnumerable<IRecurrenceConverter> _converters;

        /// <summary>
        /// Pending edited settings, keyed by item.Instance and compared with that object's Equals
        /// and GetHashCode.
        /// </summary>
        private readonly IDictionary<object, RecurrenceInfo> _itemProperties = new Dictionary<object, RecurrenceInfo>();

        public RecurrenceInfoManager(IEnumerable<IRecurrenceConverter> converters)
        {
            _converters = converters;
        }

        public object GetValue(IRecurrenceItem item, string propertyName)
        {
            return ReadRecurrenceInfo(item).GetValue(propertyName);
        }

        private RecurrenceInfo ReadRecurrenceInfo(IRecurrenceItem item)
        {
            // Pending edits take priority, so GetValue after SetValue sees the unsaved change.
            if (_itemProperties.ContainsKey(item.Instance))
            {
                return _itemProperties[item.Instance];
            }

            return ReadFromItem(item);
        }

        private void ItemBeforeSave(object sender, EventArgs e)
        {
            // The sender must be the IRecurrenceItem that raised the event, as the cast requires.
            var item = (IRecurrenceItem)sender;
            // Writes back only when edits are pending, then drops the entry so later reads convert
            // the saved value again.
            if (_itemProperties.ContainsKey(item.Instance))
            {
                var recurrenceInfo = _itemProperties[item.Instance];
                WriteToItem(item, recurrenceInfo);
                _itemProperties.Remove(item.Instance);
            }

            // Unsubscribes on every save, so the next SetValue on this item subscribes again.
            item.BeforeSave -= new EventHandler<EventArgs>(ItemBeforeSave);
        }

        private void WriteToItem(IRecurrenceItem item, RecurrenceInfo recurrenceInfo)
        {
            // Converters are tried in enumeration order, and the first accepting one wins.
            var converter = _converters.FirstOrDefault(x => x.CanConvertFrom(recurrenceInfo));

            if (converter == null)
            {
                throw ErrorHandling.CreateException("No converter could be found for item!");
            }

            var value = converter.Convert(recurrenceInfo, item);

            item.SetValue(value);
        }

        private RecurrenceInfo ReadFromItem(IRecurrenceItem item)
        {
            var recurrence = item.GetValue();
            var converter = _converters.FirstOrDefault(x => x.CanConvertFrom(recurrence));
            if (converter == null)
            {
                throw ErrorHandling.CreateException("No converter could be found for item!");
            }

            return converter.ConvertToRecurrenceInfo(recurrence, item);
        }

        public void SetValue(IRecurrenceItem item, string propertyName, object value)
        {
            ReadAndCache(item).SetValue(propertyName, value);
        }

        private RecurrenceInfo ReadAndCache(IRecurrenceItem item)
        {
            if (!_itemProperties.ContainsKey(item.Instance))
            {
                // Subscribing only when the entry is created keeps one handler per cached
                // instance.
                item.BeforeSave += new EventHandler<EventArgs>(ItemBeforeSave);
                _itemProperties.Add(item.Instance, ReadFromItem(item));
            }

            return _itemProperties[item.Instance];
        }
    }
}
