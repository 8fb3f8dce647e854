using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// The enumerator of a SqlCollection, over the items as they stand when it is made.
	/// </summary>
	public sealed class SqlCollectionEnum<T> : IEnumerator<T> {
		private readonly T[] items;
		private int position = -1;

		internal SqlCollectionEnum(List<T> source) {
			items = source.ToArray();
		}

		public T Current {
			get { return items[position]; }
		}

		object IEnumerator.Current {
			get { return Current; }
		}

		public bool MoveNext() {
			if(position + 1 >= items.Length) {
				position = items.Length;
				return false;
			}
			position++;
			return true;
		}

		public void Reset() {
			position = -1;
		}

		public void Dispose() {
		}
	}
}
