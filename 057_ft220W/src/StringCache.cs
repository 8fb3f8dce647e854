/*
 * Interns character ranges from a dEB source. Get hashes the range with the scheme chosen by
 * hashKind, walks the bucket chain for an entry with the same hash and text, and returns that
 * stored string. On a miss it builds a new string with dEU.i and adds it. Buckets form a
 * power-of-two table indexed by hash & mask. The table doubles after the insert that makes count
 * reach mask + 1, so with mask 31 the 32nd entry grows it to 64 buckets. Every hash starts from a
 * per-instance seed taken from Tza.E().
 */
namespace ft220W
{
	using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Internal implementation.
    /// </summary>
    internal class StringCache
    {
		private int count;
		private int mask;
		private int seed;
		private int hashKind;
		private int compareKind;
		private Entry[] buckets;

        /// <summary>
        /// Internal implementation.
        /// </summary>
        internal sealed class Entry
        {
            public string Text;
            public int Hash;
            public Entry Next;
            public Entry(string text, int hash, Entry next)
            {
                Text = text;
                Hash = hash;
                Next = next;
            }
        }

		public StringCache() : this(0, 0)
		{
		}

		public StringCache(int hashKind, int compareKind)
		{
			this.hashKind = hashKind;
			this.compareKind = compareKind;
			// Because mask is always 2^n - 1, hash & mask stays a valid bucket index, including
			// for negative hashes.
			mask = 31;
			buckets = new Entry[mask + 1];
			seed = (int)Tza.E();
		}

		public string Get(dEB chars)
		{
			return Get(chars, 0, chars.i());
		}

		public string Get(dEB chars, int start, int length)
		{
			// An empty range returns at once, since every hash function reads at least one
			// character.
			if (length == 0)
			{
				return "";
			}
			int hash = 0;
			// Any hashKind other than 0, 1 or 2 throws.
			switch (hashKind)
			{
			case 0:
				hash = HashAll(chars, start, length);
				break;
			case 1:
				hash = HashTail(chars, start, length);
				break;
			case 2:
				hash = HashSample(chars, start, length);
				break;
			default:
				throw new ArgumentException("hashKind");
			}
			for (Entry entry = buckets[hash & mask]; entry != null; entry = entry.Next)
			{
				if (entry.Hash == hash && Matches(entry.Text, chars, start, length))
				{
					return entry.Text;
				}
			}
			string text = dEU.i(chars, start, start + length);
			return Add(text, chars, hash);
		}

		private int HashAll(dEB chars, int start, int length)
		{
			// Shift binds tighter than XOR, so each step adds char ^ (hash << 7); the three
			// subtractions afterwards spread high bits downward.
			int hash = seed + length;
			hash += chars.G(start) ^ hash << 7;
			for (int index = start + 1; index < start + length; index++)
			{
				hash += chars.G(index) ^ hash << 7;
			}
			hash -= hash >> 17;
			hash -= hash >> 11;
			hash -= hash >> 5;
			return hash;
		}

		private int HashTail(dEB chars, int start, int length)
		{
			// Only the back half is hashed, from the last character down to index length / 2; for
			// length 5 that is indices 4, 3 and 2. Ranges that differ only in the front half share
			// a hash, and Matches tells them apart.
			int hash = seed + length;
			int last = length - 1;
            int half = length / 2;
			for (int index = last; index >= half; index--)
			{
				hash += chars.G(start + index) ^ hash << 7;
			}
			hash -= hash >> 17;
			hash -= hash >> 11;
			hash -= hash >> 5;
			return hash;
		}

		private int HashSample(dEB chars, int start, int length)
		{
			// Only the first, middle and last characters and the length feed this product.
			int hash = seed;
			int first = chars.G(start).GetHashCode();
			hash = 31 * hash * first;
			int middle = chars.G(start + length / 2).GetHashCode();
			hash = 31 * hash * middle;
			int last = chars.G(start + length - 1).GetHashCode();
			hash = 31 * hash * last;
			hash = 31 * hash * length;
			return hash;
		}
		
		private string Add(string text, dEB chars, int hash)
		{
			int bucket = hash & mask;
			// The new entry is pushed onto the front of its bucket chain.
			Entry entry = new Entry(text, hash, buckets[bucket]);
			buckets[bucket] = entry;
			if (count++ == mask)
			{
				Rehash();
			}
			return text;
		}

		private void Rehash() 
		{
			// Growing from mask 31 gives 63. Entries are moved by their stored Hash, with no
			// rehashing of text, and each chain comes out in reverse order.
			int newMask = (mask << 1) + 1;
			Entry[] newBuckets = new Entry[newMask + 1];
			foreach (Entry head in buckets)
			{
				{
					Entry entry = head;
					while (entry != null)
					{
						int bucket = entry.Hash & newMask;
						Entry next = entry.Next;
						entry.Next = newBuckets[bucket];
						newBuckets[bucket] = entry;
						entry = next;
					}
				}
			}
			buckets = newBuckets;
			mask = newMask;
		}

		private bool Matches(string text, dEB chars, int start, int length)
		{
			// A cheap length check runs before any characters are compared.
			if (text.Length != length)
			{
				return false;
			}
			// Both directions give the same answer; they differ only in which end finds a mismatch
			// first.
			if (compareKind == 0)
			{
				for (int index = 0; index < text.Length; index++)
				{
					if (chars.G(start + index) != text[index])
					{
						return false;
					}
				}
			}
			else
			{
				for (int index = length - 1; index >= 0; index--)
				{
					if (chars.G(start + index) != text[index])
					{
						return false;
					}
				}
			}
			return true;
        }
    }
}
