/*
 * Builds value-store actions from ActionDescription objects and fills their settings by
 * reflection. An Autofac container is built once in the constructor. It holds every
 * IValueStoreAction type of this assembly under its class name without "Action", plus the given
 * file system and persistence handler for constructor injection. CreateAction resolves an instance
 * by the description's name and then writes each argument. Plain values are
 * placeholder-interpreted and set on a matching property. Lists of dictionaries are passed item by
 * item to an Add method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;
using Syrilix.Reflection;
using Autofac;

namespace Syrilix.Web
{
    internal class ValueStoreActionFactory
    {
        private readonly IContainer _container;
        private readonly PlaceholderInterpreter _interpreter;

        internal ValueStoreActionFactory(PlaceholderInterpreter interpreter, IFileSystem fileSystem,
            IPersistenceHandler persistenceHandler)
        {
            ErrorHandling.CheckForNull("interpreter", interpreter);
            ErrorHandling.CheckForNull("persistenceHandler", persistenceHandler);
            ErrorHandling.CheckForNull("fileSystem", fileSystem);

            _interpreter = interpreter;

            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(Assembly.GetAssembly(typeof(ValueStoreActionFactory)))
                .AssignableTo<IValueStoreAction>()
                .Named<IValueStoreAction>(x => x.Name.Replace("Action", ""));

            // register file system
            builder.RegisterInstance(fileSystem);

            // register persistence handler
            builder.RegisterInstance(persistenceHandler);

            _container = builder.Build();
        }

        public IValueStoreAction CreateAction(ActionDescription actionDescription)
        {
            // The name is the action's XML element name, and a name with no registration makes
            // Autofac throw.
            var action = _container.ResolveNamed<IValueStoreAction>(actionDescription.Name);

            AssignPropertyValues(action, actionDescription);

            return action;
        }

        private void AssignPropertyValues(IValueStoreAction action, ActionDescription actionDescription)
        {
            foreach (var argumentName in actionDescription.GetArguments())
            {
                var value = actionDescription.GetValue(argumentName);
                // Strings and any non-enumerable value take the property path. Only non-string
                // enumerables, such as the child lists built from nested XML, go to an Add method.
                if (value is string)
                {
                    AssignStringProperty(action, argumentName, value);
                    continue;
                }

                if (!(value is IEnumerable valueList))
                {
                    AssignStringProperty(action, argumentName, value);
                    continue;
                }

                AssignListProperty(action, argumentName, valueList);
            }
        }

        private void AssignStringProperty(IValueStoreAction action, string argumentName, object value)
        {
            // Placeholders are resolved before conversion, and the result is converted to the
            // property's unwrapped type.
            var result = _interpreter.Interpret(value.ToString());
            var property = FastReflection.Reflect(action.GetType())
                .Then(x => x.Properties.ToList())
                .Then(x => GetProperty(x, argumentName, action.GetType()));

            var convertedResult = property.PropertyType.Unwrap().Then(x => result.Convert(x));

            property.SetValue(action, convertedResult);
        }

        private static FastPropertyInfo GetProperty(List<FastPropertyInfo> properties, string argumentName,
            Type actionType)
        {
            // Matching ignores case, and SingleOrDefault throws if two properties differ only in
            // case.
            var property = properties.SingleOrDefault(x => x.Name.Equals(argumentName, StringComparison.CurrentCultureIgnoreCase));
            if (property == null)
            {
                throw ErrorHandling.CreateException(
                    $"Could not find property '{argumentName}' in '{properties.Select(x => x.Name).ToHumanReadable(JoinWord.None)}' for action '{actionType}'.");
            }

            return property;
        }

        private void AssignListProperty(IValueStoreAction action, string argumentName, IEnumerable list)
        {
            var type = FastReflection.Reflect(action.GetType());
            // TrimEnd removes every trailing 's', e.g. the argument "Headers" calls AddHeader once
            // per list item.
            var methodName = "Add" + argumentName.TrimEnd('s');
            var method = type.GetMethod(methodName);

            // Each item must be a dictionary, as produced for nested XML elements, or the cast
            // throws.
            foreach (IDictionary<string, object> value in list)
            {
                var arguments = CreateMethodArguments(method, value);
                method.Invoke(action, arguments);
            }
        }

        private IEnumerable<object> CreateMethodArguments(FastMethodInfo method, IDictionary<string, object> arguments)
        {
            object[] methodArguments = new object[arguments.Count];
            foreach (var argument in arguments)
            {
                // A value lands at the position of the parameter with the same name, compared
                // without case. Parameters with no matching key stay null.
                for (int i = 0; i < arguments.Count; i++)
                {
                    var parameter = method.Parameters.ElementAt(i);
                    if (!parameter.Name.Equals(argument.Key, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    var value = argument.Value;
                    if (argument.Value is string messageString && !string.IsNullOrEmpty(messageString))
                    {
                        value = _interpreter.Interpret((string) value);
                    }

                    methodArguments[i] = Convert.ChangeType(value, parameter.ParameterType.Unwrap());
                }
            }

            return methodArguments;
        }
    }
}
