/*
 * Holds one side of a mapping entry, built either from an external DataTable column or from a
 * SharePoint field. MappingItemComparer matches entries by MappedOrInternalName ignoring case. An
 * entry with a null or empty mapped name equals only itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
	public partial class MappingItem
	{
		public string Name;
		public string MappedOrInternalName;
		public Type Datatype;
		public string SchemaDatatype;
		public bool Ignore;
		public string DisplayName;
		public string FieldTypeAsString;
		public SPFieldType FieldType;
		public bool IsInternalField;
		public bool EnforceUniqueValues;

		public MappingItem(DataColumn column, Dictionary<string, FieldSchema> schemata)
		{
			Name = column.ColumnName;
			DisplayName = column.ColumnName;
			MappedOrInternalName = FieldName.GetEncodedName(Name, true);
			Datatype = column.DataType;

			if (schemata != null)
			{
				// When schemata is given it must contain every column name, or the indexer throws
				// KeyNotFoundException; a null entry falls back to the .NET type name.
				SchemaDatatype = schemata[column.ColumnName] != null ? schemata[column.ColumnName].FieldType.ToString() : Datatype.Name;
			}
		}

		public MappingItem(SPField field)
		{
			FieldType = field.Type;
			Name = field.Title;
			MappedOrInternalName = field.InternalName;
			DisplayName = field.Title;
			IsInternalField = FieldName.IsInternalSharePointField(field);
			EnforceUniqueValues = field.EnforceUniqueValues;
			FieldTypeAsString = field.TypeDisplayName;
		}
	}

	public class MappingItemComparer : IEqualityComparer<MappingItem>
	{
		public bool Equals(MappingItem x, MappingItem y)
		{
			if (ReferenceEquals(x, y))
				return true;

			return x != null &&
				 y != null &&
				 !string.IsNullOrEmpty(x.MappedOrInternalName) &&
				 !string.IsNullOrEmpty(y.MappedOrInternalName) &&
				 x.MappedOrInternalName.Equals(y.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase);
		}

		public int GetHashCode(MappingItem obj)
		{
			// Lower-casing gives names that differ only in case the same hash, as Equals requires;
			// a null mapped name throws here.
			int hashItemName = obj.MappedOrInternalName.ToLower().GetHashCode();

			return hashItemName;
		}
	}
}
