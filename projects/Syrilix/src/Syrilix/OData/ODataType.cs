using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.OData
{
    /// <summary>
    /// An EDM type: a primitive type with its CLR type, or a declared (complex or enum) type with
    /// its properties.
    /// </summary>
    internal class ODataType
    {
        private static readonly IDictionary<string, Type> _primitiveTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["Edm.Binary"] = typeof(byte[]),
            ["Edm.Boolean"] = typeof(bool),
            ["Edm.Byte"] = typeof(byte),
            ["Edm.SByte"] = typeof(sbyte),
            ["Edm.Int16"] = typeof(short),
            ["Edm.Int32"] = typeof(int),
            ["Edm.Int64"] = typeof(long),
            ["Edm.Single"] = typeof(float),
            ["Edm.Double"] = typeof(double),
            ["Edm.Decimal"] = typeof(decimal),
            ["Edm.Guid"] = typeof(Guid),
            ["Edm.String"] = typeof(string),
            ["Edm.DateTime"] = typeof(DateTime),
            ["Edm.DateTimeOffset"] = typeof(DateTimeOffset),
            ["Edm.Date"] = typeof(DateTime),
            ["Edm.Time"] = typeof(TimeSpan),
            ["Edm.TimeOfDay"] = typeof(TimeSpan),
            ["Edm.Duration"] = typeof(TimeSpan)
        };

        /// <summary>
        /// A type known by name only: the EDM primitive types map to their CLR types, any other
        /// name is read as text.
        /// </summary>
        public ODataType(string name)
            : this(name, _primitiveTypes.TryGetValue(name, out var type) ? type : typeof(string))
        {
        }

        public ODataType(string name, Type type)
            : this(name, type, new ODataProperty[0])
        {
        }

        public ODataType(string name, Type type, IEnumerable<ODataProperty> properties)
        {
            Name = name;
            Type = type;
            Properties = properties?.ToList() ?? new List<ODataProperty>();
        }

        public string Name { get; }

        public Type Type { get; }

        public IEnumerable<ODataProperty> Properties { get; }

        public override string ToString() => Name;
    }
}
