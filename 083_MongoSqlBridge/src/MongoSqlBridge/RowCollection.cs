/*
 * Accumulates object-array rows in insertion order, reads them back by index, and empties on
 * Reset.
 */
using MongoSqlBridge;

namespace MongoSqlBridge
{
    internal sealed class RowCollection : ReadRequest
    {
        private readonly ItemList<object[]> rows;

        public RowCollection()
        {
            rows = new ItemList<object[]>();
        }

        public bool Append(object[] row)
        {
            rows.Add(row);

            // Always reports false, whatever was appended.
            var result = false;
            return result;
        }

        public object[] GetRow(int index)
        {
            // Indexes follow append order, starting from 0.
            var row = rows.EE(index);
            return row;
        }

        public int Count()
        {
            var count = rows.AK();
            return count;
        }

        public void Reset()
        {
            rows.Clear();
        }
    }
}
