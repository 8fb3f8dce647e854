using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The list of part 068: hf(index) reads an item, hD() counts them.
	/// </summary>
	public class MJO<T> : List<T> {
		public T hf(int index) {
			return this[index];
		}

		public int hD() {
			return Count;
		}
	}
}
