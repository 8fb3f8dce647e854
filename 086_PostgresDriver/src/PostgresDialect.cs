/*
 * Adapts the PostgreSQL dialect by renaming some column types and clearing sizes for boolean types
 * through two static maps filled once, and by tracking quoted identifiers. Any quoted token
 * parsed, or a call to EnableQuoting, switches GetRebuildOptions from plain to dollar rebuild
 * options for this instance.
 */
namespace PostgresDriver
{
	using System;

	internal class PostgresDialect : EvdeFen.Sql.PostgreSQLDialect
	{
    /// <summary>
    /// Nothing in this class resets this flag once it is set.
    /// </summary>
    private bool hasQuotedIdentifiers = false;

		private static KeyValueMap<string, string> typeReplacements;

		private static KeyValueMap<string, string> sizeOverrides;

		// do not repeat the initialization
		static PostgresDialect()
		{
			typeReplacements = new KeyValueMap<string, string>();
			sizeOverrides = new KeyValueMap<string, string>();

			typeReplacements.Ak("DOUBLE", " DOUBLE PRECISION");
			typeReplacements.Ak("FLOAT", " REAL");
			typeReplacements.Ak("DATETIME", " TIMESTAMP");

			// Which type maps to BIT or BOOLEAN depends on whether DataAccessFactory.isRegistered
			// holds when the class is first used.
			if (DataAccessFactory.isRegistered)
			{
				typeReplacements.Ak("BIT", " BOOLEAN");
			}
			else
			{
				typeReplacements.Ak("TINYINT", " BIT");
			}

			// bool and boolean does not need size specified
			sizeOverrides.Ak("BOOLEAN", "");
			sizeOverrides.Ak("BOOL", "");
		}

		public override string BuildColumnDefinition(EvdeFen.Sql.SqlColumnDefinition column)
		{
			string n;
			if (column.DataType != null)
			{
				string u = column.DataType.ToUpper();
				if (typeReplacements.ContainsKey(u))
				{
					// This changes the caller's column object, not a copy.
					column.DataType = typeReplacements.a(u);
					// Replacements begin with a space, so trimming is needed before the size
					// lookup: with the BIT mapping, "bit" becomes " BOOLEAN", then "BOOLEAN", and
					// its size is set to empty.
					u = column.DataType.Trim();
				}
				if (sizeOverrides.ContainsKey(u))
				{
					column.ColumnSize = sizeOverrides.a(u);
				}
			}
			n = base.BuildColumnDefinition(column);
			return n;
		}

		public override string EncodeIdentifier(string source, string context, string orig)
		{
			// Doubling each double quote keeps it literal inside a quoted name, unless
			// StringChecks.JY holds for the source.
			string result = StringChecks.JY(source) ? source : source.Replace("\"", "\"\"");
			return result;
		}

		public override string ParseIdentifierName(EvdeFen.Sql.SqlToken t)
		{
			String parsed;
			if (t.WasQuoted)
			{
				hasQuotedIdentifiers = true;
			}
			parsed = base.ParseIdentifierName(t);
			return parsed;
		}

		public override char GetEscapeChar()
		{
			char result = '"';
			return result;
		}

		public override EvdeFen.Sql.RebuildOptions GetRebuildOptions()
		{
			EvdeFen.Sql.RebuildOptions options = hasQuotedIdentifiers
				? PostgresConnection.DollarRebuildOptions
				: PostgresConnection.PlainRebuildOptions;
			return options;
		}

		public void EnableQuoting()
		{
			hasQuotedIdentifiers = true;
		}
	}
}
