/*
 * Lists the roles a data entity can take; IDataEntityDefinition exposes one of them as Type.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public enum EntityDirection
    {
        Source,
        Destination,
        Bidirectional,
        Metabase
    }
}
