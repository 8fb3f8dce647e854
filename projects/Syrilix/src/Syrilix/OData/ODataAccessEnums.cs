namespace Syrilix.OData
{
    /// <summary>
    /// Whether changes are sent in $batch requests: decided from the service, always, or never.
    /// </summary>
    public enum Batching
    {
        Auto,
        Enabled,
        Disabled
    }

    /// <summary>
    /// Whether 64-bit integers and decimals are sent as strings (the IEEE754Compatible format
    /// parameter of OData 4): decided from the service, always, or never.
    /// </summary>
    public enum Ieee754Compatibility
    {
        Auto,
        Enabled,
        Disabled
    }

    /// <summary>
    /// Which records a renaming applies to: the ones read, the ones written, or both.
    /// </summary>
    internal enum Direction
    {
        Incoming,
        Outgoing,
        Both
    }
}
