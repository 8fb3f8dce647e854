using System;
using System.Collections.Generic;

namespace rro220s
{
    /// <summary>A keyword of a script, made from its element: Ng runs it, Nx writes it as code.</summary>
    internal interface IScriptKeyword
    {
        void Ng(ScriptContext context);

        string FN();

        void Nx(CodeWriter target);
    }

    /// <summary>A keyword that takes sections of its own among its children (catch, finally, first, last, else).</summary>
    internal interface ISectionedKeyword
    {
        /// <summary>Offered each child once the keyword is made.</summary>
        void NI(ScriptElement child);
    }

    /// <summary>An error a keyword raises about its element (its code is the keyword's name).</summary>
    internal class KeywordException : ScriptEngineException
    {
        private int line;

        public KeywordException(string keyword, string message, ScriptElement element) : base(keyword, message)
        {
            this.line = element == null ? 0 : element.A;
        }

        /// <summary>The line of the element.</summary>
        public int Line
        {
            get { return this.line; }
        }
    }

    /// <summary>Ends a call: the rows left are not taken, and no error is reported.</summary>
    internal class EndCallException : Exception
    {
        public EndCallException() : base("The call was ended.")
        {
        }
    }

    /// <summary>Skips the rest of the current row of a call.</summary>
    internal class SkipRowException : Exception
    {
        public SkipRowException() : base("The row was skipped.")
        {
        }
    }

    /// <summary>The names of a keyword: its plain name and the names its element may have ("mirorel:print", ...).</summary>
    internal sealed class KeywordDescriptor
    {
        private string name;
        private List<string> names = new List<string>();

        public KeywordDescriptor(string name, string name1, string name2, string name3, string[] more)
        {
            this.name = name;
            this.names.Add(name1);
            this.names.Add(name2);
            this.names.Add(name3);
            this.names.AddRange(more);
        }

        /// <summary>The keyword's plain name ("print").</summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>Whether an element named tag is this keyword.</summary>
        public bool Matches(string tag)
        {
            foreach (string known in this.names)
            {
                if (StringHelpers.J(known, tag))
                    return true;
            }
            return false;
        }

        /// <summary>The name the keyword has in element (as written there).</summary>
        public string A(ScriptElement element)
        {
            return element.Name;
        }

        /// <summary>The name of keyword word with the prefix of keyword ("api:call" and "script" give "api:script").</summary>
        public static string B(string keyword, string word)
        {
            int colon = keyword == null ? -1 : keyword.IndexOf(':');
            return colon < 0 ? word : keyword.Substring(0, colon + 1) + word;
        }
    }

    /// <summary>A section of a keyword (catch, finally, first, last, else): runs its children in order.</summary>
    internal abstract class ScriptSection : IScriptKeyword
    {
        protected ScriptElement element;
        private string keywordName;

        protected ScriptSection(ScriptElement element, KeywordDescriptor names)
        {
            this.element = element;
            this.keywordName = names.A(element);
        }

        public virtual void Ng(ScriptContext context)
        {
            context.Cq(this.element.A);
            context.U(this);
            try
            {
                foreach (object child in this.element.R())
                {
                    IScriptKeyword keyword = ((ScriptElement)child).con;
                    if (keyword != null)
                        keyword.Ng(context);
                }
            }
            catch (ScriptEngineException ex)
            {
                context.S(this, ex);
                throw;
            }
            finally
            {
                context.X(this);
            }
        }

        public string FN()
        {
            return this.keywordName;
        }

        /// <summary>Writes the children's code.</summary>
        public void Nx(CodeWriter target)
        {
            foreach (object child in this.element.R())
            {
                IScriptKeyword keyword = ((ScriptElement)child).con;
                if (keyword != null)
                    keyword.Nx(target);
            }
        }
    }

    /// <summary>finally: runs after each row of a call (or after a render), whatever happened.</summary>
    internal sealed class FinallySection : ScriptSection
    {
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("finally", "mirorel:finally", "api:finally", "arc:finally", new string[0]);

        public FinallySection(ScriptElement element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>first: runs before the first row of a call.</summary>
    internal sealed class FirstSection : ScriptSection
    {
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("first", "mirorel:first", "api:first", "arc:first", new string[0]);

        public FirstSection(ScriptElement element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>last: runs after the last row of a call that made rows.</summary>
    internal sealed class LastSection : ScriptSection
    {
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("last", "mirorel:last", "api:last", "arc:last", new string[0]);

        public LastSection(ScriptElement element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>else: runs when a call made no row.</summary>
    internal sealed class ElseSection : ScriptSection
    {
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("else", "mirorel:else", "api:else", "arc:else", new string[0]);

        public ElseSection(ScriptElement element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>
    /// catch: catches an error whose code its attribute "code" names ("*", the default, any; "x:*" codes beginning
    /// "x:"); its children run with the error's code and text in the item "_error".
    /// </summary>
    internal sealed class CatchSection : ScriptSection
    {
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("catch", "mirorel:catch", "api:catch", "arc:catch", new string[0]);

        private string code = "*";
        private ScriptEngineException exception;
        private bool caught;

        public CatchSection(ScriptElement element) : base(element, Descriptor)
        {
            ListIterator attributes = element.j.Po();
            while (attributes.PF())
            {
                ElementAttribute attribute = (ElementAttribute)attributes.PN();
                if (StringHelpers.J(attribute.E(), "code"))
                    this.code = attribute.J();
                else
                    throw new KeywordException(this.FN(), "Unknown attribute " + attribute.E() + ".", element);
            }
        }

        /// <summary>The error the section is offered next.</summary>
        public void NV(ScriptEngineException exception)
        {
            this.exception = exception;
        }

        /// <summary>Whether the section caught the error it was last offered.</summary>
        public bool H()
        {
            return this.caught;
        }

        private bool Catches(string errorCode)
        {
            if (this.code == "*")
                return true;
            if (this.code.EndsWith("*"))
                return errorCode != null && errorCode.StartsWith(this.code.Substring(0, this.code.Length - 1), StringComparison.OrdinalIgnoreCase);
            return StringHelpers.J(this.code, errorCode);
        }

        public override void Ng(ScriptContext context)
        {
            this.caught = this.exception != null && this.Catches(this.exception.Code);
            if (!this.caught)
                return;
            ScriptItem error = context.d("_error");
            error.ts("code", this.exception.Code);
            error.ts("message", this.exception.Message);
            base.Ng(context);
        }
    }
}
