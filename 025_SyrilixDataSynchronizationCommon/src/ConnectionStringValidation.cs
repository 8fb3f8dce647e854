/*
 * Lists how thoroughly a provider's connection string is checked; the shorter ProviderDefinition
 * constructor always picks ReadOneRecord.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public enum ConnectionStringValidation
    {
        OpenConnection,
        ReadOneRecord,
        None,
        Syntactic,
        LoadEmptyTable,
    }
}
