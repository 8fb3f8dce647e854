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

		/// <summary>The items as an array.</summary>
		public T[] r() {
			return ToArray();
		}

		/// <summary>Sets the item at index.</summary>
		public void t(int index, T value) {
			this[index] = value;
		}

		/// <summary>An enumerator over the items.</summary>
		public JZl<T> E() {
			return new JZl<T>(this);
		}
	}

	/// <summary>
	/// The enumerator of part 068's list; callers read it through Current or get_Current().
	/// </summary>
	public class JZl<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public JZl(IEnumerable<T> source) {
			inner = source.GetEnumerator();
		}

		public T Current {
			get { return inner.Current; }
		}

		object System.Collections.IEnumerator.Current {
			get { return inner.Current; }
		}

		public bool MoveNext() {
			return inner.MoveNext();
		}

		public void Reset() {
			inner.Reset();
		}

		public void Dispose() {
			inner.Dispose();
		}
	}

	public static class JZlExtensions {
		/// <summary>The current item, as callers written against a getter method read it.</summary>
		public static T get_Current<T>(this JZl<T> enumerator) {
			return enumerator.Current;
		}
	}
}
