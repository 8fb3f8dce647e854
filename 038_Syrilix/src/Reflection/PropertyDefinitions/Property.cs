/*
 * Wraps a FastPropertyInfo as a named, typed property that reads and writes values on an instance.
 * A read substitutes the data type's default for null, and a write is refused when the property
 * has no setter. Subclasses can use the protected constructor without a reflection property and
 * override the GetValueInternal and SetValueInternal hooks. GetChildProperties builds child
 * properties through a factory, one for each property of DataType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Reflection.PropertyFactories;

namespace Syrilix.Reflection.PropertyDefinitions
{
    internal class Property : IProperty
    {
        /// <summary>
        /// Leaves _property null, so subclasses using this constructor need their own get and set
        /// hooks; the base SetValueInternal throws and the base GetValueInternal dereferences
        /// _property.
        /// </summary>
        protected Property(string name, Type type, bool readOnly)
        {
            Name = name;
            DataType = type;
            ReadOnly = readOnly;
        }

        public Property(FastPropertyInfo property)
        {
            _property = property;
            Name = _property.Name;
            DataType = _property.PropertyType.Unwrap();
            ReadOnly = !_property.CanWrite;
        }

        public string Name { get; protected set; }

        private readonly FastPropertyInfo _property;
    
        public Type DataType { get; protected set; }

        public bool ReadOnly { get; protected set; }

        public virtual bool IsConvertible => true;
        
        public virtual bool IsInternal => false;
        
        public object GetValue(object instance)
        {
            return GetValueInternal(instance);
        }

        protected virtual object GetValueInternal(object instance)
        {
            var value = _property.GetValue(instance);
            return value ?? DataType.GetDefaultValue();
        }

        public void SetValue(object instance, object value)
        {
            // The read-only check sits in the public method, so it also guards any override of
            // SetValueInternal.
            if(ReadOnly) throw new InvalidOperationException($"The field '{Name}' is read-only and cannot be changed!");
            SetValueInternal(instance, value);
        }

        protected virtual void SetValueInternal(object instance, object value)
        {
            if (_property == null)
                throw ErrorHandling.CreateException("The value '{0}' can not be set for property '{1}': The reflection-property is null!", value, Name);
            _property.SetValue(instance, value);   
        }

        public override string ToString()
        { 
            return Name;
        }

        internal virtual IEnumerable<Property> GetChildProperties(IPropertyFactory factory)
        {
            // Each reflected property of DataType goes to the factory with this property as its
            // parent.
            return DataType.Reflect().Properties.ToArray().Select(x => factory.Create(this, x));
        }
    }
}
