/*
 * One feed entry stored as a field dictionary. Each item also holds column name and ordinal
 * indexes, which the parser replaces with dictionaries shared by all items. Through the indexers,
 * a column that exists in the shared index but not in this entry reads as "". A name or ordinal
 * that is unknown even to the index throws from the dictionary lookup.
 */
using System.Collections.Generic;


namespace Syrilix.Rss.RSS
{
    internal class RssItem
    {
        #region Constructors

        public RssItem()
        {
            FeedType = FeedType.RSS;
            Fields = new Dictionary<string, object>();
            FieldsByOrdinal = new Dictionary<int, string>();
            FieldsByName = new Dictionary<string, int>();
        }

        #endregion

        #region Properties

        public FeedType FeedType { get; set; }

        public int FieldCount
        {
            get { return Fields.Count; }
        }

        public Dictionary<string, object> Fields { get; set; }
        public Dictionary<string, int> FieldsByName { get; set; }
        public Dictionary<int, string> FieldsByOrdinal { get; set; }

        public object this[string columnName]
        {
            get
            {
                // Example: if a later entry added "author", an earlier entry without it returns ""
                // here instead of throwing.
                if (FieldsByName.ContainsKey(columnName) && !Fields.ContainsKey(columnName))
                    return "";
                return Fields[columnName];
            }
            set { Fields[columnName] = value; }
        }

        public object this[int ordinal]
        {
            get
            {
                if (FieldsByOrdinal.ContainsKey(ordinal) && !Fields.ContainsKey(FieldsByOrdinal[ordinal]))
                    return "";
                return Fields[FieldsByOrdinal[ordinal]];
            }
            // The setter needs the ordinal to be known already; it cannot add a new column.
            set { Fields[FieldsByOrdinal[ordinal]] = value; }
        }

        #endregion
    }
}
