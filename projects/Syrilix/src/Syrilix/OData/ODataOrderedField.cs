namespace Syrilix.OData
{
    internal enum ODataSortOrder
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// A field of $orderby with its direction.
    /// </summary>
    internal class ODataOrderedField : ODataField
    {
        public ODataOrderedField(string fieldName, ODataSortOrder sortOrder)
            : base(fieldName)
        {
            SortOrder = sortOrder;
        }

        public ODataSortOrder SortOrder { get; }
    }
}
