/*
 * Picks the control for a property by asking a fixed list of handlers in turn and using the first
 * one whose CanHandle accepts the property. If no handler accepts it, the factory throws
 * UnsupportedPropertyTypeException naming the value type and the property's display name.
 */
using System;
using Syrilix.UI.Common;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ControlFactory : IControlFactory
    {
        private readonly IList<IControlFactoryHandler> _handlers = new List<IControlFactoryHandler>();

        /// <summary>
        /// Order matters because the first match wins. For example, ProviderChoiceControlHandler
        /// must come before ChoiceControlHandler: every property it accepts has options, so
        /// ChoiceControlHandler would accept it too.
        /// </summary>
        public ControlFactory()
        {
            _handlers.Add(new TextPopupHandler());
            _handlers.Add(new EntityDirectionControlHandler());
            _handlers.Add(new SynchronizationDirectionControlHandler());
            _handlers.Add(new ConnectionTypeControlHandler());
            _handlers.Add(new DisabledOperationsControlHandler());
            _handlers.Add(new DateTimeControlHandler());
            _handlers.Add(new SwitchControlHandler());
            _handlers.Add(new TimeSpanControlHandler());
            _handlers.Add(new ProviderChoiceControlHandler());
            _handlers.Add(new ChoiceControlHandler());
            _handlers.Add(new ServiceStateControlHandler());
            _handlers.Add(new ReadOnlyTextControlHandler());
            _handlers.Add(new TextControlHandler());
            _handlers.Add(new EnumControlHandler());
            _handlers.Add(new ListControlHandler());
            _handlers.Add(new SynchronizationStatusControlHandler());
            _handlers.Add(new ThresholdControlHandler());
        }

        public Control CreateControl<T>(IProperty<T> property)
        {
            var handler = _handlers.FirstOrDefault(x => x.CanHandle(property));

            if (handler != null)
                return handler.CreateControl(property);

            var message = String.Format("The type {0} of property '{1}' is currently not supported by the control factory!", typeof(T), property.DisplayName);
            throw new UnsupportedPropertyTypeException(message);

        }
    }
}
