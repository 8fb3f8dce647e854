/*
 * A list of values that also carries a start and end index and an id taken from a shared counter.
 * Adding a value that is itself a value list copies its items in instead of nesting it. Its hash
 * code combines the items, and GetValue returns that hash.
 */
using System.Collections;
using System.Collections.Generic;

namespace ActiveDirectoryProvider.Settings
{
	internal class ValueList : ItemList<IValue>, IValueList, System.Collections.Generic.IList<IValue>, System.Collections.Generic.ICollection<IValue>, System.Collections.Generic.IEnumerable<IValue>, System.Collections.IEnumerable
	{
		private static long Prime = 4294967291L;

		private int startIndex;

		private int endIndex;

		private static int nextId;

		/// <summary>
		/// Each instance takes the next number from the static counter, which starts at 0.
		/// </summary>
		private int id = ValueList.nextId++;

		/// <summary>
		/// Start and end begin equal; only SetEndIndex can move the end later.
		/// </summary>
		public ValueList(int index)
		{
			startIndex = index;
			endIndex = index;
		}

		/// <summary>
		/// Items pass through AddItem, so nested lists in the source are flattened in the copy.
		/// </summary>
		protected ValueList(IValueList source)
		{
			foreach (IValue current in source)
			{
				AddItem(current);
			}
			startIndex = source.GetStartIndex();
			endIndex = source.GetEndIndex();
		}

		public int GetStartIndex()
		{
			return startIndex;
		}

		public int GetEndIndex()
		{
			return endIndex;
		}

		public void SetEndIndex(int index)
		{
			endIndex = index;
		}

		protected virtual ValueList CloneList()
		{
			return new ValueList(this);
		}

		public IValueList Copy()
		{
			return CloneList();
		}

		/// <summary>
		/// Flattens only one level: the items of a nested list are added with Add, not AddItem.
		/// </summary>
		public virtual void AddItem(IValue item)
		{
			if (item is IValueList)
			{
				foreach (IValue current in (IValueList)item)
				{
					Add(current);
				}
			}
			else
			{
				Add(item);
			}
		}

		/// <summary>
		/// Unlike AddItem, a list given here is inserted as a single item.
		/// </summary>
		public void PrependItem(IValue item)
		{
			Insert(0, item);
		}

		/// <summary>
		/// Starts at 1 and multiplies by 31 before adding each item's hash, with 0 for null. Items
		/// hashing to 5 and 7 give 31 + 5 = 36, then 31 * 36 + 7 = 1123.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 1;
			using (System.Collections.Generic.IEnumerator<IValue> enumerator = GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					hash = 31 * hash + ((current == null) ? 0 : current.GetHashCode());
				}
			}
			return hash;
		}

		/// <summary>
		/// Values at or above the constant are returned unchanged. Otherwise the magnitude is
		/// squared modulo the constant, and values above half the constant return the constant
		/// minus that residue.
		/// </summary>
		private long Scramble(long value)
		{
			if (value >= ValueList.Prime)
			{
				return value;
			}
			ulong magnitude = (ulong)(value < 0L ? -value : value);
			long residue = (long)(magnitude * magnitude % (ulong)ValueList.Prime);
			if (value > ValueList.Prime / 2L)
			{
				return ValueList.Prime - residue;
			}
			return residue;
		}

		/// <summary>
		/// With a source start index of 0, Scramble(0) is 0 and Scramble(1000000) is 10^12 modulo
		/// 4294967291 = 3567588488; this long is cast to int before being added to the start index.
		/// </summary>
		public void AppendRange(IValueList values)
		{
			foreach (IValue current in values)
			{
				AddItem(current);
			}
			startIndex += (int)Scramble(Scramble(values.GetStartIndex()) + 1000000L);
		}

		public object GetValue()
		{
			return GetHashCode();
		}

		public int GetId()
		{
			return id;
		}
	}
}
