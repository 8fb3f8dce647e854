using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Syrilix.Common
{
    /// <summary>
    /// Copies simple properties of a source instance to a target instance of the same object type.
    /// </summary>
    public class PropertyCopier<T>
    {
        /// <summary>
        /// Maps a property name to a handler; a handler returning true skips copying that property.
        /// </summary>
        private readonly Dictionary<string, Func<T, object, bool>> _propertyHandlers = new Dictionary<string, Func<T, object, bool>>();

        /// <summary>
        /// Adds a handler for the defined property.
        /// </summary>
        /// <param name="property">Expression that unambiguous selects a property.</param>
        public void AddIgnore<TProperty>(Expression<Func<T, TProperty>> property)
        {
            // Always skips the property.
            AddHandler(property, (target, value) => true);
        }

        /// <summary>
        /// Adds a handler for the defined property.
        /// </summary>
        /// <param name="property">Expression that unambiguous selects a property.</param>
        /// <param name="function">
        /// Function that defines the return value by inspecting the source and target objects.
        /// If <c>true</c> is returned, then the specific property's value of the source and target object are not copied.
        /// </param>
        public void AddHandler<TProperty>(Expression<Func<T, TProperty>> property, Func<T, TProperty, bool> function)
        {
            // source is the instance of the type that holds the property to copy
            // target is the instance of the type that should receive the copied property value
            ErrorHandling.CheckForNull("property", property);
            ErrorHandling.CheckForNull("function", function);

            // The body must be a direct member access such as x => x.Name; anything else fails
            // this cast with InvalidCastException.
            var propertyExpression = (MemberExpression)property.Body;
            string propertyName = propertyExpression.Member.Name;
            // Only one handler per property name is allowed.
            if (_propertyHandlers.ContainsKey(propertyName))
            {
                throw new InvalidOperationException($"Handler for property '{propertyName}' already exists!");
            }

            // need to cast back to generic type TProperty
            _propertyHandlers.Add(propertyName, (target, value) => function(target, (TProperty)value));
        }

        /// <summary>
        /// Adds a handler for the defined property.
        /// </summary>
        /// <param name="property">Expression that selects an instance/property value which should be ignored for copying.</param>
        /// <param name="values">Collection of instances/property values that can be compared to the source object.</param>
        public void AddIgnore<TProperty>(Expression<Func<T, TProperty>> property, params TProperty[] values) where TProperty : class
        {
            // Skips copying when the source value is one of the given values, by default equality.
            AddHandler(property, (target, sourceValue) => values.Contains(sourceValue));
        }

        /// <summary>
        /// Copies all simple properties from source object to target object.
        /// </summary>
        public T Copy(T source, T target)
        {
            ErrorHandling.CheckForNull("source", source);
            ErrorHandling.CheckForNull("target", target);

            // Only public instance properties with both getter and setter are copied; the values
            // are assigned, so reference members end up shared.
            foreach (PropertyInfo propertyInfo in typeof(T).GetProperties())
            {
                if (propertyInfo.CanWrite && propertyInfo.CanRead)
                {
                    // call to handle property
                    object sourcePropertyValue = propertyInfo.GetValue(source, null);
                    // The handler gets the target and the source value; without a handler the
                    // value is always copied.
                    if (_propertyHandlers.TryGetValue(propertyInfo.Name, out Func<T, object, bool> propertyHandler))
                    {
                        if (propertyHandler(target, sourcePropertyValue))
                        {
                            continue;
                        }
                    }

                    propertyInfo.SetValue(target, sourcePropertyValue, null);
                }
            }

            return target;
        }
    }
}
