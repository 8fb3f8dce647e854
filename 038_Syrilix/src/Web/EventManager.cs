/*
 * Matches named events to configured handlers and runs their actions through an ActionExecutor.
 * Each EventHandlerDescription wraps an attribute dictionary and reads its Event attribute up
 * front. EventManager.Event filters handlers by that name and, for BeforeAction and AfterAction,
 * compares the handler's Action attribute with the name of the action passed as argument. It then
 * executes the matched actions in handler order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class EventHandlerDescription
    {
        private readonly IDictionary<string, string> _attributeValues;

        public EventHandlerDescription(IDictionary<string, string> attributeValues, IEnumerable<ActionDescription> eventActions)
        {
            _attributeValues = attributeValues;
            Actions = eventActions;
            EventName = this["Event"];
        }

        public IEnumerable<ActionDescription> Actions { get; private set; }

        public string EventName { get; private set; }

        /// <summary>
        /// Throws for a missing attribute, so construction already fails without an Event
        /// attribute.
        /// </summary>
        public string this[string attributeName]
        {
            get
            {
                if (!_attributeValues.ContainsKey(attributeName))
                {
                    throw ErrorHandling.CreateException("Eventhandler does not have the expected '{0}'-attribute!", attributeName); 
                }
                return _attributeValues[attributeName];
            }
        }
    }

    internal class EventManager
    {
        private readonly ActionExecutor _executor;
        private readonly IEnumerable<EventHandlerDescription> _eventHandlers;

        public EventManager(ActionExecutor executor, IEnumerable<EventHandlerDescription> eventHandlers)
        {
            _executor = executor;
            _eventHandlers = eventHandlers;
        }

        public void Event(string eventName, object argument)
        {
            // The query is lazy, so each handler is checked just before its actions run inside the
            // loop.
            var actions = from x in _eventHandlers
                          where NeedsToBeInvoked(x, eventName, argument)
                          from y in x.Actions
                          select y;

            foreach (ActionDescription action in actions)
            {
                _executor.Execute(action);
            }
        }

        private bool NeedsToBeInvoked(EventHandlerDescription eventHandler, string eventName, object argument)
        {
            if (!eventHandler.EventName.EqualsIgnoreCase(eventName))
            {
                return false;
            }
            // This comparison is case-sensitive, unlike the name match above. A handler that
            // matches any other event name reaches the throw below, while an event that no handler
            // names returns false earlier and is ignored.
            if (eventName == "BeforeAction" || eventName == "AfterAction")
            {
                // The argument must be an ActionDescription here, or the cast throws.
                var actionExecuting = (ActionDescription)argument;
                string actionName = actionExecuting.Name;
                string definedActionName = eventHandler["Action"];

                return actionName.EqualsIgnoreCase(definedActionName);
            }
            throw ErrorHandling.CreateException("The event '{0}' is unknown!", eventName);
        }
    }
}
