/*
 * An ENT with the fixed code "mirorel:item", signalling an unmodifiable item.
 */
namespace ft220W
{
    internal sealed class ReadOnlyItemException : ENT
    {
        internal ReadOnlyItemException() : base("mirorel:item", "This item cannot be modified.")
        {
        }
    }
}
