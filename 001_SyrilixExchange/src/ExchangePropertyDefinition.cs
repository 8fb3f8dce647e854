/*
 * Tracks pending values for one Exchange property per item and reads values with a fallback.
 * SetValue passes the value to SetValueInternal and records it in _dirtyItems. The first set for
 * an item also subscribes to that item's BeforeSave event. When the event fires, OnBeforeItemSave
 * receives the current value, then the handler unsubscribes and the item stops being dirty.
 * GetValue returns the recorded value only while IsCached is set; otherwise it reads through
 * GetValueInternal, turning two EWS service exceptions into a logged warning and DataType's
 * default value.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
  internal abstract class ExchangePropertyDefinition : IExchangePropertyDefinition
  {
    /// <summary>
    /// Keyed by item reference; holds the latest value set for each item until its next save.
    /// </summary>
    private readonly IDictionary<ExchangeItem, object> _dirtyItems = new Dictionary<ExchangeItem, object>();

    public abstract string Name { get; }
    public abstract Type DataType { get; }
    public abstract IEnumerable<PropertyDefinitionBase> PropertiesToLoad { get; }
    protected abstract object GetValueInternal(ExchangeItem item);

    public virtual bool ReadOnly => false;
    public virtual bool IsPublic => true;

    /// <summary>
    /// When false, GetValue ignores a pending value and reads through GetValueInternal even for a
    /// dirty item.
    /// </summary>
    protected bool IsCached { get; set; }

    public void SetValue(ExchangeItem item, object value)
    {
      SetValueInternal(item, value);

      if (IsDirty(item))
      {
        _dirtyItems[item] = value;
        return;
      }

      // Only the first set per item subscribes, so the handler runs once per save
      // however many times the value changes.
      _dirtyItems.Add(item, value);

      item.BeforeSave += ItemBeforeSave;
    }

    protected virtual void SetValueInternal(ExchangeItem item, object value)
    {
    }

    public bool IsDirty(ExchangeItem item)
    {
      return _dirtyItems.ContainsKey(item);
    }

    private void ItemBeforeSave(object sender, EventArgs e)
    {
      var item = (ExchangeItem)sender;

      OnBeforeItemSave(item, GetValue(item));

      // This runs only after OnBeforeItemSave returns; if that throws, the item stays subscribed
      // and dirty, so its next save triggers the handler again.
      item.BeforeSave -= ItemBeforeSave;
      _dirtyItems.Remove(item);
    }

    protected virtual void OnBeforeItemSave(ExchangeItem item, object value)
    {
    }

    public object GetValue(ExchangeItem item)
    {
      if (IsDirty(item) && IsCached)
        return _dirtyItems[item];

      try
      {
        return GetValueInternal(item);
      }
      catch (ServiceValidationException ex)
      {
        return HandlePropertyGetValueException(ex);
      }
      catch (ServiceObjectPropertyException ex)
      {
        return HandlePropertyGetValueException(ex);
      }
    }

    private object HandlePropertyGetValueException(Exception ex)
    {
      var message = $"The property '{Name}' could not be read: {ex.Message} It will be skipped.";
      Logger.Write(LoggingLevel.Warning, message);

      return DataType.GetDefaultValue();
    }
  }
}
