using System.Text;

namespace bj220w {
    /// <summary>
    /// A code generator of script keywords: it writes the call that runs a keyword (y writes text, h the
    /// keyword's query, S the keyword's name and arguments, r closes the arguments, X ends the line, E a
    /// separator after the query).
    /// </summary>
    internal class NgV {
        private readonly StringBuilder code = new StringBuilder();

        public NgV h(NIL query) {
            code.Append("/* query */ ");
            return this;
        }

        public NgV E() {
            code.AppendLine();
            return this;
        }

        public NgV y(string text) {
            code.Append(text);
            return this;
        }

        /// <summary>Writes the keyword's name, its script name and its arguments (null ones as null).</summary>
        public NgV S(string keyword, string name, params NXO[] arguments) {
            code.Append('"').Append(keyword).Append("\", \"").Append(name).Append('"');
            foreach (NXO argument in arguments) {
                code.Append(", ").Append(argument == null ? "null" : "\"" + argument + "\"");
            }
            return this;
        }

        public NgV r() {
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
    internal class Ngj : NgV {
        public void L(string text) {
            y("' ").y(text).X();
        }
    }
}
