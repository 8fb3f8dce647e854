namespace Syrilix.OData
{
    /// <summary>
    /// The protocol versions, in ascending order, so versions can be compared.
    /// </summary>
    public enum ODataVersion
    {
        V1 = 1,
        V2 = 2,
        V3 = 3,
        V4 = 4
    }
}
