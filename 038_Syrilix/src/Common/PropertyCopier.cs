/*
 * Copies each public property of T that can be both read and written from a source object to a
 * target object through reflection. Handlers registered per property by a lambda expression can
 * take over the copy. A handler returning true means the property was handled and the plain
 * assignment is skipped; false lets the value be copied as usual.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Syrilix.Common
{
	internal class PropertyCopier<T>
	{
		private readonly Dictionary<string, Func<T, object, bool>> _propertyHandlers = new Dictionary<string, Func<T, object, bool>>();

		public void AddIgnore<TProperty>(Expression<Func<T, TProperty>> property)
		{
			// The handler returns true in every case, so this property is never copied.
			AddHandler(property, (T target, TProperty value) => true);
		}

		public void AddHandler<TProperty>(Expression<Func<T, TProperty>> property, Func<T, TProperty, bool> function)
		{
			ErrorHandling.CheckForNull("property", property);
			ErrorHandling.CheckForNull("function", function);
			// Only a direct member access such as x => x.Name is accepted; any other lambda body
			// fails this cast, and for x.A.B the name "B" is registered.
			string name = ((MemberExpression)property.Body).Member.Name;
			if (_propertyHandlers.ContainsKey(name))
			{
				// Each property name can have only one handler, whether it was added through
				// AddIgnore or AddHandler.
				throw new InvalidOperationException($"Handler for property '{name}' already exists!");
			}
			_propertyHandlers.Add(name, (T target, object value) => function(target, (TProperty)value));
		}

		public void AddIgnore<TProperty>(Expression<Func<T, TProperty>> property, params TProperty[] values) where TProperty : class
		{
			// The copy is skipped only when the source value is one of the listed values, compared
			// with default equality.
			AddHandler(property, (T target, TProperty sourceValue) => values.Contains(sourceValue));
		}

		public T Copy(T source, T target)
		{
			ErrorHandling.CheckForNull("source", source);
			ErrorHandling.CheckForNull("target", target);
			// Properties come from the static type T, so extra properties on a derived runtime
			// type are not copied.
			PropertyInfo[] properties = typeof(T).GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				if (propertyInfo.CanWrite && propertyInfo.CanRead)
				{
					object value = propertyInfo.GetValue(source, null);
					if (!_propertyHandlers.TryGetValue(propertyInfo.Name, out Func<T, object, bool> value2) || !value2(target, value))
					{
						propertyInfo.SetValue(target, value, null);
					}
				}
			}
			return target;
		}
	}
}
