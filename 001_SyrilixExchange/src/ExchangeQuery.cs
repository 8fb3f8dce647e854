/*
 * Options for ExchangeItemLoader.FindItems: the fields to load, an AQS filter, recursion into
 * subfolders, an item limit where zero means none, and the page size, which defaults to 1000.
 */
using Syrilix.Common;
using System.Collections.Generic;

namespace Syrilix.Exchange
{
	public class ExchangeQuery
	{
		private readonly IList<string> _fields;

		public ExchangeQuery(IEnumerable<string> fields = null, int pageSize = 1000)
		{
			PageSize = pageSize;
			fields = fields ?? new string[0];
			// Copies the fields into a private list; null becomes an empty list.
			_fields = new List<string>(fields);
		}

		public static ExchangeQuery All
		{
			get
			{
				// Returns a new default query on each call, so callers can change it freely.
				return new ExchangeQuery();
			}
		}

		public string Filter { get; set; }

		public bool IsRecursive { get; set; }

		public IEnumerable<string> Fields
		{
			get
			{
				return _fields;
			}
		}

		public int ItemLimit { get; set; }
		public int PageSize { get; set; }
	}
}
