namespace MongoSqlBridge {
	//   This is a hard-coded parser of a shell find statement.
	internal sealed class ShellCmdParser {
		/// <summary>
		/// Only db.&lt;segments&gt;.find(...) is accepted, with an optional .json() suffix.
		/// </summary>
		private readonly string command;
		private TokenReader tokens;
		private ShellCommandBase result;

		public ShellCmdParser(string command) {
			this.command = command;
		}

		private bool HasMoreTokens() {
			bool hasMore = tokens.LR();
			return hasMore;
		}

		public void Parse() {
			// Everything from the last ".json()" onwards is cut off, and its presence sets the
			// inclusive flag.
			int jsonIndex = command.LastIndexOf(".json()");
			bool inclusive = false;
			if (-1 != jsonIndex) {
				string text = command;
				string prefix = "";
				for (int i = 0x00; i < text.Length; i++) {
					if (-1 != jsonIndex && i == jsonIndex) {
						inclusive = true;
						i = text.Length;
					} else {
						prefix += text[i];
					}
				}
				tokens = new TokenReader(prefix, ".");
			} else {
				tokens = new TokenReader(command, ".");
			}
			if (false == (this.HasMoreTokens() && StringHelper.lI("db", tokens.W()))) {
				throw new NotFoundException("ShellCmdParser", "The command must start with the 'db' keyword.");
			}
			ItemList<string> segments = new ItemList<string>();
			ScriptWriter find = new ScriptWriter();
			// The text is split on dots, so dots inside the find arguments split them too; those
			// pieces are joined back with "." until a token ends in ")".
			while (this.HasMoreTokens()) {
				string token = tokens.W();
				if (token.StartsWith("find(")) {
					find.gZ(token);
					if (token.EndsWith(")")) {
						break;
					}
				} else if (0x00 < find.v()) {
					find.gZ(".").gZ(token);
					if (token.EndsWith(")")) {
						break;
					}
				} else {
					segments.Add(token);
				}
			}
			// Tokens left after find(...) mean calls are chained after find, and these are
			// rejected.
			if (tokens.k() || 0x00 == find.v()) {
				throw new NotFoundException("ShellCmdParser", "Only the find command is currently supported.");
			} else {
				string findText = find.ToString();
				if (false == findText.EndsWith(")")) {
					throw new NotFoundException("ShellCmdParser", StringHelper.ra("The command '{0}' is missing closing symbol ')'.", findText));
				} else {
					// The text between the first "(" and the last character is passed on, leaving
					// out the closing ")".
					this.result = new FindCommand(segments, StringSlicer.P(findText, findText.IndexOf("(") + 1, findText.Length - 1), inclusive);
				}
			}
		}

		public ShellCommandBase GetCommand() {
			ShellCommandBase command = result;
			return command;
		}

		//   The find filter might contain two separate json documents,
		//   the query and the projection.
		public static string[] SplitTopLevel(string text) {
			// Depth counts only braces, so commas inside square brackets or inside strings still
			// split the text.
			int depth = 0x00;
			ItemList<string> parts = new ItemList<string>();
			ScriptWriter part = new ScriptWriter();
			for (int i = 0x00; null != text && i < text.Length; i++) {
				char ch = text[i];
				//   Increment the bracket count if we encounter a nested document.
				if ('{' == ch) {
					depth++;
				}
				//   Decrement the bracket count if we exit a nested document.
				if ('}' == ch) {
					depth--;
				}
				//   Split on a comma that is outside of a nested document.
				if (',' == ch && 0x00 == depth) {
					parts.Add(part.ToString());
					part.e(0x00);
				} else {
					part.gZ(ch);
				}
			}
			// A trailing empty part is dropped; a null or empty text gives an empty array.
			if (0x00 < part.v()) {
				parts.Add(part.ToString());
			}
			return parts.k(typeof(string));
		}
	}
}
