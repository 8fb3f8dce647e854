/*
 * Flags a DataRow as change-prohibited by writing a fixed marker into its RowError, and tests for
 * that marker as a prefix of the error text.
 */
using System.Data;


namespace Syrilix.Data {

	internal static class ChangeProhibitedMark {
		public static bool IsChangeProhibited (this DataRow dataRow) {
			return dataRow.RowError.StartsWith (CHANGE_PROHIBITED_MARK);
		}

		/// <summary>
		/// Overwrites any error text already on the row, so earlier error details are lost.
		/// </summary>
		public static void SetChangeProhibited (this DataRow dataRow) {
			dataRow.RowError = CHANGE_PROHIBITED_MARK;
		}

		private const string CHANGE_PROHIBITED_MARK = "ChangeProhibited";
	}
}
