namespace EvdeFen.Sql {
	/// <summary>
	/// COPY table [(columns)] FROM 'path' [options]: the file is read on this side and its rows are sent to the server
	/// as COPY ... FROM STDIN (ToString) with the same options.
	/// </summary>
	public class SqlCopyFromStatement : SqlStatement {
		private string _path;
		private string _options;

		public SqlCopyFromStatement(Dialect dialect, string path, string options) : base(dialect) {
			_path = path;
			_options = options;
		}

		public override StatementType GetStatementType() {
			return StatementType.COPYFROM;
		}

		public string GetPath() {
			return _path;
		}

		public string GetOptions() {
			return _options;
		}
	}
}
