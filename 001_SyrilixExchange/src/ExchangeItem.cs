/*
 * Wraps one EWS item behind IExchangeItem and routes reads, writes and the dirty check through the
 * item type definition, which receives this wrapper. Save first raises BeforeSave so pending
 * property values can be written to the underlying item. It then lets the type definition update
 * the item and reloads the requested fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Reflection;
using Microsoft.Exchange.WebServices.Data;
using ItemId = Microsoft.Exchange.WebServices.Data.ItemId;

namespace Syrilix.Exchange
{
  internal class ExchangeItem : IExchangeItem
  {
    private readonly Item _item;
    private readonly IExchangeItemTypeDefinition _itemTypeDefinition;
    private readonly ExchangeItemLoader _itemLoader;

    internal ExchangeItem(Item item, IExchangeItemTypeDefinition itemTypeDefinition, ExchangeItemLoader itemLoader)
    {
      _item = item;
      _itemTypeDefinition = itemTypeDefinition;
      _itemLoader = itemLoader;
    }

    public string Id => _item.Id.UniqueId;

    /// <summary>
    /// Only definitions flagged public are listed, so internal helper properties stay readable by
    /// name but are not advertised.
    /// </summary>
    public IEnumerable<string> Properties => _itemTypeDefinition.AvailableProperties
      .Where(x => x.IsPublic)
      .Select(x => x.Name);

    public void Save(IEnumerable<string> fields)
    {
      // Runs before Update so that handlers subscribed through property setters can still write
      // into the item before it is sent.
      OnBeforeSave();

      _itemTypeDefinition.Update(_item);
      // Reloads the given fields after the update, so later reads see the values now held on the
      // server.
      _itemLoader.LoadProperties(_item, fields);
    }

    private void OnBeforeSave()
    {
      BeforeSave?.Invoke(this, EventArgs.Empty);
    }

    public void Delete()
    {
      // HardDelete removes the item outright instead of moving it to a folder.
      _item.Delete(DeleteMode.HardDelete);
    }

    public object GetValue(string propertyName)
    {
      return _itemTypeDefinition.GetPropertyValue(this, propertyName);
    }

    public void SetValue(string propertyName, object value)
    {
      _itemTypeDefinition.SetPropertyValue(this, propertyName, value);
    }

    internal object GetValue(IProperty property)
    {
      return property.GetValue(_item);
    }

    internal void SetValue(IProperty property, object value)
    {
      try
      {
        property.SetValue(_item, value);
      }
      catch (Exception exception)
      {
        // Falls back to the Id when the subject is null or empty, so the error always names some
        // item.
        var subject = _item.Subject;

        if (string.IsNullOrEmpty(subject))
          subject = Id;

        throw ErrorHandling.CreateException(exception,
          "Could not write value '{0}' to property '{1}' of {2}-item '{3}': {4}",
          value ?? "<null>",
          property.Name,
          _itemTypeDefinition.ItemType,
          subject,
          exception.Message);
      }
    }

    public event EventHandler BeforeSave;

    public bool IsPropertyDirty(string propertyName)
    {
      return _itemTypeDefinition.IsPropertyDirty(this, propertyName);
    }
  }
}
