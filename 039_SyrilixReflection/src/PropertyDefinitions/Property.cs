/*
 * Exposes one reflected property through IProperty, letting callers read, write and walk nested
 * properties by name and data type. Public GetValue and SetValue delegate to virtual internal
 * methods that derived types can replace, and SetValue applies the read-only guard first.
 * GetChildProperties reflects over DataType and has a factory build one child per nested property.
 */
using System;
using System.Linq;
using Syrilix.Common;
using Syrilix.Reflection.PropertyFactories;

namespace Syrilix.Reflection.PropertyDefinitions
{
    internal class Property : IProperty
    {
        private readonly FastPropertyInfo _property;

        public Property(FastPropertyInfo property)
        {
            _property = property;
            Name = _property.Name;
            DataType = FastReflection.Unwrap(_property.PropertyType);
            ReadOnly = !_property.CanWrite;
        }

        /// <summary>
        /// Leaves _property null, so the base SetValueInternal throws for instances built this way.
        /// </summary>
        protected Property(string name, Type type, bool readOnly)
        {
            Name = name;
            DataType = type;
            ReadOnly = readOnly;
        }

        public string Name { get; protected set; }
        public Type DataType { get; protected set; }
        public bool ReadOnly { get; protected set; }
        public virtual bool IsConvertible => true;
        public virtual bool IsInternal => false;

        public object GetValue(object instance) => GetValueInternal(instance);
        protected virtual object GetValueInternal(object instance)
        {
            var result = _property.GetValue(instance);
            if (result == null)
                return DataType.GetDefaultValue();
            return result;
        }

        public void SetValue(object instance, object value)
        {
            // Checking here rather than in SetValueInternal keeps the guard for overrides called
            // through SetValue.
            if (ReadOnly)
            {
                var error = $"The field '{Name}' is read-only and cannot be changed!";
                throw new InvalidOperationException(error);
            }
            SetValueInternal(instance, value);
        }

        protected virtual void SetValueInternal(object instance, object value)
        {
            if (_property == null)
            {
                throw ErrorHandling.CreateException("The value '{0}' can not be set for property '{1}': The reflection-property is null!", value, Name);
            }
            _property.SetValue(instance, value);
        }

        public override string ToString() => Name;

        internal virtual System.Collections.Generic.IEnumerable<Property> GetChildProperties(IPropertyFactory factory)
        {
            var info = FastReflection.Reflect(DataType);
            var entities = info.Properties.ToArray();
            // The property list is fixed by ToArray, but Select is lazy, so factory.Create runs
            // again on each enumeration, with this property as parent.
            return entities.Select(x => factory.Create(this, x));
        }
    }
}
