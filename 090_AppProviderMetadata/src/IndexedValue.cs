using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    /// <summary>
    /// Plain holder pairing an integer index with an arbitrary value; it has no behaviour of its
    /// own.
    /// </summary>
    internal sealed class IndexedValue
    {
        internal int index;
        internal object value;
        internal IndexedValue(int index, object value)
        {
            this.index = index;
            this.value = value;
        }
    }
}
