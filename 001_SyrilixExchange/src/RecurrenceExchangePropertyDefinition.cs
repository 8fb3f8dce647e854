/*
 * Exposes one aspect of an appointment's recurrence, named by the definition, as a virtual
 * property. Reads and writes go through a RecurrenceInfoManager shared by all instances, applied
 * to a fresh recurrence wrapper around the item. Loading it needs only the appointment's
 * Recurrence schema property.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
  internal class RecurrenceExchangePropertyDefinition : ExchangePropertyDefinition
  {
    /// <summary>
    /// Static, so every definition and every item share one manager.
    /// </summary>
    private static readonly RecurrenceInfoManager _recurrenceInfoProperties = RecurrenceInfoManagerFactory.Create();

    private readonly string _name;
    private readonly Type _dataType;

    public RecurrenceExchangePropertyDefinition(string name, Type dataType)
    {
      _name = name;
      _dataType = dataType;
    }

    public override string Name => _name;

    public override Type DataType => _dataType;

    public override bool ReadOnly => false;

    public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
    {
      get
      {
        return new PropertyDefinition[]
        {
          AppointmentSchema.Recurrence
        };
      }
    }

    protected override void SetValueInternal(ExchangeItem item, object value)
    {
      // A new wrapper is created for each call and subscribes to the item's BeforeSave when
      // constructed.
      _recurrenceInfoProperties.SetValue(new ExchangeRecurrenceItem(item), _name, value);
    }

    protected override object GetValueInternal(ExchangeItem item)
    {
      return _recurrenceInfoProperties.GetValue(new ExchangeRecurrenceItem(item), _name);
    }
  }
}
