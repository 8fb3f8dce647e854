/*
 * Extends the SQL dialect with two forms. A select term that starts with "{" is read as an inline
 * JSON object and returned as a string literal column under the alias that follows it. A SELECT of
 * the form FROM c JOIN x IN c.path is parsed into a join statement, with each join stored as a
 * "JOIN x IN path" column. Other shapes are sent to base.Parse or yJR.N, or return null after the
 * tokenizer is rewound. JsonMarkupBuffer ends the object by throwing, which ReadTerm catches to
 * stop reading tokens.
 */
using System;
using EvdeFen.Sql;

namespace ehp220I {
	[Serializable]
	internal class QueryDialect : Dialect {
		public override SqlExpression ReadTerm(SqlTokenizer tokenizer) {
			SqlToken token = tokenizer.LookaheadToken2();
			SqlExpression ret;
			if (token.Equals("{")) {
				JsonMarkupBuffer jsonSubObj = new JsonMarkupBuffer();
				// Tokens are fed one character at a time until the buffer throws at the closing
				// brace. For the input {"a": 1}, the tokens {, a (quoted), :, 1 and } rebuild as
				// {"a":1}. Whitespace between tokens is not kept.
				while(!tokenizer.EOF()) {
					SqlToken stoken = tokenizer.NextToken();
					try {
						// Quoted tokens are wrapped in double quotes again, so JSON keys and
						// strings keep their quote marks.
						AppendQuoteIfQuoted(jsonSubObj, stoken);
						foreach(char c1 in stoken.Value.ToCharArray()) {
							jsonSubObj.Append(c1);
						}
						AppendQuoteIfQuoted(jsonSubObj, stoken);
					} catch (Exception) {
						break;
					}
				}
				
				// Reaching the end of input means no token closed the object, or no alias follows
				// it.
				if (tokenizer.EOF()) {
					throw tokenizer.MalformedSql("Invalid JSON Markup.");
				}

                // Skip AS Tag if exists.
                token = tokenizer.LookaheadToken2();
				if (!token.WasQuoted && token.Equals("AS")) {
					tokenizer.NextToken();
				}
				
				// Without AS, a comma or FROM directly after the object means the alias is
				// missing.
				if (!token.WasQuoted && (token.Equals(",") || token.Value.Equals("FROM"))) {
					throw tokenizer.MalformedSql("Expected alias name found " + token.Value + ".");
				}

				string alias = tokenizer.NextToken().Value;					
				
				ret = new LiteralColumn(alias, new SqlValueExpression(SqlValueType.STRING, jsonSubObj.ToText()));
			} else {
				ret = base.ReadTerm(tokenizer);
			}
			return ret;
		}

		private void AppendQuoteIfQuoted(JsonMarkupBuffer jsonSubObj, SqlToken stoken) {
			if (stoken.WasQuoted) {
				jsonSubObj.Append('"');
			}	
		}

		public override RebuildOptions GetRebuildOptions() {
			return RebuildOptions.SQL;
		}
			
		public override SqlStatement Parse(SqlTokenizer tokenizer) {
			SqlStatement statement = null;
			SqlSelectStatement selectStmt = new SqlSelectStatement(new QueryDialect());
			int initialPosition = tokenizer.CurrentPosition();
			SqlToken nextToken = tokenizer.LookaheadToken2();
			if (nextToken.Equals("SELECT")) {
				tokenizer.NextToken();
				nextToken = tokenizer.LookaheadToken2();
				if (!nextToken.WasQuoted && nextToken.Equals("TOP")) {
					tokenizer.NextToken(); // Pull off TOP
					// The token after TOP is stored as a NUMBER limit without any check of its
					// text.
					selectStmt.SetLimitExpr(new SqlValueExpression(SqlValueType.NUMBER, tokenizer.NextToken().Value)); // Grab the TOP number
				}
				
				// The token after SELECT is compared here, before any TOP is consumed. Only
				// SCOPE_IDENTITY skips straight to the yJR.N path below.
				if (!nextToken.Equals("SCOPE_IDENTITY")) {
					selectStmt.SetColumns(yJR.f(tokenizer, selectStmt));
					if (tokenizer.LookaheadToken2().Equals("INTO")) {
						tokenizer.Backtrack(initialPosition);
						return null;
					}

					if (tokenizer.LookaheadToken2().Equals("DISTINCT")) {
						tokenizer.Backtrack(initialPosition);
						return null;
					}

					if (!tokenizer.LookaheadToken2().Equals("FROM")) {
						tokenizer.Backtrack(initialPosition);
						return null;
					} else {
						tokenizer.EnsureNextToken("FROM");	
						
						int startTable = tokenizer.CurrentPosition();
						SqlToken tableOrCollection = tokenizer.NextToken();
						SqlToken tableToken = tokenizer.LookaheadToken2();
						string tablename = tableOrCollection.Value;
						string tableAlias = tablename;
						if(!tableToken.WasQuoted && tableToken.Equals("AS")){
							tokenizer.NextToken();
							tableToken=tokenizer.LookaheadToken2();
						}

						// A non-keyword after the collection name is its alias. "FROM c f JOIN
						// ..." gives table name c with alias f.
						if(tableToken.Kind != TokenKind.Keyword){
							tableOrCollection = tokenizer.NextToken();						
							tableAlias = tableOrCollection.Value;
							tableToken = tokenizer.LookaheadToken2();
						}

						SqlTable table = new SqlTable(null, null, tablename, tableAlias);
						if(!tableToken.WasQuoted && tableToken.Equals("JOIN")){
							tokenizer.NextToken();
							// These two calls consume JOIN and the join variable. For "JOIN t IN
							// f.tags", the lookahead must now be IN.
							tokenizer.NextToken();
							tableToken = tokenizer.LookaheadToken2();
							if(!tableToken.Equals("IN")){								
								// Without IN, the input is rewound to position 0 and base.Parse
								// reads the statement again from the start.
								tokenizer.Backtrack(0);
								return base.Parse(tokenizer);
							}
							selectStmt.SetTable(table);
						}else{
							tokenizer.Backtrack(0);
							return base.Parse(tokenizer);
						}

						// push join statement
						statement = new JoinSelectStatement(selectStmt,JoinSelectStatement.S(selectStmt));		
						ReadJoins((JoinSelectStatement)statement,tokenizer);	
						// Build the WHERE clause
						((JoinSelectStatement)statement).AddCondition(yJR.d(tokenizer,(JoinSelectStatement)statement));

						// ORDER BY clause
						yJR.Nv((SqlSelectStatement)statement,tokenizer);

						nextToken = tokenizer.LookaheadToken2();
						if(nextToken.Equals("HAVING")){
							tokenizer.NextToken();
							((JoinSelectStatement)statement).SetHavingClause((SqlConditionNode)yJR.A(tokenizer,(JoinSelectStatement)statement));
						}
						yJR.Np((SqlSelectStatement)statement,tokenizer);
					}
				}
				// Only reached when SCOPE_IDENTITY followed SELECT.
				if (statement == null) {
					tokenizer.Backtrack(initialPosition);
					statement = yJR.N(tokenizer, new Oy()).GetStatement();
				}

				SqlToken token = tokenizer.LookaheadToken2();
				if (token.Equals(SqlToken.None)) {
					tokenizer.NextToken();
				} else {
					// Any tokens left in the statement are read and discarded.
					while (!tokenizer.NextToken().Equals(SqlToken.None)) {}
				}
			}
			return statement;
		}
		
