namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// The capabilities a data provider lists in <see cref="DataProviderModel.Capabillities"/>, by name.
    /// </summary>
    public enum CapabilityModel
    {
        SelectStatement,
        Read,
        KeepBoth,
        JsonSchema
    }
}
