/*
 * Holds a count plus objects named Element, Labels and Rows, each created with the set.
 */
namespace djo250e
{
    internal sealed class LabeledRowSet : GPn
    {
        public int Count;
        public KAO Element = new KAO();
        public KBT Labels = new KBT();
        public KBT Rows = new KBT();

        public LabeledRowSet()
        {
            // An int field already defaults to zero, so this only makes the start explicit.
            Count = 0;
        }
    }
}