		// Parse multijoin SELECT statement into re-usable standard tokens
		private void ReadJoins(JoinSelectStatement selectStmt, SqlTokenizer tokenizer) {
			int changePoint = tokenizer.CurrentPosition();
			SqlCollection<GenericColumn> joins = new SqlCollection<GenericColumn>(); 
			while(!tokenizer.EOF()){
				try{
					SqlToken collection = tokenizer.LastToken();
					AGB sb = new AGB();
								
					tokenizer.NextToken();

					SqlToken nextToken = tokenizer.NextToken();
					AGB tok = new AGB(nextToken.Value);
					while(tokenizer.LookaheadToken2().Kind == TokenKind.Dot){
						tok.pw(tokenizer.NextToken().Value)
							.pw(tokenizer.NextToken().Value);
					}
					
					sb.pw("JOIN ")
						.pw(collection.Value)
						.pw(" IN ")
						.pw(tok);

					GenericColumn tc = new GenericColumn(collection.Value, tok.ToString());
					selectStmt.AddTable(new SqlTable(tok.ToString(), collection.Value));
					tc.L(sb.ToString());
					joins.Add(tc);

					changePoint = tokenizer.CurrentPosition();
					SqlToken token = tokenizer.NextToken();
					if(token.Equals("JOIN")){
						tokenizer.NextToken();
					}else{
						tokenizer.Backtrack(changePoint);
						break;
					}

				} catch (Exception) {
					tokenizer.Backtrack(changePoint);	
					break;
				}
			}
			selectStmt.c(joins);
		}

		/// <summary>
		/// Tracks brace depth only outside string literals. A backslash inside a string moves to
		/// Escaped, so the next character, such as an escaped quote, cannot end the string.
		/// </summary>
		private sealed class JsonMarkupBuffer {
			private enum ScanState {
				InString = 0,
				Quoted = 1,
				Markup = 2,
				Escaped = 3
			}

			private int depth = 0;
			private ScanState state = ScanState.Markup;
			private ScanState previousState = ScanState.Markup;
			private AGB buffer = new AGB();

			public void Append(char b) {
				switch(state) {
					case ScanState.InString: {
						if (b.Equals('\\')) {
							state = ScanState.Escaped;
						} else if (b.Equals('\"')) {
							state = ScanState.Markup;
						}
						break;
					}
					case ScanState.Escaped: {
						state = ScanState.InString;
						break;
					}
					case ScanState.Quoted: {
						break;
					}
					case ScanState.Markup: {
						if (b.Equals('\"')) {
							state = ScanState.InString;
						} else if (b.Equals('{')) {
							depth++;
						} else if (b.Equals('}')) {
							depth--;
						}
						break;
					}
				}
				buffer.pw(b);				
				// Each character is appended before this check, so the closing brace is kept. The
				// object's opening "{" makes depth 1. Depth back at 0, or a first character other
				// than "{", ends the scan with Nc.
				if (depth == 0) {
					throw new Nc("200","Done.");
				}
				previousState = state;
			}

			public string ToText() {
				return buffer.ToString();
			}
		}
    }
}
