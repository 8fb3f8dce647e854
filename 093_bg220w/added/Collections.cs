namespace bg220w {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// The part's list (on the engine's ItemList): nH the count, BT an item, S an enumerator that is disposed.
	/// </summary>
	internal class pKY<T> : ItemList<T> {
		public pKY() {
		}

		public pKY(IEnumerable<T> source) : base(source) {
		}

		public int nH() {
			return Size();
		}

		public T BT(int index) {
			return Get(index);
		}

		public WGB<T> S() {
			return new WGB<T>(GetEnumerator());
		}
	}

	/// <summary>
	/// An enumerator that the callers dispose (using).
	/// </summary>
	internal sealed class WGB<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public WGB(IEnumerator<T> inner) {
			this.inner = inner;
		}

		public T Current {
			get { return inner.Current; }
		}

		object IEnumerator.Current {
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

	/// <summary>
	/// A list with its last item (qR), count (qp) and an item by index (qH).
	/// </summary>
	internal class WGi<T> : ItemList<T> {
		public T qR() {
			return Get(Size() - 1);
		}

		public int qp() {
			return Size();
		}

		public T qH(int index) {
			return Get(index);
		}
	}

	/// <summary>
	/// The part's map (on the engine's KeyValueMap): jZ sets, ag reads (the default value for a missing key).
	/// </summary>
	internal class pzA<K, V> : KeyValueMap<K, V> {
		public void jZ(K key, V value) {
			Put(key, value);
		}

		public V ag(K key) {
			return Get(key);
		}
	}

	/// <summary>
	/// A map of names (compared ignoring case) to values: y sets, qT(key) reads (null when missing), qT() walks the
	/// keys, qY the count. A row's index map (name to the position of its value) is one of these.
	/// </summary>
	internal class WGf : KeyValueMap<object, object> {
		public WGf() : base(new NameComparer()) {
		}

		public void y(object key, object value) {
			Put(key, value);
		}

		public object qT(object key) {
			return Get(key);
		}

		public WGG qT() {
			return new WGG(new List<object>(Keys));
		}

		public int qY() {
			return Count;
		}

		private sealed class NameComparer : IEqualityComparer<object> {
			public new bool Equals(object x, object y) {
				string a = x as string;
				string b = y as string;
				return a != null && b != null ? string.Equals(a, b, StringComparison.OrdinalIgnoreCase) : object.Equals(x, y);
			}

			public int GetHashCode(object obj) {
				string text = obj as string;
				return text != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(text) : obj.GetHashCode();
			}
		}
	}

	/// <summary>
	/// Walks a map's keys: qR moves on, qp gives the key.
	/// </summary>
	internal sealed class WGG {
		private readonly List<object> keys;
		private int position = -1;

		public WGG(List<object> keys) {
			this.keys = keys;
		}

		public bool qR() {
			return ++position < keys.Count;
		}

		public object qp() {
			return keys[position];
		}
	}

	/// <summary>
	/// A list of values by position (a row's values; a value that has several is itself one of these): qs reads
	/// (null past the end), i sets (the list grows to it), qT(size) makes it that long, y the count.
	/// </summary>
	internal class WGA : ItemList<object> {
		public object qs(int index) {
			return index >= 0 && index < Size() ? Get(index) : null;
		}

		public void i(int index, object value) {
			qT(index + 1);
			Set(index, value);
		}

		public void qT(int size) {
			while (Size() < size) {
				Add(null);
			}
		}

		public int y() {
			return Size();
		}
	}

	/// <summary>
	/// A byte buffer: Q appends, X gives the bytes, t the length, u the bytes as UTF-8 text.
	/// </summary>
	internal sealed class ByteBuffer {
		private readonly System.IO.MemoryStream data = new System.IO.MemoryStream();

		public void Q(byte[] bytes) {
			data.Write(bytes, 0, bytes.Length);
		}

		public byte[] X() {
			return data.ToArray();
		}

		public long t() {
			return data.Length;
		}

		public string u() {
			return Encoding.UTF8.GetString(data.ToArray());
		}
	}

	/// <summary>
	/// A text builder: qT appends (and gives the builder back), qY the length, L the last position of a text, S
	/// replaces the characters from start to end.
	/// </summary>
	internal sealed class TextBuilder {
		private readonly StringBuilder text;

		public TextBuilder() {
			text = new StringBuilder();
		}

		public TextBuilder(string start) {
			text = new StringBuilder(start);
		}

		public TextBuilder qT(object value) {
			text.Append(value);
			return this;
		}

		public int qY() {
			return text.Length;
		}

		public int L(string value) {
			return text.ToString().LastIndexOf(value, StringComparison.Ordinal);
		}

		public TextBuilder S(int start, int end, string value) {
			text.Remove(start, end - start).Insert(start, value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// Text helpers: nd compares ignoring case, Ms and MH cut from start to end, nc splits.
	/// </summary>
	internal static class WjR {
		public static bool nd(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static string Ms(string text, int start, int end) {
			return text.Substring(start, end - start);
		}

		public static string MH(TextBuilder text, int start, int end) {
			return Ms(text.ToString(), start, end);
		}

		public static string[] nc(string text, string separator) {
			return text.Split(new[] { separator }, StringSplitOptions.None);
		}
	}
}
