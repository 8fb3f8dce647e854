/*
 * Lists the ADO events at which reads, writes, connecting, schema filling and conversion can be
 * hooked.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal enum AdoEventType
    {
        AfterRead,
        BeforeRead,
        AfterWrite,
        BeforeWrite,
        BeforeConnect,
        BeforeFillSchema,
        BeforeConversion,
    }
}
