using System.Text;

namespace rxo240o {
	/// <summary>
	/// The marker that a cell value in an operation's record is SQL NULL (NullMarker.y): a string instance of its own, told
	/// apart from every other value by reference (WorkbookOperationBase.s), so no text a user writes can stand for it.
	/// </summary>
	internal static class NullMarker {
		public static readonly string y = new string(new char[] { 'n', 'u', 'l', 'l' });
	}

	/// <summary>
	/// The log module part 068 writes under (ExcelLogModule.wf, the workbook layer).
	/// </summary>
	internal sealed partial class ExcelLogModule : EvdeFen.Sql.ILogModule {
		public static readonly ExcelLogModule wf = new ExcelLogModule("Excel");

		private readonly string name;

		private ExcelLogModule(string name) {
			this.name = name;
		}

		public string Name() {
			return name;
		}

		public void Build(StringBuilder s) {
			s.Append(name);
		}

		public override string ToString() {
			return name;
		}
	}

	/// <summary>
	/// The kinds of status message a data connection reports (DataConnectionBase.G): A a step of reading or writing a file.
	/// </summary>
	internal enum StatusMessageKind {
		A
	}
}
