/*
 * Represents a property reached through a parent property and reads or writes it on the object
 * that the parent returns. A read gives the type's default when the parent value is null. A write
 * first creates and assigns a new parent object, unless the parent is read-only, in which case it
 * throws.
 */
using Syrilix.Common;

namespace Syrilix.Reflection.PropertyDefinitions
{
    internal class SubProperty : Property
    {
        internal SubProperty(Property parentProperty, FastPropertyInfo property) 
            : this(parentProperty, property, "{0}.{1}")
        {
        }

        internal SubProperty(Property parentProperty, FastPropertyInfo property, string nameFormat) 
            : base(property)
        {
            _parentProperty = parentProperty;
            _property = property;
            // Replaces the name set by the base constructor; with the default format, parent
            // "Address" and property "Street" give "Address.Street", and nested parents produce
            // longer dotted chains.
            Name = string.Format(nameFormat, _parentProperty.Name, _property.Name);
        }

        private readonly Property _parentProperty;
        private readonly FastPropertyInfo _property;

        protected override object GetValueInternal(object instance)
        {
            // The parent value comes through the parent's own GetValue, so chains of
            // sub-properties resolve from the root instance.
            var parent = _parentProperty.GetValue(instance);
            return parent == null
                ? DataType.Reflect().DefaultValue
                : _property.GetValue(parent);
            }

        protected override void SetValueInternal(object instance, object value)
        {
            var parent = _parentProperty.GetValue(instance);
            if (parent == null)
            {
                if (_parentProperty.ReadOnly)
                    throw ErrorHandling.CreateException("Could not write value '{0}' to the sub-property '{1}': The parent-property '{2}' is empty and since it is " +
                                                        "also readonly, it cannot be initialized!", value, Name, _parentProperty.Name);
                // The new parent is stored on the instance before the value is written, so the
                // value lands in the object the instance actually holds.
                parent = _parentProperty.DataType.Reflect().Create();
                _parentProperty.SetValue(instance, parent);
            }
            _property.SetValue(parent, value);
        }        
    }
}
