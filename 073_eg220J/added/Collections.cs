using System.Collections.Generic;

namespace eg220J {
	/// <summary>
	/// The part's name for the engine's list (ItemList): gX is the count, CR reads an item, A walks the items.
	/// </summary>
	internal class yfH<T> : ItemList<T> {
		public int gX() {
			return Count();
		}

		public T CR(int index) {
			return this[index];
		}

		public LXj<T> A() {
			return new LXj<T>(GetEnumerator());
		}
	}

	/// <summary>
	/// Walks a yfH; the callers dispose it (using).
	/// </summary>
	internal sealed class LXj<T> : global::System.IDisposable {
		private readonly IEnumerator<T> items;

		public LXj(IEnumerator<T> items) {
			this.items = items;
		}

		public T Current {
			get { return items.Current; }
		}

		public bool MoveNext() {
			return items.MoveNext();
		}

		public void Dispose() {
			items.Dispose();
		}
	}
}

namespace EvdeFen.Sql.Util {
	/// <summary>
	/// The part's name for the engine's map (KeyValueMap): l puts, j reads (null when missing).
	/// </summary>
	internal class yZR<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void l(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue j(TKey key) {
			return Get(key);
		}
	}

	/// <summary>
	/// A text builder: oR appends, v is the length, Q cuts to a length.
	/// </summary>
	internal sealed class LXZ {
		private readonly global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();

		public void oR(string value) {
			text.Append(value);
		}

		public int v() {
			return text.Length;
		}

		public void Q(int length) {
			text.Length = length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}
}
