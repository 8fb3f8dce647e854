namespace Syrilix.OData
{
    /// <summary>
    /// Tells the protocol version of the service being talked to.
    /// </summary>
    internal interface IODataVersionSource
    {
        ODataVersion Version { get; }
    }
}
