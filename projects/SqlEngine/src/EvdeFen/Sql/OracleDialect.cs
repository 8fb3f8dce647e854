namespace EvdeFen.Sql {
	/// <summary>Oracle: "name" quoting (a double quote inside doubled); the rebuild options may be set.</summary>
	public class OracleDialect : Dialect {
		private RebuildOptions _options;

		public override string EncodeIdentifier(string source, string context, string orig) {
			return source == null ? null : source.Replace("\"", "\"\"");
		}

		public override char GetEscapeChar() {
			return '"';
		}

		public void SetRebuildOptions(RebuildOptions options) {
			_options = options;
		}

		public override RebuildOptions GetRebuildOptions() {
			return _options != null ? _options.Clone() : base.GetRebuildOptions();
		}
	}
}
