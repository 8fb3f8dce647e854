/*
 * Writes MySQL identifiers between backquotes with inner backquotes doubled, and escapes string
 * literals for a backslash-escaping server.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// MySQL/MariaDB: `name` quoting (a backquote inside doubled), LIMIT/OFFSET.
	/// </summary>
	public class MySQLDialect : Dialect {
		public static string EncodeColumnName(string name) {
			return name == null ? null : name.Replace("`", "``");
		}

		public override string EncodeIdentifier(string source, string context, string orig) {
			return EncodeColumnName(source);
		}

		public override bool UsesBackslashEscapes() {
			return true;
		}

		/// <summary>
		/// Backslashes are doubled before quotes, so a\'b becomes a\\''b.
		/// </summary>
		public override string EscapeString(string text) {
			return text.Replace("\\", "\\\\").Replace("'", "''");
		}

		public override char GetEscapeChar() {
			return '`';
		}

		public override RebuildOptions GetRebuildOptions() {
			return RebuildOptions.MySQL.Clone();
		}
	}
}
