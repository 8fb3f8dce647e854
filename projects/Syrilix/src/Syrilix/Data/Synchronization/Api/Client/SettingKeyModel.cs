namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// The data entity settings that can be stored encrypted, listed by name in <see cref="DataEntityModel.Encryptions"/>.
    /// </summary>
    public enum SettingKeyModel
    {
        ConnectionString,
        SelectStatement,
        PrimaryKey,
        ReplicationKey
    }
}
