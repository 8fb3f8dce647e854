/*
 * Turns Atom XML text into Record objects and Records back into Atom XML. Deserialize finds the
 * a:entry elements and builds one Record per entry. Each entry's properties become fields, typed
 * through their m:type attribute. Each link with inline content adds a nested sequence of Records,
 * and the entry metadata listed in _additionalFields is added under fixed keys. Serialize goes the
 * other way: it runs the XmlRecordSerializer output through an embedded transformation whose
 * ${key} placeholders are filled from PlaceholderValues. Every XPath lookup goes through one
 * shared namespace manager, which holds the m, d and a prefixes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Serialization;
using Syrilix.Data.Sdr.Serialization.Xml;
using Syrilix.Xml;

namespace Syrilix.OData
{
	internal class AtomRecordSerializer : IRecordSerializer
	{
		#region Constants

		private const string RECORDS_XPATH = "a:entry";
		private const string FIELD_LIST_XPATH = "a:content/m:properties/*";
		/// <summary>
		/// Matches child elements in the data-services namespace; GetValue uses this to tell a
		/// complex property from a primitive one.
		/// </summary>
		private const string FIELDS_XPATH = "*[namespace-uri(.) = 'http://schemas.microsoft.com/ado/2007/08/dataservices']";
		private const string FIELD_NAME_XPATH = "local-name(.)";
		private const string MEDIA_TYPE = "application/atom+xml";
		private const string LINKS_XPATH = "a:link[m:inline]";
		private const string SUBRECORD_NAME_XPATH = "@title";
		private const string INLINE_XPATH = "m:inline";

		#endregion
		#region Private Fields

		/// <summary>
		/// Maps a Record key to an XPath that is evaluated against each entry element; a key is
		/// added only when its XPath yields a value.
		/// </summary>
		private readonly Dictionary<string, string> _additionalFields;
		private readonly XmlNamespaceManager _namespaceManager;
		/// <summary>
		/// Filled by callers through PlaceholderValues; each key K replaces the text ${K} in the
		/// transformation before Serialize applies it.
		/// </summary>
		private readonly Dictionary<string, string> _placeholderValues = new Dictionary<string, string>();
		#endregion

		public AtomRecordSerializer()
		{
			_namespaceManager = new XmlNamespaceManager(new NameTable());
			_namespaceManager.AddNamespace("m", "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata");
			_namespaceManager.AddNamespace("d", "http://schemas.microsoft.com/ado/2007/08/dataservices");
			_namespaceManager.AddNamespace("a", "http://www.w3.org/2005/Atom");
			_additionalFields = new Dictionary<string, string>();
			_additionalFields.Add("Metadata.ETag", "@m:etag");
			_additionalFields.Add("Metadata.ODataType", "a:category/@term");
			_additionalFields.Add("Atom.Title", "a:title");
			_additionalFields.Add("Atom.AuthorName", "a:author/a:name");
			_additionalFields.Add("Atom.AuthorEmail", "a:author/a:email");
			_additionalFields.Add("Atom.AuthorUri", "a:author/a:uri");
			_additionalFields.Add("Atom.Published", "a:published");
			_additionalFields.Add("Atom.Rights", "a:rights");
			_additionalFields.Add("Atom.Summary", "a:summary");
		}
		#region IRecordSerializer Members

		public string MediaType => MEDIA_TYPE;

		public IEnumerable<Record> Deserialize(string serializedRecords)
		{
			// A null or empty input gives an empty result instead of an XML parse error.
			if (string.IsNullOrEmpty(serializedRecords)) return new Record[0];

			var document = XDocument.Parse(serializedRecords);
			var oDataElement = document.Elements().First();
			// In a feed document, the entries are children of the root element.
			var recordNodes = SelectElements(oDataElement, RECORDS_XPATH);

			if (!recordNodes.Any())
			{
				// When no entries lie under the root, the search runs from the document itself, so
				// a document whose root is a single a:entry still yields one record.
				recordNodes = SelectElements(document, RECORDS_XPATH);
			}

			return Deserialize(recordNodes);
		}

		public IDictionary<string, string> PlaceholderValues => _placeholderValues;

		private IEnumerable<Record> Deserialize(IEnumerable<XElement> recordNodes)
		{
			// Select is lazy, so each Record is built only when the sequence is enumerated.
			return recordNodes.Select(CreateRecord).AsLazyRepeatable();
		}

		private Record CreateRecord(XElement recordNode)
		{
			var record = new Record();

			var fieldNodes = SelectElements(recordNode, FIELD_LIST_XPATH);
			CreateFields(record, fieldNodes);

			var linkNodes = SelectElements(recordNode, LINKS_XPATH);
			foreach (XElement linkNode in linkNodes)
			{
				var name = SelectValue(linkNode, SUBRECORD_NAME_XPATH);
				// The records of an inline link are read from its feed child, or from the inline
				// element itself when it holds entries directly.
				var subrecordNodes = SelectElements(linkNode, INLINE_XPATH).Select(GetFeedNode);
				CreateSubrecords(name, record, subrecordNodes);
			}
			
			foreach (KeyValuePair<string, string> additionalField in _additionalFields)
			{
				var fieldValue = SelectValue(recordNode, additionalField.Value);
				// A null value means the XPath matched nothing in this entry, so the key is left
				// out.
				if (fieldValue != null) record.Add(additionalField.Key, fieldValue);
			}

			return record;
		}

		private static XElement GetFeedNode(XElement node)
		{
			// The match is on local name, ignoring case and namespace.
			var feedNode = node.Elements().FirstOrDefault(x => x.Name.LocalName.EqualsIgnoreCase("feed"));
			return feedNode ?? node;
		}

		private void CreateSubrecords(string fieldName, Record parentRecord, IEnumerable<XElement> subrecordNodes)
		{
			foreach (XContainer subrecordNode in subrecordNodes)
			{
				var recordNodes = SelectElements(subrecordNode, RECORDS_XPATH);
				// Each inline element adds its own sequence under the same field name.
				parentRecord.Add(fieldName, Deserialize(recordNodes));
			}
		}

		private void CreateFields(Record newRecord, IEnumerable<XElement> fieldNodes)
		{
			foreach (XElement fieldNode in fieldNodes)
			{
				var fieldName = SelectValue(fieldNode, FIELD_NAME_XPATH);
				// When a property name repeats, the first occurrence wins and later ones are
				// skipped.
				if (newRecord.Contains(fieldName)) continue;

				object value = GetValue(fieldNode);
				newRecord.Add(fieldName, value);
			}
		}

		private XElement[] SelectElements(XNode root, string expression)
		{
			return root.XPathSelectElements(expression, _namespaceManager).ToArray();
		}

		private string SelectValue(XNode root, string expression)
		{
			return root.XPathSelectValue(expression, _namespaceManager);
		}

		private object GetValue(XNode fieldNode)
		{
			var complexTypes = SelectElements(fieldNode, FIELDS_XPATH);

			// A property with data-namespace children becomes a nested Record, built by calling
			// CreateFields recursively.
			if (complexTypes.Any())
			{
				var subrecord = new Record();
				CreateFields(subrecord, complexTypes);
				return subrecord;
			}
			else
			{
				var value = SelectValue(fieldNode, ".");
				var typeAsString = SelectValue(fieldNode, "@m:type");
				// Without an m:type attribute, the text is returned as a plain string.
				if (string.IsNullOrEmpty(typeAsString)) return value;

				return Parse(typeAsString, value);
			}
		}

		private static object Parse(string typeAsString, string value)
		{
			var odataType = new ODataType(typeAsString);
			Type primitiveType = odataType.Type;

			// These types are handled before Convert.ChangeType, because it has no conversion for
			// them.
			if (primitiveType == typeof(Enum)) return value;
			if (primitiveType == typeof(TimeSpan)) return string.IsNullOrEmpty(value) ? null : (object)XmlConvert.ToTimeSpan(value);
			if (primitiveType == typeof(byte[])) return Convert.FromBase64String(value);
			if (primitiveType == typeof(Guid))
			{
				if (string.IsNullOrEmpty(value)) return null;
				return new Guid(value);
			}
			// For a value type, an empty string gives null instead of a conversion error.
			if (primitiveType.IsValueType && string.IsNullOrEmpty(value)) return null;

			try
			{
				return Convert.ChangeType(value, primitiveType, CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				// If the type has no conversion from a string, the raw text is kept.
				return value;
			}
		}

		public string Serialize(IEnumerable<Record> records)
		{
			// The records are materialized here, so the serializer and the Count check below both
			// use the same list.
			records = records.ToList();
			var serializer = new XmlRecordSerializer();
			var xmlDocument = XDocument.Parse(serializer.Serialize(records));
			var transformation = Assembly.GetExecutingAssembly().ReadEmbeddedStringResource("AtomTransformation.xml");
			// Each placeholder is replaced in turn; for example, key "base" with value "x" turns
			// every "${base}" into "x".
			var currentTransformation = _placeholderValues.Aggregate(transformation, (current, x) => current.Replace("${" + x.Key + "}", x.Value));

			var transformationResult = xmlDocument.Transform(currentTransformation);

			// A single record is returned as the first grandchild of the transformation result,
			// which drops the outer wrapper; an empty string is returned when that element is
			// missing.
			if (records.Count() == 1)
			{
				var element = transformationResult.Elements().FirstOrDefault();
				if (element == null) return string.Empty;

				var element2 = element.Elements().FirstOrDefault();
				if (element2 == null) return string.Empty;

				return element2.ToString();
			}

			return transformationResult.ToString();
		}

		#endregion
	}
}
