using System;
using System.Text;
using EvdeFen.Sql;

namespace dwo220E {
	/// <summary>A text builder: VY appends (chained), Q gives the length.</summary>
	internal sealed class Ena {
		private readonly StringBuilder text = new StringBuilder();

		public Ena VY(string value) { text.Append(value); return this; }
		public Ena VY(char value) { text.Append(value); return this; }
		public Ena VY(object value) { text.Append(value); return this; }
		public int Q() { return text.Length; }
		public override string ToString() { return text.ToString(); }
	}

	/// <summary>A row of text cells on the engine's ItemList: C counts, D widens to a size, N reads, xA/xI set a cell.</summary>
	internal sealed class TextRow : ItemList<string> {
		public TextRow() {
		}

		public TextRow(int capacity) : base(capacity) {
		}

		public int C() { return Size(); }

		public string C(int index) { return Get(index); }

		public void D(int size) { while(Size() < size) Add(null); }

		public string N(int index) { return Get(index); }

		public void xA(string value, int index) { Set(index, value); }

		public void xI(int index, string value) { D(index + 1); Set(index, value); }
	}

	/// <summary>A list of names (the keys of a header map).</summary>
	internal sealed class Ech : ItemList<string> {
		private int position = -1;

		public Ech(string[] names) : base(names) {
		}

		/// <summary>Moves to the next name; false at the end.</summary>
		public bool VH() { return ++position < Size(); }

		public object Vd() { return Get(position); }
	}
}
