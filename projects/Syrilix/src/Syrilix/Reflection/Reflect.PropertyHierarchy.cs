using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Syrilix.Common;
using Syrilix.Reflection.PropertyConverters;
using Syrilix.Reflection.PropertyDefinitions;

namespace Syrilix.Reflection
{
    public static partial class Reflect
    {
        /// <summary>
        /// The public properties of T as a flat list: a property whose type a converter handles (the given
        /// converters first, then enums, value types and the complete types, then other collections as
        /// read-only text) is one entry; any other property is opened into its sub-properties, named
        /// "Parent.Child". Indexers, the stop members and types already open on the path are skipped.
        /// </summary>
        public static IEnumerable<IProperty> GetPropertyHierarchy<T>(IEnumerable<IPropertyConverter> converters,
            IEnumerable<Type> completeTypes, params Expression<Func<T, object>>[] stopMembers)
        {
            var allConverters = converters
                .Concat(new IPropertyConverter[] { new EnumConverter(), new LeafConverter(completeTypes.ToArray()), new EnumerableConverter() })
                .ToArray();
            var stopNames = stopMembers.Select(GetMemberName).ToArray();
            var result = new List<IProperty>();
            var path = new HashSet<Type> { typeof(T) };

            foreach (var property in FastReflection.Reflect(typeof(T)).Properties.Where(x => !x.IndexParameters.Any() && !stopNames.Contains(x.Name)))
            {
                CollectProperties(new Property(property), allConverters, path, result);
            }

            return result;
        }

        private static void CollectProperties(Property property, IPropertyConverter[] converters, ISet<Type> path, ICollection<IProperty> result)
        {
            var converter = converters.FirstOrDefault(x => x.CanConvertFromInternalType(property.DataType));
            if (converter != null)
            {
                result.Add(new ConvertedProperty(property, converter));
                return;
            }

            if (!path.Add(property.DataType))
            {
                return;
            }

            foreach (var child in FastReflection.Reflect(property.DataType).Properties.Where(x => !x.IndexParameters.Any()))
            {
                CollectProperties(new SubProperty(property, child), converters, path, result);
            }

            path.Remove(property.DataType);
        }

        private static string GetMemberName<T>(Expression<Func<T, object>> member)
        {
            var body = member.Body is UnaryExpression unary ? unary.Operand : member.Body;
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// Shows a property in its public form; DBNull and null are written as null, or as the default of a
        /// value type.
        /// </summary>
        private sealed class ConvertedProperty : Property
        {
            private readonly Property _property;
            private readonly IPropertyConverter _converter;

            public ConvertedProperty(Property property, IPropertyConverter converter)
                : base(property.Name, converter.GetPublicType(property.DataType), property.ReadOnly || converter is EnumerableConverter)
            {
                _property = property;
                _converter = converter;
            }

            protected override object GetValueInternal(object instance) => _converter.ConvertToPublic(_property.GetValue(instance));

            protected override void SetValueInternal(object instance, object value)
            {
                var internalValue = _converter.ConvertToInternal(_property.DataType, value is DBNull ? null : value);
                _property.SetValue(instance, internalValue ?? _property.DataType.GetDefaultValue());
            }
        }
    }
}
