/*
 * Lists the Exchange item kinds, with Unknown as the default zero value.
 */
namespace Syrilix.Exchange
{
    public enum ItemType
    {
        Unknown,
        Mail,
        Contact,
        Calendar,
        Task,
        Note
    }
}
