using System.Collections;

namespace rxo240o {
	/// <summary>
	/// The forward iterator of part 068: WD() tells whether an item is left, We() returns it and moves on.
	/// </summary>
	public class JZh {
		private readonly IEnumerator items;
		private bool peeked;
		private bool hasNext;

		public JZh(IEnumerable source) {
			items = source.GetEnumerator();
		}

		public bool WD() {
			if(!peeked) {
				hasNext = items.MoveNext();
				peeked = true;
			}
			return hasNext;
		}

		public object We() {
			if(!WD()) {
				throw new System.InvalidOperationException("No more items.");
			}
			peeked = false;
			return items.Current;
		}
	}
}
