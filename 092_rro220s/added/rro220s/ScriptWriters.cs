using System;
using System.Collections.Generic;
using System.Text;

namespace rro220s
{
    /// <summary>
    /// Writes keywords as code (a compiled script): text, lines and indents, string literals, variables made per name (C,
    /// T, y) and the context variable of each method written (f opens one, p closes it, L names the current one).
    /// </summary>
    internal abstract class CodeWriter
    {
        private StringBuilder code = new StringBuilder();
        private int indent;
        private bool lineStart = true;
        private int counter;
        private Dictionary<string, List<string>> variables = new Dictionary<string, List<string>>();
        private List<string> contexts = new List<string>();

        protected CodeWriter(string context)
        {
            this.contexts.Add(context);
        }

        /// <summary>Appends text.</summary>
        public CodeWriter J(string text)
        {
            if (this.lineStart && text.Length > 0)
            {
                this.code.Append(' ', this.indent * 4);
                this.lineStart = false;
            }
            this.code.Append(text);
            return this;
        }

        /// <summary>Ends the line.</summary>
        public CodeWriter E()
        {
            this.code.Append('\n');
            this.lineStart = true;
            return this;
        }

        /// <summary>Ends count lines.</summary>
        public CodeWriter E(int count)
        {
            for (int index = 0; index < count; index++)
                this.E();
            return this;
        }

        /// <summary>Ends a statement.</summary>
        public void T()
        {
            this.J(";").E();
        }

        /// <summary>Indents what follows one step more.</summary>
        public CodeWriter i()
        {
            this.indent++;
            return this;
        }

        /// <summary>Indents what follows one step less.</summary>
        public CodeWriter B()
        {
            if (this.indent > 0)
                this.indent--;
            return this;
        }

        /// <summary>Writes text as a string literal.</summary>
        public CodeWriter G(string text)
        {
            return this.J(Literal(text));
        }

        /// <summary>Writes text as comment lines.</summary>
        public CodeWriter p(string text)
        {
            string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
            for (int index = 0; index < lines.Length; index++)
            {
                if (index > 0)
                    this.E();
                this.J("// " + lines[index]);
            }
            return this;
        }

        /// <summary>Writes a comment naming element and its line.</summary>
        public CodeWriter f(ScriptElement element)
        {
            return this.J("// " + element.Name + " (line " + element.A + ")");
        }

        /// <summary>Opens a method: the name of its context variable, which L gives until p closes it.</summary>
        public string f()
        {
            string name = this.contexts[0] + (++this.counter);
            this.contexts.Add(name);
            return name;
        }

        /// <summary>Closes the method f opened.</summary>
        public void p()
        {
            if (this.contexts.Count > 1)
                this.contexts.RemoveAt(this.contexts.Count - 1);
        }

        /// <summary>The context variable of the current method.</summary>
        public string L()
        {
            return this.contexts[this.contexts.Count - 1];
        }

        /// <summary>Writes the context variable of the current method.</summary>
        public CodeWriter R()
        {
            return this.J(this.L());
        }

        /// <summary>A new variable for name ("buffer" gives "buffer1", ...), which T gives until y drops it.</summary>
        public string C(string name)
        {
            List<string> list;
            if (!this.variables.TryGetValue(name, out list))
            {
                list = new List<string>();
                this.variables[name] = list;
            }
            string variable = name + (++this.counter);
            list.Add(variable);
            return variable;
        }

        /// <summary>The current variable for name (name itself when C made none).</summary>
        public string T(string name)
        {
            List<string> list;
            return this.variables.TryGetValue(name, out list) && list.Count > 0 ? list[list.Count - 1] : name;
        }

        /// <summary>Drops the current variable for name.</summary>
        public void y(string name)
        {
            List<string> list;
            if (this.variables.TryGetValue(name, out list) && list.Count > 0)
                list.RemoveAt(list.Count - 1);
        }

        /// <summary>Writes "new type(arguments)": texts as literals (a text "name()" as a call), expressions as their text or an Eval of it, buffers (BufferVariable) as their variable.</summary>
        public CodeWriter d(string type, object[] arguments)
        {
            this.J("new ").J(type).J("(");
            for (int index = 0; index < arguments.Length; index++)
            {
                if (index > 0)
                    this.J(", ");
                this.J(this.Argument(arguments[index]));
            }
            return this.J(")");
        }

        private string Argument(object value)
        {
            if (value == null)
                return "null";
            if (value is bool)
                return (bool)value ? "true" : "false";
            if (value is int)
                return value.ToString();
            if (value is BufferVariable)
                return ((BufferVariable)value).B;
            ScriptExpression expression = value as ScriptExpression;
            if (expression != null)
                return expression.n() ? this.L() + ".Eval(" + Literal(expression.ToString()) + ")" : Literal(expression.ToString());
            string text = value.ToString();
            if (text.EndsWith("()") && text.Length > 2 && IsName(text.Substring(0, text.Length - 2)))
                return text;
            return Literal(text);
        }

        private static bool IsName(string text)
        {
            foreach (char c in text)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }

        private static string Literal(string text)
        {
            StringBuilder literal = new StringBuilder("\"");
            foreach (char c in text ?? "")
            {
                switch (c)
                {
                    case '\\': literal.Append("\\\\"); break;
                    case '"': literal.Append("\\\""); break;
                    case '\n': literal.Append("\\n"); break;
                    case '\r': literal.Append("\\r"); break;
                    case '\t': literal.Append("\\t"); break;
                    default: literal.Append(c); break;
                }
            }
            return literal.Append('"').ToString();
        }

        /// <summary>A keyword that can't be written for this kind of code.</summary>
        public void X(string keyword)
        {
            throw new ScriptEngineException("mirorel:compile", "The keyword " + keyword + " can not be compiled to " + this.GetType().Name + " code.");
        }

        /// <summary>The code written.</summary>
        public override string ToString()
        {
            return this.code.ToString();
        }
    }

    /// <summary>Writes a compiled script (keywords as MIROREL...KeyWord.Exec calls with their sections as methods).</summary>
    internal sealed class CompiledScriptWriter : CodeWriter
    {
        public CompiledScriptWriter() : base("ctx")
        {
        }
    }

    /// <summary>Writes a script as calls on its context (Call, Eval).</summary>
    internal sealed class ContextCallWriter : CodeWriter
    {
        public ContextCallWriter() : base("Context")
        {
        }
    }

    /// <summary>Writes a script as lower-case calls on its context (call, eval).</summary>
    internal sealed class LowerCaseCallWriter : CodeWriter
    {
        public LowerCaseCallWriter() : base("context")
        {
        }
    }

    /// <summary>A buffer variable of compiled code.</summary>
    internal sealed class BufferVariable
    {
        /// <summary>Its name.</summary>
        public string B;
    }
}
