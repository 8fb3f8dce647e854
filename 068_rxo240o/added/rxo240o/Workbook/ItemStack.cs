using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The stack of part 068: F(item) pushes, n() pops the top item, s() empties it.
	/// </summary>
	internal class ItemStack<T> : List<T> {
		public void F(T item) {
			Add(item);
		}

		public T n() {
			T top = this[Count - 1];
			RemoveAt(Count - 1);
			return top;
		}

		public void s() {
			Clear();
		}
	}
}
