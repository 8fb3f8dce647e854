using System;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>The tokenizer steps the dialect (QueryDialect) takes, on the engine's tokenizer.</summary>
	internal static class TokenizerSteps
	{
		public static SqlParseException MalformedSql(this SqlTokenizer tokenizer, string message) {
			return new SqlParseException(message);
		}

		public static void Backtrack(this SqlTokenizer tokenizer, int position) {
			tokenizer.SetPosition(position);
		}

		public static int CurrentPosition(this SqlTokenizer tokenizer) {
			return tokenizer.GetPosition();
		}

		/// <summary>Takes the next token, which must be text (an error otherwise).</summary>
		public static void EnsureNextToken(this SqlTokenizer tokenizer, string text) {
			SqlToken token = tokenizer.NextToken();
			if (token == null || !token.Is(text)) {
				throw tokenizer.MalformedSql("'" + text + "' expected.");
			}
		}

		/// <summary>The token read last (null before the first).</summary>
		public static SqlToken LastToken(this SqlTokenizer tokenizer) {
			return tokenizer.GetPosition() > 0 ? tokenizer.LookaheadToken(-1) : null;
		}
	}

	/// <summary>The generic dialect a statement is read with when the provider's dialect leaves it (QueryDialect: SCOPE_IDENTITY).</summary>
	internal sealed class Oy : Dialect
	{
	}

	/// <summary>
	/// Reads the clauses of a SELECT for the dialect (QueryDialect), from where the tokenizer stands: f the select list, d the
	/// WHERE, Nv the ORDER BY, A the HAVING condition, Np the LIMIT and OFFSET, N a whole statement. Each takes the
	/// clause's text up to the next clause at the same depth of parentheses and reads it with the engine's parser, in
	/// the statement's dialect for its terms.
	/// </summary>
	internal static class yJR
	{
		public static SqlCollection<SqlColumn> f(SqlTokenizer tokenizer, SqlSelectStatement statement) {
			string list = Clause(tokenizer, "FROM", "INTO", "DISTINCT");
			return Read("SELECT " + list, statement).GetColumns();
		}

		public static SqlConditionNode d(SqlTokenizer tokenizer, SqlSelectStatement statement) {
			if (!Next(tokenizer, "WHERE")) {
				return null;
			}
			tokenizer.NextToken();
			return Read("SELECT * FROM t WHERE " + Clause(tokenizer, "GROUP", "ORDER", "HAVING", "LIMIT", "OFFSET"), statement).GetCriteria();
		}

		public static void Nv(SqlSelectStatement statement, SqlTokenizer tokenizer) {
			if (!Next(tokenizer, "ORDER")) {
				return;
			}
			tokenizer.NextToken();
			tokenizer.EnsureNextToken("BY");
			SqlQueryStatement read = (SqlQueryStatement)Read("SELECT * FROM t ORDER BY " + Clause(tokenizer, "HAVING", "LIMIT", "OFFSET"), statement);
			statement.GetOrderBy().AddAll(read.GetOrderBy());
		}

		public static SqlConditionNode A(SqlTokenizer tokenizer, SqlSelectStatement statement) {
			return Read("SELECT * FROM t WHERE " + Clause(tokenizer, "ORDER", "LIMIT", "OFFSET"), statement).GetCriteria();
		}

		public static void Np(SqlSelectStatement statement, SqlTokenizer tokenizer) {
			string text = Clause(tokenizer);
			if (FS.iS(text)) {
				return;
			}
			SqlQueryStatement read = (SqlQueryStatement)Read("SELECT * FROM t " + text, statement);
			statement.SetLimitExpr(read.GetLimitExpr());
			statement.SetOffsetExpr(read.GetOffsetExpr());
		}

		/// <summary>The statement from where the tokenizer stands to the end, read in the dialect.</summary>
		public static SqlParser N(SqlTokenizer tokenizer, Dialect dialect) {
			string text = Clause(tokenizer);
			return SqlParser.Parse(text, dialect);
		}

		private static bool Next(SqlTokenizer tokenizer, string keyword) {
			SqlToken token = tokenizer.LookaheadToken2();
			return token != null && token.Is(keyword);
		}

		/// <summary>The text of the tokens up to one of the stop words at depth 0 (or the end); the tokenizer stands on it after.</summary>
		private static string Clause(SqlTokenizer tokenizer, params string[] stops) {
			SqlToken first = tokenizer.LookaheadToken2();
			if (first == null) {
				return "";
			}
			int depth = 0;
			int end = tokenizer.GetText().Length;
			for (SqlToken token = tokenizer.LookaheadToken2(); token != null; token = tokenizer.LookaheadToken2()) {
				if (depth == 0 && Array.Exists(stops, s => token.Is(s))) {
					end = token.Position;
					break;
				}
				depth += token.Kind == TokenKind.Open ? 1 : token.Kind == TokenKind.Close ? -1 : 0;
				tokenizer.NextToken();
			}
			return tokenizer.GetText().Substring(first.Position, end - first.Position).Trim();
		}

		/// <summary>Reads a text with the engine's parser, the statement's dialect reading its terms.</summary>
		private static SqlStatement Read(string text, SqlStatement statement) {
			SqlParser parser = SqlParser.Parse(text, new Terms(statement.GetDialectProcessor()));
			if (parser.GetFailedParseException() != null) {
				throw parser.GetFailedParseException();
			}
			return parser.GetStatement();
		}

		/// <summary>A dialect that reads only the terms of another (not whole statements).</summary>
		private sealed class Terms : Dialect
		{
			private readonly Dialect dialect;

			public Terms(Dialect dialect) {
				this.dialect = dialect ?? new Dialect();
			}

			public override SqlExpression ReadTerm(SqlTokenizer tokenizer) {
				return dialect.ReadTerm(tokenizer);
			}
		}
	}
}
