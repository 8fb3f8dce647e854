/*
 * Describes a data field by its name, an alternative caption and a type name, built either
 * directly or from a DataColumn. Create uses an "OriginalTypeName" extended property in place of
 * the column's CLR type name when one is present. ToString, which DisplayName also returns, shows
 * the caption in quotes only when it differs from the name, ignoring case.
 */
using Syrilix.Data.Synchronization.Common;
using Syrilix.Common;
using System.Data;
using System;

namespace Syrilix.Data.Synchronization.UI
{
    public class FieldDefinition : IFieldDefinition
    {
        private const string OriginalTypeNameExtendedProperty = "OriginalTypeName";

        private readonly string _alternativeName;

        /// <summary>
        /// Name and dataTypeName must not be null; the alternative name is stored before those
        /// checks run.
        /// </summary>
        public FieldDefinition(string name, string alternativeName, string dataTypeName)
        {
            _alternativeName = alternativeName;

            ErrorHandling.CheckForNull("name", name);
            ErrorHandling.CheckForNull("dataType", dataTypeName);

            Name = name;
            DataTypeName = dataTypeName;
        }

        public string Name { get; }

        public string DataTypeName { get;}

        public string DisplayName => ToString();

        /// <summary>
        /// Example: name "Id", caption "Key" and type "Int32" give "Id 'Key' (Int32)", while
        /// caption "ID" gives "Id (Int32)".
        /// </summary>
        public override string ToString()
        {
            var alternativeName = string.Empty;
            if (!_alternativeName.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
            {
                alternativeName = "'" + _alternativeName + "' ";
            }

            return Name + " " + alternativeName + "(" + DataTypeName + ")";
        }

        /// <summary>
        /// DataColumn.Caption defaults to ColumnName, so a column without its own caption displays
        /// with no quoted part.
        /// </summary>
        public static FieldDefinition Create(DataColumn column)
        {
            var dataTypeName = column.DataType.Name;

            if (column.ExtendedProperties.ContainsKey(OriginalTypeNameExtendedProperty))
            {
                dataTypeName = column.ExtendedProperties[OriginalTypeNameExtendedProperty].ToString();
            }

            return new FieldDefinition(column.ColumnName, column.Caption, dataTypeName);
        }
    }
}
