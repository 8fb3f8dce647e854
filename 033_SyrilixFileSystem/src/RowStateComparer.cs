/*
 * Orders row states so that Modified rows come first, then Added, then Deleted, with every other
 * state last.
 */
using System.Collections.Generic;
using System.Data;

namespace Syrilix.FileSystem
{
    public class RowStateComparer : IComparer<DataRowState>
    {
        public int Compare(DataRowState rowState1, DataRowState rowState2)
        {
            int compare1 = GetRowStateOrder(rowState1);
            int compare2 = GetRowStateOrder(rowState2);

            // Example: Compare(Deleted, Added) maps to 2 and 1 and returns a positive value, so
            // Added sorts first. Two states with the same order compare equal.
            return compare1.CompareTo(compare2);
        }

        private int GetRowStateOrder(DataRowState rowState)
        {
            switch (rowState)
            {
                case DataRowState.Modified:
                    return 0;
                case DataRowState.Added:
                    return 1;
                case DataRowState.Deleted:
                    return 2;
                default:
                    return 3;
            }
        }
    }
}
