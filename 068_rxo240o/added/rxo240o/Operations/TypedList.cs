using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The typed list of part 068: b(index) reads an item, y() counts them, I(index, value) puts a value at an index,
	/// growing the list (with default items) when the index is past its end.
	/// </summary>
	internal class TypedList<T> : List<T> {
		public T b(int index) {
			return this[index];
		}

		public int y() {
			return Count;
		}

		public void I(int index, T value) {
			while(Count <= index) {
				Add(default(T));
			}
			this[index] = value;
		}
	}
}
