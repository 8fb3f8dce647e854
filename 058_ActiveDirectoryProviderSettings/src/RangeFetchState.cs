/*
 * Tracks one attribute that is read in chunks: the queued entry it belongs to, the attribute name,
 * the chunk size and the current start.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal sealed class RangeFetchState
	{
		public readonly int ResultIndex;
		public readonly string EntryDn;
		public readonly string AttributeName;
		public readonly int RangeSize;
		public int RangeStart;

		internal RangeFetchState(int resultIndex, string entryDn, string attributeName, int rangeSize)
		{
			ResultIndex = resultIndex;
			EntryDn = entryDn;
			AttributeName = attributeName;
			RangeSize = rangeSize;
			RangeStart = 0;
		}
		/// <summary>
		/// With member, RangeStart 0 and RangeSize 1500 this gives member;range=0-1499; after
		/// Advance it gives member;range=1500-2999.
		/// </summary>
		public string ToRangeAttribute()
		{
			return string.Concat(new object[]
			{
				AttributeName,
				";range=",
				RangeStart,
				"-",
				RangeStart + RangeSize - 1
			});
		}
		public void Advance()
		{
			RangeStart += RangeSize;
		}
	}
	}
