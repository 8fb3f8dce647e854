using System.Text;

namespace bj220w {
    /// <summary>
    /// A code generator of script keywords: it writes the call that runs a keyword (y writes text, h the
    /// keyword's query, S the keyword's name and arguments, r closes the arguments, X ends the line, E a
    /// separator after the query).
    /// </summary>
    internal class ScriptKeywordWriter {
        private readonly StringBuilder code = new StringBuilder();

        public ScriptKeywordWriter h(NIL query) {
            code.Append("/* query */ ");
            return this;
        }

        public ScriptKeywordWriter E() {
            code.AppendLine();
            return this;
        }

        public ScriptKeywordWriter y(string text) {
            code.Append(text);
            return this;
        }

        /// <summary>Writes the keyword's name, its script name and its arguments (null ones as null).</summary>
        public ScriptKeywordWriter S(string keyword, string name, params NXO[] arguments) {
            code.Append('"').Append(keyword).Append("\", \"").Append(name).Append('"');
            foreach (NXO argument in arguments) {
                code.Append(", ").Append(argument == null ? "null" : "\"" + argument + "\"");
            }
            return this;
        }

        public ScriptKeywordWriter r() {
            return this;
        }

        public void X() {
            code.AppendLine(";");
        }

        public override string ToString() {
            return code.ToString();
        }
    }

    /// <summary>A code generator that only writes a comment line for a keyword (L).</summary>
    internal class Ngj : ScriptKeywordWriter {
        public void L(string text) {
            y("' ").y(text).X();
        }
    }
}
