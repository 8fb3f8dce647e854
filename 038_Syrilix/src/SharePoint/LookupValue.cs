/*
 * Pairs a lookup item's numeric ID with its display value; both are set only in the constructor.
 */
namespace Syrilix.SharePoint
{
    internal class LookupValue
    {
        public int Id { get; private set; }
        public string Value { get; private set; }

        public LookupValue(int id, string value)
        {
            Id = id;
            Value = value;
        }
    }
}
