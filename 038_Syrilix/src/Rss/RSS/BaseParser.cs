/*
 * Turns a feed XML document into RssItem rows. A subclass picks the entry elements, and each child
 * element of an entry becomes a named field, with repeated names comma-joined and date fields
 * converted to DateTime where possible. Column names get ordinals in the order they are first
 * seen. These indexes belong to the parser instance and keep growing across every document it
 * parses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Syrilix.Rss.Interfaces;

namespace Syrilix.Rss.RSS
{
    internal abstract class BaseParser : IFeedParser
    {
        private readonly Dictionary<string, int> _columnByNames = new Dictionary<string, int>();
        private readonly Dictionary<int, string> _columnByOrdinals = new Dictionary<int, string>();

        public IList<RssItem> ParseFeedDocument(XDocument document, string feedSource)
        {
            // ToList parses every entry now, so the column indexes are complete before they are
            // handed to the items below.
            var result = GetFeedEntries(document).Select(xElement => ParseElement(xElement, feedSource)).ToList();
            foreach (var item in result)
            {
                // each feeditem needs the same pointer to have an up-to-date version of columns and their indexes
                item.FieldsByName = _columnByNames;
                // Items get the shared index dictionaries, not copies, so a column found in a
                // later entry or feed is visible through items parsed earlier.
                item.FieldsByOrdinal = _columnByOrdinals;
            }
            return result;
        }

        public abstract IEnumerable<XElement> GetFeedEntries(XDocument document);
        protected readonly string ATOM_NAMESPACE_NAME = "http://www.w3.org/2005/Atom";
        protected BaseParser()
        {
        }

        protected RssItem ParseElement(XElement xElement, string feedSource)
        {
            var rssItem = new RssItem();
            foreach (var element in xElement.Elements())
            {
                var fieldName = GetFieldName(element);
                var fieldValue = GetFieldValue(element);
                SetFieldValue(rssItem, fieldName, fieldValue,true);
            }
            // The source label is written with appending off, so it replaces any <source> element
            // value the entry already had.
            if (!string.IsNullOrEmpty(feedSource))
                SetFieldValue(rssItem, "source", feedSource,false);
            return rssItem;
        }

        protected virtual string GetFieldValue(XElement element)
        {
            string fieldValue = element.Value;
            if (element.Name.NamespaceName == ATOM_NAMESPACE_NAME && element.Attributes("href").Any() && element.Name.LocalName == "link")
            {
                fieldValue = element.Attribute("href").Value;
            }
            return fieldValue;
        }

        protected virtual string GetFieldName(XElement xElement)
        {
            var fieldName = xElement.Name.LocalName;
            // An element with no namespace keeps its local name; one with a namespace gets the
            // "{namespace-uri}localname" form from XName.ToString.
            if (xElement.Name != XName.Get(fieldName))
                fieldName = xElement.Name.ToString();
            return fieldName;
        }

        private void SetFieldValue(RssItem rssItem, string fieldName, string fieldValue, bool appendExistingValue)
        {
            string[] dateFields = new string[] { "pubDate", "published", "date" };
            // A repeated field in the same entry is comma-joined:
            // <category>a</category><category>b</category> gives "a,b".
            if (rssItem.Fields.ContainsKey(fieldName) && appendExistingValue)
            {
                rssItem.Fields[fieldName] = rssItem.Fields[fieldName] + "," + fieldValue;
            }
            else if (dateFields.Contains(fieldName))
            {
                // extract the date value
                ParseDateTimeValue(rssItem, fieldName, fieldValue);
            }
            else
            {
                rssItem.Fields[fieldName] = fieldValue;
            }
            CreateColumnIndexes(fieldName);
        }

        private void CreateColumnIndexes(string fieldName)
        {
            // Ordinal is the count before insertion: the first new name gets 0, the next gets 1,
            // and a repeated name keeps its first ordinal.
            if (!_columnByNames.ContainsKey(fieldName))
            {
                _columnByNames.Add(fieldName, _columnByNames.Count);
                _columnByOrdinals.Add(_columnByNames.Count - 1, fieldName);
            }
        }

        private void ParseDateTimeValue(RssItem rssItem, string fieldName, string fieldValue)
        {
            DateTime dt;
            // The current culture is tried first, then en-US and de-DE, then every specific
            // culture in turn; the first culture that parses the value decides the result.
            if (DateTime.TryParse(fieldValue, out dt))
            {
                rssItem.Fields[fieldName] = dt;
                return;
            }
            if (DateTime.TryParse(fieldValue, new CultureInfo("en-US"), DateTimeStyles.None, out dt))
            {
                rssItem.Fields[fieldName] = dt;
                return;
            }
            if (DateTime.TryParse(fieldValue, new CultureInfo("de-DE"), DateTimeStyles.None, out dt))
            {
                rssItem.Fields[fieldName] = dt;
                return;
            }
            var cultureInfoArray = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            foreach (CultureInfo ci in cultureInfoArray)
            {
                if (DateTime.TryParse(fieldValue, ci, DateTimeStyles.None, out dt))
                {
                    rssItem.Fields[fieldName] = dt;
                    return;
                }
            }
            // If no culture parses the value, the raw string is stored, so the field can hold
            // either a DateTime or a string.
            rssItem.Fields[fieldName] = fieldValue;
        }


    }
}
