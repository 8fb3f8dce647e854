using System.Collections.Generic;
using System.IO;
using System.Text;

namespace rno220O {
	/// <summary>
	/// The part's list: the engine's ItemList under the names the part's files call.
	/// </summary>
	internal class XhG<T> : ItemList<T> {
		public int Fh() {
			return Count();
		}

		public T qy(int index) {
			return Get(index);
		}

		public ListEnumerator<T> D() {
			return new ListEnumerator<T>(GetEnumerator());
		}

		public int S() {
			return Count();
		}

		public T u(int index) {
			return Get(index);
		}

		public void E(int index) {
			RemoveAt(index);
		}

		/// <summary>
		/// Sorts the items with a comparer of objects (RowBatchIDComparer).
		/// </summary>
		public void Sort(System.Collections.IComparer comparer) {
			List<T> sorted = new List<T>(this);
			sorted.Sort((a, b) => comparer.Compare(a, b));
			Clear();
			foreach(T item in sorted) {
				Add(item);
			}
		}
	}

	/// <summary>
	/// The list of extracted XML nodes: S the count, H the last item, J an item by index.
	/// </summary>
	internal class NodeList<T> : ItemList<T> {
		public int S() {
			return Count();
		}

		public T H() {
			return Get(Count() - 1);
		}

		public T J(int index) {
			return Get(index);
		}
	}

	/// <summary>
	/// An enumerator over a list (XhG.D).
	/// </summary>
	internal class ListEnumerator<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public ListEnumerator(IEnumerator<T> inner) {
			this.inner = inner;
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

	/// <summary>
	/// The part's map: the engine's KeyValueMap; J puts, u gets (null when missing).
	/// </summary>
	internal class XZt<K, V> : KeyValueMap<K, V> {
		public void J(K key, V value) {
			Put(key, value);
		}

		public V u(K key) {
			return Get(key);
		}
	}

	/// <summary>
	/// Named values in the order they are added (query-string parameters, XPath-to-column maps); C reads one.
	/// </summary>
	internal class NamedValueMap : KeyValueMap<string, object> {
		public void B(string name, object value) {
			Put(name, value);
		}

		public object C(string name) {
			return Get(name);
		}
	}

	/// <summary>
	/// A text buffer; Uy appends and returns the buffer.
	/// </summary>
	internal class TextBufferBase {
		protected readonly StringBuilder text;

		public TextBufferBase(string start) {
			text = new StringBuilder(start);
		}

		public TextBufferBase Uy(string value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// A byte buffer; k writes, G returns the bytes written.
	/// </summary>
	internal class ByteBuffer : MemoryStream {
		public void k(byte[] buffer, int offset, int count) {
			Write(buffer, offset, count);
		}

		public byte[] G() {
			return ToArray();
		}
	}

	/// <summary>
	/// A local file: a its name, o its length.
	/// </summary>
	internal class LocalFile {
		private readonly FileInfo file;

		public LocalFile(string path) {
			file = new FileInfo(path);
		}

		public string a() {
			return file.Name;
		}

		public long o() {
			return file.Length;
		}

		public string FullName {
			get { return file.FullName; }
		}
	}

	/// <summary>
	/// Reads a local file (LocalFile); u fills the buffer from the start of the file.
	/// </summary>
	internal class LocalFileReader {
		private readonly string path;

		public LocalFileReader(LocalFile file) {
			if(!File.Exists(file.FullName)) {
				throw new FileNotFoundException("File not found.", file.FullName);
			}
			path = file.FullName;
		}

		public void u(byte[] buffer) {
			using(FileStream stream = File.OpenRead(path)) {
				int read = 0;
				int n;
				while(read < buffer.Length && (n = stream.Read(buffer, read, buffer.Length - read)) > 0) {
					read += n;
				}
			}
		}
	}
}

namespace System.Data.CData.QuickBooksOnline {
	internal class ValueMap<K, V> : KeyValueMap<K, V> {
	}

	/// <summary>
	/// The part's text buffer (TextBufferBase) under the name QuickBooksOnlineCmdProxy calls.
	/// </summary>
	internal class TextBuffer : rno220O.TextBufferBase {
		public TextBuffer(string start) : base(start) {
		}

		public TextBuffer Append(string value) {
			text.Append(value);
			return this;
		}
	}
}
