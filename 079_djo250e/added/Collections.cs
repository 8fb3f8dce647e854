using System;
using System.Collections.Generic;

namespace djo250e {
	/// <summary>An enumerator over a list's items, as the lists' k() gives it; the using blocks dispose it.</summary>
	internal class ItemEnumerator<T> : IDisposable {
		private readonly IEnumerator<T> items;

		public ItemEnumerator(IEnumerable<T> source) {
			items = source.GetEnumerator();
		}

		public bool MoveNext() {
			return items.MoveNext();
		}

		public T Current {
			get { return items.Current; }
		}

		public void Dispose() {
			items.Dispose();
		}
	}

	/// <summary>The enumerator that QMz's k() gives; get_Current() is how its callers read the item.</summary>
	internal sealed class QzT<T> : ItemEnumerator<T> {
		public QzT(IEnumerable<T> source) : base(source) {
		}

		public T get_Current() {
			return Current;
		}
	}
}

namespace djo250e {
	/// <summary>The stack operations that the parsers call on an engine list (TableNamingTracker's N).</summary>
	internal static class ItemListStack {
		/// <summary>True when the list is empty.</summary>
		public static bool m<T>(this global::ItemList<T> list) {
			return list.Size() == 0;
		}

		/// <summary>Removes the last item.</summary>
		public static void u<T>(this global::ItemList<T> list) {
			list.RemoveAt(list.Size() - 1);
		}
	}
}
