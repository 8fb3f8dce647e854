/*
 * Orders rows for update so deleted rows come first. Nulls sort before rows, a deleted row sorts
 * before any non-deleted one, and all other state pairs compare equal, so Added against Modified
 * gives 0.
 */
using System.Collections.Generic;
using System.Data;

namespace Syrilix.Data.ProviderBase
{
	internal class DataRowByRowStateComparer : IComparer<DataRow>
	{
		public int Compare(DataRow row1, DataRow row2)
		{
			if (row1 == null && row2 == null)
			{
				return 0;
			}
			else if (row1 == null)
			{
				return -1;
			}
			else if (row2 == null)
			{
				return 1;
			}
			else
			{
				if (row1.RowState == row2.RowState)
				{
					return 0;
				}
				if (row1.RowState == DataRowState.Deleted)
				{
					return -1;
				}
				if (row2.RowState == DataRowState.Deleted)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
