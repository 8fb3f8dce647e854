// ALTER TABLE for the part's DDL operation (AlterTableOperation): the engine's parser keeps an ALTER statement as a pass-through, so
// GetAlterTable reads the statement's text (ADD [COLUMN], ALTER COLUMN, DROP COLUMN, RENAME COLUMN ... TO) into the
// action AlterTableOperation runs; and the target of a DROP statement (the engine's DROP is DROP TABLE).
using System;
using System.Text.RegularExpressions;

namespace EvdeFen.Sql {
	internal static class EngineMembers096 {
		/// <summary>The ALTER TABLE statement of the parser's text, null for another text.</summary>
		public static SqlAlterTableStatement GetAlterTable(this SqlParser parser) {
			Match match = Regex.Match(parser.GetOriginal() ?? "", @"^\s*ALTER\s+TABLE\s+(\[[^\]]+\]|""[^""]+""|\S+)\s+(ADD|ALTER|DROP|RENAME)\s+(?:COLUMN\s+)?(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (!match.Success) {
				return null;
			}
			string rest = match.Groups[3].Value;
			AlterTableAction action;
			switch (match.Groups[2].Value.ToUpperInvariant()) {
				case "ADD":
					action = new AddColumnAction(SqlAlterOptions.ADD_COLUMN, Definitions(rest, true));
					break;
				case "ALTER":
					action = new AlterColumnAction(SqlAlterOptions.ALTER_COLUMN, Definitions(rest, true));
					break;
				case "DROP":
					action = new DropColumnAction(SqlAlterOptions.DROP_COLUMN, Definitions(rest, false));
					break;
				default:
					Match names = Regex.Match(rest, @"^(\S+)\s+TO\s+(\S+)$", RegexOptions.IgnoreCase);
					if (!names.Success) {
						return null;
					}
					action = new ReNameColumnAction(new SqlGeneralColumn(Name(names.Groups[1].Value)), new SqlGeneralColumn(Name(names.Groups[2].Value)));
					break;
			}
			return new SqlAlterTableStatement(Name(match.Groups[1].Value), action);
		}

		// Column definitions separated by commas: a name, then (with types) a type with its size and its constraints.
		private static SqlCollection<SqlColumnDefinition> Definitions(string text, bool typed) {
			SqlCollection<SqlColumnDefinition> definitions = new SqlCollection<SqlColumnDefinition>();
			foreach (string part in Regex.Split(text, @",(?![^(]*\))")) {
				Match match = Regex.Match(part.Trim(), @"^(\[[^\]]+\]|""[^""]+""|\S+)(?:\s+(\w+)(?:\s*\(([^)]*)\))?)?\s*(.*)$", RegexOptions.Singleline);
				SqlColumnDefinition definition = new SqlColumnDefinition(Name(match.Groups[1].Value), typed && match.Groups[2].Success ? match.Groups[2].Value : null, match.Groups[3].Success ? match.Groups[3].Value : null);
				definition.Constraints = match.Groups[4].Value.Length == 0 ? null : match.Groups[4].Value;
				definitions.Add(definition);
			}
			return definitions;
		}

		private static string Name(string text) { return text.Trim('[', ']', '"'); }
	}

	/// <summary>ALTER TABLE name and its action.</summary>
	internal class SqlAlterTableStatement {
		private readonly string table;
		private readonly AlterTableAction action;

		public SqlAlterTableStatement(string table, AlterTableAction action) {
			this.table = table;
			this.action = action;
		}

		public AlterTableAction GetAlterTableAction() { return action; }
		public string GetTableName() { return table; }
	}

	/// <summary>An action of ALTER TABLE (its option tells which).</summary>
	internal class AlterTableAction {
		private readonly SqlAlterOptions option;
		public AlterTableAction(SqlAlterOptions option) { this.option = option; }
		public SqlAlterOptions GetAlterOption() { return option; }
	}

	/// <summary>An action on column definitions (ADD, ALTER, DROP COLUMN).</summary>
	internal class ColumnsAction : AlterTableAction {
		private readonly SqlCollection<SqlColumnDefinition> definitions;
		public ColumnsAction(SqlAlterOptions option, SqlCollection<SqlColumnDefinition> definitions) : base(option) { this.definitions = definitions; }
		public SqlCollection<SqlColumnDefinition> GetColumnDefinitions() { return definitions; }
	}

	internal class AddColumnAction : ColumnsAction {
		public AddColumnAction(SqlAlterOptions option, SqlCollection<SqlColumnDefinition> definitions) : base(option, definitions) { }
	}

	internal class AlterColumnAction : ColumnsAction {
		public AlterColumnAction(SqlAlterOptions option, SqlCollection<SqlColumnDefinition> definitions) : base(option, definitions) { }
	}

	internal class DropColumnAction : ColumnsAction {
		public DropColumnAction(SqlAlterOptions option, SqlCollection<SqlColumnDefinition> definitions) : base(option, definitions) { }
	}

	/// <summary>RENAME COLUMN source TO name.</summary>
	internal class ReNameColumnAction : AlterTableAction {
		private readonly SqlColumn source;
		private readonly SqlColumn target;

		public ReNameColumnAction(SqlColumn source, SqlColumn target) : base(SqlAlterOptions.RENAME_COLUMN) {
			this.source = source;
			this.target = target;
		}

		public SqlColumn GetSrcColumn() { return source; }
		public SqlColumn GetNameToColumn() { return target; }
	}
}
