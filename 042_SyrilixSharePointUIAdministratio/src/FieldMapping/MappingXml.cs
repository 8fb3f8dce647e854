using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
	//<fieldMappings>
	//	<fieldMapping external="ID" internal="ID" />
	//	<fieldMapping external="Title" internal="Title" />
	//	<fieldMapping external="Description" internal="Description" />
	//	<fieldMapping external="Value" internal="Tax Value" />
	//	<fieldMapping external="Rate" internal="Tax Rate" />
	//	<fieldMapping external="ExpiryDate" internal="Tax Expiry Date" />
	//</fieldMappings>
	public partial class MappingXml
	{
		/// <summary>
		/// True means no mapping is stored and CreateXmlString returns an empty string instead of
		/// XML.
		/// </summary>
		public bool UseAutoMapping { get; set; }
		public List<MappingXmlItem> MappingXmlItems { get; set; }

		/// <summary>
		/// Holds the last document parsed by Load(string); CreateXmlString builds a new document
		/// and never reads this one.
		/// </summary>
		XDocument _mappingXDoc;
		readonly string _rootName = "fieldMappings";
		readonly string _nodeName = "fieldMapping";
		readonly string _attributeExternal = "external";
		readonly string _attributeInternal = "internal";
		readonly string _attributeIgnore = "ignore";


		/// <summary>
		/// A new mapping starts empty and in auto-mapping mode, so it serializes to an empty string
		/// until items are added and UseAutoMapping is cleared.
		/// </summary>
		public MappingXml()
		{
			MappingXmlItems = new List<MappingXmlItem>();
			UseAutoMapping = true;
		}

		/// <summary>
		/// Invalid XML surfaces here as InvalidMappingXmlException, because Load wraps every parse
		/// failure.
		/// </summary>
		public MappingXml(string xml)
		{
			Load(xml);
		}


		/// <summary>
		/// Rebuilds the items from an editing table; a null or empty table switches back to
		/// auto-mapping. Rows with no external name or type, primary-key rows and rows named "?"
		/// are dropped.
		/// </summary>
		public void Load(DataTable table)
		{
			MappingXmlItems = new List<MappingXmlItem>();

			if (table == null || table.Rows.Count == 0)
			{
				UseAutoMapping = true;
				return;
			}

			// Set before the loop, so a table whose rows are all skipped still turns auto-mapping
			// off with an empty item list.
			UseAutoMapping = false;

			foreach (DataRow row in table.Rows)
			{
				string externalName = row[Constants.MAPPINGTABLE_COL_EXTERNALNAME] as string;
				// as string yields null for DBNull or non-string cells, which the check below
				// treats as an empty row.
				string extenalType = row[Constants.MAPPINGTABLE_COL_EXTERNALTYPE] as string;

				// ignore empty row
				if (string.IsNullOrEmpty(externalName) || string.IsNullOrEmpty(extenalType))
				{
					continue;
				}

				// ignore pk row
				if (extenalType.Equals(Constants.TEXT_PRIMARYKEY, StringComparison.InvariantCultureIgnoreCase))
				{
					continue;
				}

				if (externalName.Equals("?", StringComparison.InvariantCultureIgnoreCase))
				{
					continue;
				}

				string iName = row[Constants.MAPPINGTABLE_COL_INTERNALNAME] as string;
				object ignField = row[Constants.MAPPINGTABLE_COL_IGNORE];
				bool isIgnored = false;
				// Any ignore value that is neither bool nor DBNull leaves isIgnored false.
				if (ignField is bool)
					isIgnored = (bool)ignField;
				if (ignField is DBNull)
					isIgnored = false;

				var item = new MappingXmlItem
				{
					ExternalFieldName = externalName,
					InternalFieldName = string.IsNullOrEmpty(iName) ? string.Empty : iName,
					Ignore = isIgnored,
				};

				MappingXmlItems.Add(item);
			}
		}

		/// <summary>
		/// Parses the stored mapping XML; null or empty means auto-mapping. Every node named
		/// fieldMapping at any depth is read, not only children of the root.
		/// </summary>
		public void Load(string xml)
		{
			// Any failure, including a fieldMapping node without an external attribute, is
			// rethrown as InvalidMappingXmlException without the inner exception.
			try
			{
				// initial loading
				MappingXmlItems = new List<MappingXmlItem>();
				if (string.IsNullOrEmpty(xml))
				{
					UseAutoMapping = true;
					return;
				}

				UseAutoMapping = false;

				// parse the xml
				_mappingXDoc = XDocument.Parse(xml);

				// load all data in MappingXmlItems
				var qry = _mappingXDoc.Descendants(_nodeName)
					.Select(item => new MappingXmlItem
					{
						ExternalFieldName = item.Attribute(_attributeExternal).Value,
						InternalFieldName = item.Attribute(_attributeInternal) != null
							? item.Attribute(_attributeInternal).Value
							: string.Empty,
						Ignore = item.Attribute(_attributeIgnore) == null ? false : (bool?)item.Attribute(_attributeIgnore),
					});

				MappingXmlItems = qry.ToList();
			}
			catch (Exception)
			{
				throw new Exceptions.InvalidMappingXmlException();
			}
		}

		/// <summary>
		/// An empty result is the stored form of auto-mapping, and Load(string) reads it back as
		/// auto-mapping.
		/// </summary>
		public string CreateXmlString()
		{
			// exit if we leave the field to auto-map-method (shall be saved to empty)
			if (UseAutoMapping)
				return string.Empty;

			var outerXDoc = new XDocument(
								new XDeclaration("1.0", "utf-8", "yes"),
								new XElement(_rootName));

			foreach (var item in MappingXmlItems)
			{
				outerXDoc.Root.Add(CreateFieldMappingNode(item));
			}

			// ToString leaves out the XML declaration added above.
			return outerXDoc.ToString();
		}

		/// <summary>
		/// Retrieves a external name for a column by the internal name.
		/// The ignore flag is checked!
		/// </summary>
		/// <param name="internalName">Internal column name (displayname)</param>
		/// <returns>External name for field matching the <paramref name="internalName"/>. In case of restrictions (e.g. ignore/auto-mapping) string.empty will be returned</returns>
		public string GetExternalNameByInternal(string internalName)
		{
			// The first match wins when several items share an internal name. Throws if
			// internalName is null.
			var item = MappingXmlItems.FirstOrDefault(i => internalName.Equals(i.InternalFieldName, StringComparison.CurrentCultureIgnoreCase));
			if (item != null && !item.Ignore.GetValueOrDefault(false))
				return item.ExternalFieldName;
			else
				return string.Empty;
		}

		/// <summary>
		/// Adds or renames a mapping by external name and clears the ignore flag, so the attribute
		/// is dropped on the next save.
		/// </summary>
		public void UpdateFieldByExternal(string externalName, string newInternalName)
		{
			// The comparison uses the current culture, so matching can differ between server
			// locales.
			var item = MappingXmlItems.FirstOrDefault(i => externalName.Equals(i.ExternalFieldName, StringComparison.CurrentCultureIgnoreCase));
			if (item == null)
			{
				MappingXmlItems.Add(
					new MappingXmlItem
					{
						ExternalFieldName = externalName,
						InternalFieldName = newInternalName,
						Ignore = null
					});
			}
			else
			{
				item.InternalFieldName = newInternalName;
				item.Ignore = null;
			}
		}
		/// <summary>
		/// Returns true only when auto-mapping is off and an existing item has Ignore set to true.
		/// </summary>
		public bool IgnoreField(string externalName)
		{
			if (UseAutoMapping)
				return false;
			else
			{
				var item = MappingXmlItems.FirstOrDefault(i => externalName.Equals(i.ExternalFieldName, StringComparison.CurrentCultureIgnoreCase));
				if (item == null)
					return false; // not mapped, so we take this field in automapping as well thus we cannot ignore it
				else
					return item.Ignore.GetValueOrDefault(false); // ignore the field?
			}
		}

		/// <summary>
		/// Returns an empty string both for unmapped and for ignored fields, so callers cannot tell
		/// the two apart.
		/// </summary>
		public string GetInternalNameByExternal(string externalName)
		{
			var item = MappingXmlItems.FirstOrDefault(i => externalName.Equals(i.ExternalFieldName, StringComparison.CurrentCultureIgnoreCase));
			if (item != null && !item.Ignore.GetValueOrDefault(false))
				return item.InternalFieldName;
			else
				return string.Empty;

		}

		private object CreateFieldMappingNode(MappingXmlItem item)
		{
			return
				new XElement(_nodeName, // Name fieldMapping
					new XAttribute(_attributeExternal, item.ExternalFieldName), // Attr "external"
					new XAttribute(_attributeInternal, item.InternalFieldName),// Attr "internal"
					item.Ignore == null ? null : new XAttribute(_attributeIgnore, item.Ignore) // Attr "ignore" if value not null
					);
		}

		/// <summary>
		/// Unlike the name getters, this returns the item even when it is ignored, and returns null
		/// when there is no match.
		/// </summary>
		internal MappingXmlItem GetItemByExternal(string externalName)
		{
			var item = MappingXmlItems.FirstOrDefault(i => externalName.Equals(i.ExternalFieldName, StringComparison.CurrentCultureIgnoreCase));
			return item;
		}
	}
}
