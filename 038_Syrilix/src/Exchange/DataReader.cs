using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;

using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Exchange
{
    /// <summary>
    /// The data reader being returned by the exchange provider.
    /// </summary>
    internal class DataReader : BaseDataReader
    {
        private readonly IEnumerable<IExchangePropertyDefinition> _propertyDefinitions;
        private readonly IEnumerable<IExchangeItem> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataReader"/> class.
        /// </summary>
        /// <param name="propertyDefinitions">The properties of each item set.</param>
        /// <param name="items">The item set.</param>
        /// <param name="aliaser">The aliaser instance to use for field aliases.</param>
        public DataReader(
            IEnumerable<IExchangePropertyDefinition> propertyDefinitions,
            IEnumerable<IExchangeItem> items,
            Aliaser aliaser)
        {
            _propertyDefinitions = propertyDefinitions;
            _items = items;
            Aliaser = aliaser;
        }

        /// <inheritdoc />
        public override int ItemCount => _items.Count();

        /// <inheritdoc />
        public override int FieldCount => _propertyDefinitions.Count();

        /// <summary>
        /// Gets the aliaser used for field aliases.
        /// </summary>
        public Aliaser Aliaser { get; private set; }

        /// <summary>
        /// Gets or sets the culture to use when looking up items.
        /// </summary>
        public CultureInfo Culture { get; set; }

        /// <inheritdoc />
        public override Type GetFieldType(int ordinal) => _propertyDefinitions.ElementAt(ordinal).DataType;

        /// <inheritdoc />
        public override string GetName(int ordinal)
        {
            var definition = _propertyDefinitions.ElementAt(ordinal);

            return Aliaser.GetAlias(definition.Name);
        }

        /// <inheritdoc />
        public override object GetValue(int ordinal)
        {
            var fieldName = _propertyDefinitions.ElementAt(ordinal).Name;

            return this[fieldName];
        }

        /// <inheritdoc />
        public override int GetValues(object[] values)
        {
            ErrorHandling.CheckForNull(nameof(values), values);

            var item = _items.ElementAt(CurrentPosition);
            if (item == null)
            {
                return 0;
            }

            for (var fieldIndex = 0; fieldIndex < values.Length; fieldIndex++)
            {
                var fieldName = _propertyDefinitions.ElementAt(fieldIndex).Name;
                values[fieldIndex] = item.GetValue(fieldName);
            }

            return values.Length;
        }

        /// <summary>
        /// Returns a list of the fields in the data reader.
        /// </summary>
        /// <returns>An enumerable collection of all fields in the data reader.</returns>
        public IEnumerable<IExchangePropertyDefinition> GetFields() =>
            _propertyDefinitions;

        /// <inheritdoc />
        public override object this[string name] => _items.ElementAt(CurrentPosition).GetValue(name);
    }
}
