using System.Collections;

namespace rxo240o {
	/// <summary>
	/// The untyped list of part 068: s() counts the items, V(index) reads one.
	/// </summary>
	internal class ObjectList : ArrayList {
		public ObjectList() {
		}

		public ObjectList(int capacity) : base(capacity) {
		}

		public int s() {
			return Count;
		}

		public object V(int index) {
			return this[index];
		}
	}
}
