using System.Collections;
using System.IO;

namespace rxo240o {
	/// <summary>
	/// An area of cells (SheetPane, a sheet view's frozen pane): first row N, first column C, last row m, last column P;
	/// W is the empty area. Two areas are equal when their bounds are.
	/// </summary>
	internal sealed class PaneArea {
		public static readonly PaneArea W = new PaneArea(0, 0, 0, 0);

		public int N;
		public int C;
		public int m;
		public int P;

		public PaneArea(int firstRow, int firstColumn, int lastRow, int lastColumn) {
			N = firstRow;
			C = firstColumn;
			m = lastRow;
			P = lastColumn;
		}

		/// <summary>Whether the area is empty (no row and no column split).</summary>
		public bool n() {
			return N == 0 && C == 0;
		}

		/// <summary>The reference of the area's first cell, as a sheet writes it ("B3" for row 2, column 1, 0-based).</summary>
		public string s() {
			return WriterTextHelpers.L("{0}{1}", new string[] { ColumnName(C), WriterTextHelpers.V(N + 1) });
		}

		private static string ColumnName(int column) {
			string name = "";
			for(int n = column + 1; n > 0; n = (n - 1) / 26) {
				name = (char)('A' + (n - 1) % 26) + name;
			}
			return name;
		}

		public override bool Equals(object obj) {
			PaneArea other = obj as PaneArea;
			return other != null && other.N == N && other.C == C && other.m == m && other.P == P;
		}

		public override int GetHashCode() {
			return ((N * 31 + C) * 31 + m) * 31 + P;
		}
	}

	/// <summary>A child collection of a name/value pair (NameValueNode): a() empties it.</summary>
	internal sealed class NameValueChildren : ArrayList {
		public void a() {
			Clear();
		}
	}

	/// <summary>
	/// An item of the shared-string table that SharedStringHelper reads: its text (N, O as given), and the runs' formatting by name
	/// and run ("b_0", "t_1", "count"); codePage names the code page of non-Unicode strings.
	/// </summary>
	internal sealed class SharedStringItem {
		public string N;
		public string O;
		public readonly SettingsMap d = new SettingsMap();
		private readonly int codePage;

		public SharedStringItem(int codePage) {
			this.codePage = codePage;
		}
	}

	/// <summary>The collector of a download's bytes (NhR): p appends, s gives all appended so far.</summary>
	internal sealed partial class DownloadBuffer {
		private readonly MemoryStream bytes = new MemoryStream();

		public void p(byte[] data) {
			bytes.Write(data, 0, data.Length);
		}

		public byte[] s() {
			return bytes.ToArray();
		}
	}

	/// <summary>The receiver of the lines of a streamed download (NhU.H): RO is given each whole line.</summary>
	internal abstract class DownloadLineReceiver {
		public abstract void RO(string line);
	}
}
