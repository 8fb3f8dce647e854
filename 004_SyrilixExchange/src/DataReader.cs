/*
 * Presents a sequence of exchange items as rows and an ordered list of property definitions as
 * columns, on top of BaseDataReader. The base class's CurrentPosition picks the current item.
 * Column ordinals map to definitions by position through ElementAt, and cell values come from the
 * item's GetValue by the definition's name. Column names pass through the Aliaser.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Exchange;

namespace Syrilix.Exchange
{
    /// <summary>
    /// see http://msdn.microsoft.com/en-us/library/system.data.common.dbdatareader.aspx
    /// </summary>
    public class DataReader : BaseDataReader
    {
        private readonly IEnumerable<IExchangePropertyDefinition> _propertyDefinitions;
        private readonly IEnumerable<IExchangeItem> _items;

        public DataReader(IEnumerable<IExchangePropertyDefinition> propertyDefinitions,
            IEnumerable<IExchangeItem> items, Aliaser aliaser)
        {
            _propertyDefinitions = propertyDefinitions;
            _items = items;
            Aliaser = aliaser;
        }

        /// <summary>
        /// Counts by enumerating the sequence on every call, and FieldCount below does the same.
        /// </summary>
        public override int ItemCount => _items.Count();

        public override int FieldCount => _propertyDefinitions.Count();

        #region Properties

        public Aliaser Aliaser { get; private set; }

        public CultureInfo Culture { get; set; }

        #endregion

        #region Overrides of BaseDataReader

        public override System.Type GetFieldType(int ordinal)
        {
            return _propertyDefinitions.ElementAt(ordinal).DataType;
        }

        public override string GetName(int ordinal)
        {
            var column = _propertyDefinitions.ElementAt(ordinal);
            // Only the reported column name is aliased; value lookups elsewhere use the unaliased
            // definition name.
            return Aliaser.GetAlias(column.Name);
        }

        public override object GetValue(int ordinal)
        {
            var columnName = _propertyDefinitions.ElementAt(ordinal).Name;
            // Delegates to the name indexer, so reading by ordinal and reading by the definition's
            // own name give the same value.
            return this[columnName];
        }

        /// <summary>
        /// Fills as many values as the array holds, in property-definition order, up to FieldCount;
        /// any remaining array slots are left untouched.
        /// </summary>
        public override int GetValues(object[] values)
        {
            ErrorHandling.CheckForNull(nameof(values), values);

            // Fetched once, so every slot filled below comes from the same item.
            var exchangeItem = _items.ElementAt(CurrentPosition);

            if (exchangeItem == null)
            {
                return 0;
            }

            // For example, with a 5-slot array and 3 definitions, count is 3 and slots 3 and 4
            // keep their contents; with 2 slots, only the first two definitions are read.
            var count = System.Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
            {
                var propertyName = _propertyDefinitions.ElementAt(i).Name;
                values[i] = exchangeItem.GetValue(propertyName);
            }

            return count;
        }

        #endregion

        /// <summary>
        /// The name goes to the current item unchanged, with no alias mapping.
        /// </summary>
        public override object this[string name] => _items.ElementAt(CurrentPosition).GetValue(name);

        public IEnumerable<IExchangePropertyDefinition> GetFields()
        {
            return _propertyDefinitions;
        }
    }
}
