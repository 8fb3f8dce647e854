/*
 * One parsed feed entry: a dictionary from field name to value, plus column indexes that the
 * parser shares among the feed's items. The indexers return an empty string for a column the feed
 * knows but this item lacks.
 */
using System.Collections.Generic;

namespace Syrilix.Rss.RSS
{
  public class RssItem
  {
    public RssItem()
    {
      FeedType = FeedType.RSS;
      Fields = new Dictionary<string, object>();
      FieldsByOrdinal = new Dictionary<int, string>();
      FieldsByName = new Dictionary<string, int>();
    }
    public FeedType FeedType { get; set; }
    public int FieldCount
    {
      // Counts only this item's own fields, which can be fewer than the shared column count.
      get { return Fields.Count; }
    }
    public Dictionary<string, object> Fields { get; set; }

    public Dictionary<string, int> FieldsByName { get; set; }
    public Dictionary<int, string> FieldsByOrdinal { get; set; }

    public object this[string columnName]
    {
      get
      {
        // A name missing from the shared index falls through to Fields and throws
        // KeyNotFoundException.
        if (FieldsByName.ContainsKey(columnName) && !Fields.ContainsKey(columnName))
          return "";
        return Fields[columnName];
      }
      set { Fields[columnName] = value; }
    }

    public object this[int ordinal]
    {
      get {
        if (FieldsByOrdinal.ContainsKey(ordinal) && !Fields.ContainsKey(FieldsByOrdinal[ordinal]))
          return "";
        return Fields[FieldsByOrdinal[ordinal]];
      }
      set { Fields[FieldsByOrdinal[ordinal]] = value; }
    }
  }
}
