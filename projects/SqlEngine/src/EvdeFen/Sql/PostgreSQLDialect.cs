namespace EvdeFen.Sql {
	/// <summary>
	/// PostgreSQL: "name" quoting (a quote inside doubled), $n parameters, LIMIT/OFFSET.
	/// </summary>
	public class PostgreSQLDialect : Dialect {
		public override string EncodeIdentifier(string source, string context, string orig) {
			return string.IsNullOrEmpty(source) ? source : source.Replace("\"", "\"\"");
		}

		public override RebuildOptions GetRebuildOptions() {
			return new RebuildOptions("\"{0}\"", "${0}", true, false, true, false, true);
		}
	}
}
