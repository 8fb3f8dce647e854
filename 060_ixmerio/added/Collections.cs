namespace ixmerio {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// The part's map: the engine's KeyValueMap under the names the part calls (HC put, M get, J keys, R count).
	/// </summary>
	internal class nZX<K, V> : KeyValueMap<K, V> {
		public void HC(K key, V value) {
			Put(key, value);
		}

		public V M(K key) {
			return key == null ? default(V) : Get(key);
		}

		public SnapshotWalker J() {
			return new SnapshotWalker(new List<K>(Keys));
		}

		public int R() {
			return Count;
		}
	}

	/// <summary>
	/// The part's list: the engine's ItemList (uf count, Yg get). Public, as a schema definition gives its names
	/// in one (ISchemaDefinition.ListSchemas).
	/// </summary>
	public class nBB<T> : ItemList<T> {
		public int uf() {
			return Size();
		}

		public T Yg(int index) {
			return Get(index);
		}
	}

	/// <summary>
	/// A list of items (P count, s get).
	/// </summary>
	internal class ObjectList : ItemList<object> {
		public int P() {
			return Size();
		}

		public object s(int index) {
			return Get(index);
		}
	}

	/// <summary>
	/// A typed list the part fills with Add.
	/// </summary>
	internal class TypedList<T> : ItemList<T> {
	}

	/// <summary>
	/// A list of strings (D count, F get, V clear).
	/// </summary>
	internal class StringList : ItemList<string> {
		public int D() {
			return Size();
		}

		public string F(int index) {
			return Get(index);
		}

		public void V() {
			Clear();
		}
	}

	/// <summary>
	/// A map of values by key, keys compared without case (n get, uN put, n() the keys).
	/// </summary>
	internal class IgnoreCaseMap : KeyValueMap<object, object> {
		public IgnoreCaseMap() : base(new KeyComparer()) {
		}

		public object n(object key) {
			return key == null ? null : Get(key);
		}

		public void uN(object key, object value) {
			Put(key, value);
		}

		public SnapshotWalker n() {
			return new SnapshotWalker(new List<object>(Keys));
		}

		private sealed class KeyComparer : IEqualityComparer<object> {
			public new bool Equals(object x, object y) {
				return string.Equals(Convert.ToString(x), Convert.ToString(y), StringComparison.OrdinalIgnoreCase);
			}

			public int GetHashCode(object obj) {
				return Convert.ToString(obj).ToLowerInvariant().GetHashCode();
			}
		}
	}

	/// <summary>
	/// Walks a snapshot of values: Sl moves to the next, SX gives it.
	/// </summary>
	internal sealed class SnapshotWalker {
		private readonly IList items;
		private int index = -1;

		public SnapshotWalker(IList items) {
			this.items = items;
		}

		public bool Sl() {
			index++;
			return index < items.Count;
		}

		public object SX() {
			return items[index];
		}
	}

	/// <summary>
	/// Splits a text at a separator: c tells whether a token is left, R gives it.
	/// </summary>
	internal sealed class TextSplitter {
		private readonly string[] tokens;
		private int index;

		public TextSplitter(string text, string separator) {
			tokens = string.IsNullOrEmpty(text) ? new string[0] : text.Split(new[] { separator }, StringSplitOptions.None);
		}

		public bool c() {
			return index < tokens.Length;
		}

		public string R() {
			return tokens[index++];
		}
	}

	/// <summary>
	/// A text builder whose SY appends and returns the builder.
	/// </summary>
	internal sealed class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuilder SY(string value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// A text buffer: y sets it, E and s append, M reads it, K is its length, c empties it, x compares it.
	/// </summary>
	internal sealed class TextBuffer {
		private readonly StringBuilder text = new StringBuilder();

		public void y(string value) {
			text.Length = 0;
			text.Append(value);
		}

		public void E(string value) {
			text.Append(value);
		}

		public void s(int value) {
			text.Append(value);
		}

		public string M() {
			return text.ToString();
		}

		public int K() {
			return text.Length;
		}

		public void c() {
			text.Length = 0;
		}

		public bool x(string value) {
			return text.ToString() == value;
		}
	}
}
