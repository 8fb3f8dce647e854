/*
 * Converts OData Atom XML into Record objects and back. Deserialize finds the entry elements.
 * CreateRecord then fills each record in three steps: typed properties from content/properties,
 * nested feeds from links that carry an m:inline element, and the fixed metadata fields in
 * _additionalFields. GetValue and Parse turn property elements into nested records or typed
 * values. Serialize writes records with XmlRecordSerializer, then applies an embedded Atom
 * transformation whose "${key}" placeholders are first replaced from PlaceholderValues.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Serialization.Xml;
using Syrilix.Xml;

namespace Syrilix.OData
{
	public class AtomRecordSerializer : IRecordSerializer
	{
		private const string RECORDS_XPATH = "a:entry";
		private const string FIELD_LIST_XPATH = "a:content/m:properties/*";
		/// <summary>
		/// Matches child elements in the data-services namespace (the "d" prefix); GetValue uses it
		/// to tell complex properties from simple ones.
		/// </summary>
		private const string FIELDS_XPATH = "*[namespace-uri(.) = 'http://schemas.microsoft.com/ado/2007/08/dataservices']";
		private const string FIELD_NAME_XPATH = "local-name(.)";
		private const string MEDIA_TYPE = "application/atom+xml";
		private const string LINKS_XPATH = "a:link[m:inline]";
		private const string SUBRECORD_NAME_XPATH = "@title";
		private const string INLINE_XPATH = "m:inline";
		private readonly XmlNamespaceManager _namespaceManager;
		private readonly Dictionary<string, string> _additionalFields;
		/// <summary>
		/// Filled by callers before Serialize; each key K causes every "${K}" in the transformation
		/// template to be replaced by its value.
		/// </summary>
		private readonly Dictionary<string, string> _placeholderValues = new Dictionary<string, string>();

		public AtomRecordSerializer()
		{
			_namespaceManager = new XmlNamespaceManager(new NameTable());
			_namespaceManager.AddNamespace("m", "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata");
			_namespaceManager.AddNamespace("d", "http://schemas.microsoft.com/ado/2007/08/dataservices");
			_namespaceManager.AddNamespace("a", "http://www.w3.org/2005/Atom");

			// Each key is a record field name and each value an XPath relative to the entry
			// element; a field is added only when its XPath yields a non-null value.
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

		public string MediaType
		{
			get { return MEDIA_TYPE; }
		}

		public IDictionary<string, string> PlaceholderValues
		{
			get { return _placeholderValues; }
		}

		public IEnumerable<Record> Deserialize(string serializedRecords)
		{
			if (string.IsNullOrEmpty(serializedRecords))
			{
				return new Record[0];
			}

			// Only the first top-level element is searched for entries.
			var document = XDocument.Parse(serializedRecords);
			var rootNode = document.Elements().First();
			var recordNodes = SelectElements(rootNode, RECORDS_XPATH);

			// When the root has no entry children, the root may itself be a single entry, so the
			// search restarts from the document, where "a:entry" matches the root.
			if (!recordNodes.Any())
			{
				recordNodes = SelectElements(document, RECORDS_XPATH);
			}

			return Deserialize(recordNodes);
		}

		private IEnumerable<Record> Deserialize(IEnumerable<XElement> recordNodes)
		{
			return recordNodes.Select(CreateRecord)
				              .AsLazyRepeatable();
		}

		private Record CreateRecord(XElement recordNode)
		{
			var newRecord = new Record();

			var fieldNodes = SelectElements(recordNode, FIELD_LIST_XPATH);
			CreateFields(newRecord, fieldNodes);

			var subrecordNodes = SelectElements(recordNode, LINKS_XPATH);

			foreach (var subrecordNode in subrecordNodes)
			{
				var fieldName = SelectValue(subrecordNode, SUBRECORD_NAME_XPATH);
				// An inline element may hold a feed or entries directly; GetFeedNode falls back to
				// the inline element itself, so "a:entry" works in both cases.
				var feedNodes = SelectElements(subrecordNode, INLINE_XPATH).Select(GetFeedNode);
				CreateSubrecords(fieldName, newRecord, feedNodes);
			}

			foreach (var additionalField in _additionalFields)
			{
				var value = SelectValue(recordNode, additionalField.Value);

				if (value != null)
				{
					newRecord.Add(additionalField.Key, value);
				}
			}

			return newRecord;
		}

		private static XElement GetFeedNode(XElement node)
		{
			var feedNode = node.Elements().FirstOrDefault(x => x.Name.LocalName.EqualsIgnoreCase("feed"));

			if (feedNode == null)
			{
				return node;
			}

			return feedNode;
		}

		private void CreateSubrecords(string fieldName, Record parentRecord, IEnumerable<XElement> subrecordNodes)
		{
			foreach (var subrecordNode in subrecordNodes)
			{
				var recordNodes = SelectElements(subrecordNode, RECORDS_XPATH);
				parentRecord.Add(fieldName, Deserialize(recordNodes));
			}
		}

		private void CreateFields(Record newRecord, IEnumerable<XElement> fieldNodes)
		{
			foreach (var fieldNode in fieldNodes)
			{
				var fieldName = SelectValue(fieldNode, FIELD_NAME_XPATH);

				// When property names repeat, the first occurrence wins and later ones are
				// skipped.
				if (!newRecord.Contains(fieldName))
				{
					var fieldValue = GetValue(fieldNode);
					newRecord.Add(fieldName, fieldValue);
				}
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
			// A property with data-services child elements becomes a nested Record, built by the
			// same CreateFields recursion.
			var fieldNodes = SelectElements(fieldNode, FIELDS_XPATH);

			if (fieldNodes.Any())
			{
				var record = new Record();
				CreateFields(record, fieldNodes);

				return record;
			}

			// "." yields the element's text content, which is also the value returned when no
			// m:type is given.
			var value = SelectValue(fieldNode, ".");
			var typeAsString = SelectValue(fieldNode, "@m:type");

			if (string.IsNullOrEmpty(typeAsString))
			{
				return value;
			}

			return Parse(typeAsString, value);
		}

		private static object Parse(string typeAsString, string value)
		{
			var type = new ODataType(typeAsString);

			// Enum values are kept as their raw text.
			if (type.Type == typeof(Enum))
			{
				return value;
			}

			if (type.Type == typeof(TimeSpan))
			{
				if (string.IsNullOrEmpty(value))
				{
					return null;
				}

				// Reads XML duration syntax, e.g. "PT1H30M" becomes 1:30:00.
				return XmlConvert.ToTimeSpan(value);
			}

			if (type.Type == typeof(byte[]))
			{
				return Convert.FromBase64String(value);
			}

			if (type.Type == typeof(Guid))
			{
				if (string.IsNullOrEmpty(value))
				{
					return null;
				}

				return new Guid(value);
			}

			// An empty value for any other value type gives null rather than a conversion error,
			// e.g. an empty Edm.Int32.
			if (type.Type.IsValueType &&
				string.IsNullOrEmpty(value))
			{
				return null;
			}

			try
			{
				// Invariant culture keeps OData's "." decimal separator, so "1.5" converts to 1.5
				// whatever the thread culture.
				return Convert.ChangeType(value, type.Type, CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				// Invalid cast
				return value;
			}
		}

		public string Serialize(IEnumerable<Record> records)
		{
			// Materialised once so the XML serializer and the Count check below see the same
			// items.
			records = records.ToList();
			var document = XDocument.Parse(new XmlRecordSerializer().Serialize(records));
			var transformationTemplate = Assembly.GetExecutingAssembly().ReadEmbeddedStringResource("AtomTransformation.xml");

			// With PlaceholderValues {"x": "y"}, every "${x}" in the template becomes "y" before
			// the transformation runs.
			var transformation = _placeholderValues.Aggregate(transformationTemplate, (current, x) => current.Replace("${" + x.Key + "}", x.Value));
			var result = document.Transform(transformation);

			// A single record is returned as a bare entry: the first child of the result's first
			// element, or an empty string when either is missing.
			if (records.Count() == 1)
			{
				var feedElement = result.Elements().FirstOrDefault();

				if (feedElement == null)
				{
					return string.Empty;
				}

				var entryElement = feedElement.Elements().FirstOrDefault();

				if (entryElement == null)
				{
					return string.Empty;
				}

				return entryElement.ToString();
			}

			return result.ToString();
		}
	}
}
