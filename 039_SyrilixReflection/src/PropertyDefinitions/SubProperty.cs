/*
 * Exposes a property of a parent property's value under a combined name such as "Address.Street",
 * reading through the parent and, on write, creating and assigning a new parent object when the
 * parent value is null.
 */
namespace Syrilix.Reflection.PropertyDefinitions
{
    internal class SubProperty : Property
    {
        private readonly Property _parentProperty;
        private readonly FastPropertyInfo _property;

        internal SubProperty(Property parentProperty, FastPropertyInfo property)
            : this(parentProperty, property, "{0}.{1}")
        {
        }

        /// <summary>
        /// The name format receives the parent property's name as {0} and the child property's name
        /// as {1}.
        /// </summary>
        internal SubProperty(Property parentProperty, FastPropertyInfo property, string nameFormat)
            : base(property)
        {
            _parentProperty = parentProperty;
            _property = property;
            Name = string.Format(nameFormat, _parentProperty.Name, _property.Name);
        }

        protected override object GetValueInternal(object instance)
        {
            var value = _parentProperty.GetValue(instance);
            if (value == null)
            {
                // When the parent value is null, the result is the default of this sub-property's
                // own DataType rather than null.
                var parentType = FastReflection.Reflect( DataType );
                return parentType.DefaultValue;
            }
            return _property.GetValue(value);
        }

        protected override void SetValueInternal(object instance, object value)
        {
            var parentValue = _parentProperty.GetValue(instance);
            // A null parent is created through FastReflection and stored back before writing,
            // unless the parent is read-only, in which case an error is raised.
            if (parentValue == null)
            {
                if (_parentProperty.ReadOnly)
                {
                    throw Common.ErrorHandling.CreateException("Could not write value '{0}' to the sub-property '{1}': The parent-property '{2}' is empty and since it is also readonly, it cannot be initialized!", value, Name, _parentProperty.Name);
                }

                var parentType = FastReflection.Reflect(_parentProperty.DataType);
                parentValue = parentType.Create();
                _parentProperty.SetValue(instance, parentValue);
            }

            _property.SetValue(parentValue, value);
        }
    }
}
