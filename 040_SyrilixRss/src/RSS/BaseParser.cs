/*
 * Shared parsing core. Each entry element chosen by the subclass becomes an RssItem whose fields
 * are its child elements, named and valued by overridable hooks. Repeated child names are joined
 * with commas, and date-named fields become DateTime when some culture can parse them. Each new
 * field name gets the next ordinal in two dictionaries kept by the parser. ParseFeedDocument hands
 * those same dictionaries to every item, so all items from the documents one instance parses share
 * one growing column index.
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
    /// <summary>
    /// Maps field name to ordinal, in the order names are first seen across every document this
    /// instance parses.
    /// </summary>
    private readonly Dictionary<string, int> _columnByNames;
    /// <summary>
    /// Inverse of _columnByNames, kept in step by CreateColumnIndexes.
    /// </summary>
    private readonly Dictionary<int, string> _columnByOrdinals;

    protected BaseParser()
    {
      _columnByOrdinals = new Dictionary<int, string>();
      _columnByNames = new Dictionary<string, int>();
    }

    public IList<RssItem> ParseFeedDocument(XDocument document, string feedSource)
    {
      // ToList forces parsing here, so the column dictionaries are complete before they are
      // attached below.
      var rssList = GetFeedEntries(document).Select(xElement => ParseElement(xElement,feedSource)).ToList();
      foreach (var item in rssList)
      {
        // This assigns references, so later parses by the same instance also extend these items'
        // indexes.
        item.FieldsByName = _columnByNames;
        item.FieldsByOrdinal = _columnByOrdinals;
      }
      return rssList;
    }
    /// <summary>
    /// Atom namespace URI that the name and value hooks compare against.
    /// </summary>
    protected readonly string ATOM_NAMESPACE_NAME = "http://www.w3.org/2005/Atom";
    
    public abstract IEnumerable<XElement> GetFeedEntries(XDocument document);

    protected RssItem ParseElement(XElement xElement, string feedSource)
    {
      var rssItem = new RssItem();
      var children = xElement.Elements();

      foreach (var element in children)
      {
        string fieldName = GetFieldName(element);
        string fieldValue = GetFieldValue(element);
        SetFieldValue(rssItem, fieldName, fieldValue, true);
      }
      // The source field is added last and overwrites any feed element named source, instead of
      // appending to it.
      if (!string.IsNullOrEmpty(feedSource))
      {
        SetFieldValue(rssItem, "source", feedSource, false);
      }
      return rssItem;
    }

    protected virtual string GetFieldValue(XElement element)
    {
      // Element text is the concatenated text of all its descendants.
      string value = element.Value;
      if (element.Name.NamespaceName == ATOM_NAMESPACE_NAME && element.Attributes("href").Any())
      {
        if (element.Name.LocalName == "link")
          value = element.Attribute("href").Value;
      }
      return value;
    }

    protected virtual string GetFieldName(XElement xElement)
    {
      string fieldName = xElement.Name.LocalName;
      // Elements in no namespace keep the bare local name; namespaced ones use the expanded
      // {namespace}local form.
      if (xElement.Name != XName.Get(fieldName))
      {
        fieldName = xElement.Name.ToString();
      }
      return fieldName;
    }

    private void SetFieldValue(RssItem rssItem, string fieldName, string fieldValue,bool appendExistingValue)
    {
      var dates = new[] { "pubDate", "published", "date" };

      // A repeated field is appended with a comma, e.g. two category elements a and b give a,b;
      // the date branch runs only for a field's first occurrence.
      if (rssItem.Fields.ContainsKey(fieldName)&appendExistingValue)
      {
        rssItem.Fields[fieldName] = rssItem.Fields[fieldName] + "," + fieldValue;
      }
      else
      if (dates.Contains(fieldName))
        ParseDateTimeValue(rssItem, fieldName, fieldValue);
      else rssItem.Fields[fieldName] = fieldValue;
      
      CreateColumnIndexes(fieldName);
    }

    private void CreateColumnIndexes(string fieldName)
    {
      if (!_columnByNames.ContainsKey(fieldName))
      {
        // The ordinal is the count before adding, so the first name gets 0, the second gets 1, and
        // so on.
        _columnByNames.Add(fieldName, _columnByNames.Count);
        _columnByOrdinals.Add(_columnByNames.Count - 1, fieldName);
      }
    }

    private void ParseDateTimeValue(RssItem rssItem, string fieldName, string fieldValue)
    {
      DateTime date;

      // Tries the current culture, then en-US, then de-DE, then every specific culture, and keeps
      // the first success.
      if (DateTime.TryParse(fieldValue, out date))
      {
        rssItem.Fields[fieldName] = date;
        return;
      }

      var cultureInfo = new CultureInfo("en-US");
      if (DateTime.TryParse(fieldValue, cultureInfo, DateTimeStyles.None, out date))
      {
        rssItem.Fields[fieldName] = date;
        return;
      }
        
      cultureInfo = new CultureInfo("de-DE");
      if (DateTime.TryParse(fieldValue, cultureInfo, DateTimeStyles.None, out date))
      {
        rssItem.Fields[fieldName] = date;
        return;
      }

      // Reached only when the three cultures above fail; text that no culture parses stays a
      // string, so a date column can hold strings.
      foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
      {
        if (DateTime.TryParse(fieldValue, culture, DateTimeStyles.None, out date))
        {
          rssItem.Fields[fieldName] = date;
          return;
        }
      }

      // if all fails, set as string
      rssItem.Fields[fieldName] = fieldValue;
    }
  }
}
