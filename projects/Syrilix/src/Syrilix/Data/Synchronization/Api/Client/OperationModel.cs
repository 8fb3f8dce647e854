namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// The operations a data entity allows, listed by name in <see cref="DataEntityModel.Operations"/>.
    /// </summary>
    public enum OperationModel
    {
        Read,
        Delete,
        Insert,
        Update
    }
}
