/*
 * Describes one property of an OData type: its name, type name, CLR type, nullability, default
 * value, maximum length, keys and nested sub-properties. Sub-properties can be added later and
 * looked up by name. Two constructors build structured properties that carry sub-properties, and a
 * third builds scalar ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.OData
{
    internal class ODataProperty
    {
        /// <summary>
        /// Delegates with typeof(object) as the CLR type when only a type name is known.
        /// </summary>
        internal ODataProperty(string name, string typeName, IEnumerable<string> keyProperties, bool isExpandable, IEnumerable<ODataProperty> subProperties) :
            this(name, typeName, typeof(object), keyProperties, isExpandable, subProperties)
        {
        }

        /// <summary>
        /// Structured form: the property is not nullable, MaxLength is -1 and there is no default
        /// value.
        /// </summary>
        internal ODataProperty(string name, string typeName, Type type, IEnumerable<string> keyProperties, bool isExpandable, IEnumerable<ODataProperty> subProperties)
        {
            TypeName = typeName;
            Type = type;
            Name = name;
            IsNullable = false;
            MaxLength = -1;
            SubProperties = subProperties;
            KeyProperties = keyProperties;
            IsExpandable = isExpandable;
        }

        /// <summary>
        /// Scalar form: starts with no sub-properties, takes TypeName from the CLR type's ToString,
        /// and leaves KeyProperties null and IsExpandable false.
        /// </summary>
        internal ODataProperty(string name, Type type, bool isNullable, object defaultValue, long maxLength)
        {
            Type = type;
            Name = name;
            IsNullable = isNullable;
            DefaultValue = defaultValue;
            MaxLength = maxLength;
            SubProperties = new ODataProperty[0];
            TypeName = type.ToString();
        }

        public IEnumerable<ODataProperty> SubProperties { get; private set; }
        public string Name { get; private set; }
        public string TypeName { get; private set; }
        public IEnumerable<string> KeyProperties { get; private set; }

        public string LocalName
        {
            get
            {
                // Takes the last dot-separated segment, e.g. "Model.Order.Id" gives "Id"; a name
                // without dots comes back whole.
                return Name.Split(new [] {'.' }).Last();
            }
        }

        public override string ToString()
        {
            return Name;
        }
        public string FcTargetPath { get; set; }

        public bool IsNullable { get; private set; }
        public object DefaultValue { get; private set; }
        public long MaxLength { get; private set; }
        public bool IsExpandable { get; private set; }
        public Type Type { get; private set; }

        internal void AddSubProperties(IEnumerable<ODataProperty> properties)
        {
            // Appends lazily through Concat, so existing sub-properties stay ahead of the new
            // ones.
            SubProperties = SubProperties.Concat(properties);
        }

        public ODataProperty this[string fieldName]
        {
            get
            {
                // Matches the full Name case-insensitively and returns null when nothing matches.
                return SubProperties.FirstOrDefault(x => x.Name.EqualsIgnoreCase(fieldName));
            }
        }
    }
}
