using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>The running value of an aggregate or window function over the rows seen, with how many were counted.</summary>
	internal class BasicState : ValueBase, IAggregateState {
		private long count;

		public BasicState(object value) : base(value) {
		}

		public void Increment() {
			count++;
		}

		public long GetCount() {
			return count;
		}
	}

	/// <summary>VAR/STDEV: the count and the running mean beside the running sum of squares (the value).</summary>
	internal sealed class VarianceState : BasicState {
		private IValue mean;

		public VarianceState() : base(null) {
		}

		public IValue GetMean() {
			return mean;
		}

		public void SetMean(IValue value) {
			mean = value;
		}
	}

	/// <summary>RANK and its kin: the rank counted so far; Finish gives it the function's data type.</summary>
	internal sealed class RankState : BasicState {
		public RankState() : base(null) {
		}

		public void Finish(int dataType, IRowContext context) {
			if (!IsNull()) {
				SetValue(dataType == 12 ? (object)Convert.ToInt64(GetValue()) : Convert.ToInt32(GetValue()));
			}
		}
	}

	/// <summary>FIRST_VALUE: keeps the first value it is given.</summary>
	internal sealed class FirstValueState : BasicState {
		private bool taken;

		public FirstValueState() : base(null) {
		}

		public void Accept(IValue value, ItemList<IValue> extraValues, IRowContext context) {
			if (!taken) {
				SetValue(value.GetValue());
				taken = true;
			}
			Increment();
		}
	}

	/// <summary>LAG/LEAD: how many rows (not null ones only, when nulls are ignored) the frame moved.</summary>
	internal class OffsetState : BasicState {
		public OffsetState() : base(null) {
		}

		public void Advance(int offset, bool ignoreNulls, IRowContext context) {
			Increment();
			SetValue(GetCount() - offset);
		}
	}

	internal sealed class LagState : OffsetState {
	}

	internal sealed class LeadState : OffsetState {
	}

	/// <summary>NTILE: the bucket of the current row.</summary>
	internal sealed class NtileState : BasicState {
		public NtileState(long initial) : base(initial) {
		}

		public void Update(long buckets, int position, bool ignoreNulls) {
			Increment();
			SetValue(Math.Min(buckets, (long)position * buckets / Math.Max(1L, GetCount()) + 1L));
		}
	}

	/// <summary>PERCENT_RANK / CUME_DIST: the rank of the current row as a fraction.</summary>
	internal sealed class PercentState : BasicState {
		public PercentState(double initial) : base(initial) {
		}

		public void Update(int position, bool ignoreNulls, bool cumulative) {
			Increment();
			long count = GetCount();
			SetValue(cumulative ? (double)(position + 1) / count : count <= 1 ? 0d : (double)position / (count - 1));
		}
	}
}
