/*
 * Parses Atom feeds: entries are the root's direct children named entry, in any namespace. Field
 * names drop the Atom namespace, and a link's rel value is added to its name. Link and category
 * values come from their href and term attributes rather than from element text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syrilix.Rss.RSS
{
  internal class AtomParser : BaseParser
  {
    public override IEnumerable<XElement> GetFeedEntries(XDocument document)
    {
      try
      {
        // The root is read right away, so a document without one throws here and becomes a
        // FormatException; the Where filter itself runs later.
        return from item in document.Root.Elements().Where(i => i.Name.LocalName == "entry") select item;
      }
      catch (Exception ex)
      {
        throw new FormatException("Invalid atom feed format", ex);
      }
    }

    protected override string GetFieldName(XElement xElement)
    {
      string fieldName = base.GetFieldName(xElement);
      if (xElement.Name.NamespaceName == ATOM_NAMESPACE_NAME)
      {
        fieldName = xElement.Name.LocalName;
      }

      if (xElement.Name.LocalName == "link")
      {
        if (xElement.Attributes().Any(x => x.Name.LocalName == "rel"))
        {
          string rel = xElement.Attribute("rel").Value;
          // E.g. an Atom link with rel alternate becomes the field link_rel_alternate, so links
          // with different relations stay in separate columns.
          fieldName = string.Format("{0}_{1}_{2}", fieldName, "rel", rel);
        }
      }
      return fieldName;
    }

    protected override string GetFieldValue(XElement element)
    {
      string value = base.GetFieldValue(element);
      if (element.Name.NamespaceName == ATOM_NAMESPACE_NAME && element.Attributes("href").Any())
      {
        if (element.Name.LocalName == "link")
          value = element.Attribute("href").Value;
      }
      // Atom categories carry their label in the term attribute, e.g. term news gives the value
      // news.
      if (element.Name.NamespaceName == ATOM_NAMESPACE_NAME && element.Attributes("term").Any())
      {
        if (element.Name.LocalName == "category" || element.Name.LocalName == "categories")
          value = element.Attribute("term").Value;
      }
      return value;
    }
  }
}
