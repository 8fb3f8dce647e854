/*
 * Holds the outcome of one data load, either the table or the exception it raised, with the time
 * the entry was created.
 */
using System;
using System.Data;

namespace Syrilix.Data.Synchronization.UI
{
	internal class EntityDataCacheEntry
	{
		private readonly Exception _exception;
		private readonly DataTable _table;
		private readonly DateTime _timeStamp = DateTime.Now;

		public EntityDataCacheEntry(Exception exception) {
			_exception = exception;
		}

		public EntityDataCacheEntry(DataTable table) {
			_table = table;
		}

		public DataTable LoadData() {
			if (_exception != null) {
				// A failed load is replayed by rethrowing the stored exception to every caller.
				throw _exception;
			}
			return _table;
		}

		/// <summary>
		/// For an entry created 500 ms ago, IsYoungerThan(1000) is true and IsYoungerThan(400) is
		/// false.
		/// </summary>
		public bool IsYoungerThan(int milliseconds) {
			return (DateTime.Now - _timeStamp).TotalMilliseconds < milliseconds;
		}
	}
}
