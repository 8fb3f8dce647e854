/*
 * Orders row states so that modified rows come first, then added, then deleted, then all others.
 */
namespace Syrilix.FileSystem
{
    using System.Collections.Generic;
    using System.Data;

    internal class RowStateComparer : IComparer<DataRowState>
    {
        public int Compare(DataRowState rowState1, DataRowState rowState2)
        {
            int rowStateOrder1 = this.GetRowStateOrder(rowState1);
            int rowStateOrder2 = this.GetRowStateOrder(rowState2);
            return rowStateOrder1.CompareTo(rowStateOrder2);
        }

        /// <summary>
        /// Example: sorting Deleted, Added, Modified gives Modified, Added, Deleted; Unchanged and
        /// Detached both rank 3 and compare as equal.
        /// </summary>
        private int GetRowStateOrder(DataRowState rowState)
        {
            switch (rowState)
            {
                case DataRowState.Added:
                    return 1;

                case DataRowState.Deleted:
                    return 2;

                case DataRowState.Modified:
                    return 0;

                default:
                    return 3;
            }
        }
    }
}
