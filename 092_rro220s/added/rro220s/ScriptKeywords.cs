using System;
using System.Collections.Generic;

namespace rro220s
{
    /// <summary>A keyword of a script, made from its element: Ng runs it, Nx writes it as code.</summary>
    internal interface Duh
    {
        void Ng(DNl context);

        string FN();

        void Nx(Dwt target);
    }

    /// <summary>A keyword that takes sections of its own among its children (catch, finally, first, last, else).</summary>
    internal interface Duo
    {
        /// <summary>Offered each child once the keyword is made.</summary>
        void NI(Dra child);
    }

    /// <summary>An error a keyword raises about its element (its code is the keyword's name).</summary>
    internal class Dus : sF
    {
        private int line;

        public Dus(string keyword, string message, Dra element) : base(keyword, message)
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
    internal class Dum : Exception
    {
        public Dum() : base("The call was ended.")
        {
        }
    }

    /// <summary>Skips the rest of the current row of a call.</summary>
    internal class Drw : Exception
    {
        public Drw() : base("The row was skipped.")
        {
        }
    }

    /// <summary>The names of a keyword: its plain name and the names its element may have ("mirorel:print", ...).</summary>
    internal sealed class DNj
    {
        private string name;
        private List<string> names = new List<string>();

        public DNj(string name, string name1, string name2, string name3, string[] more)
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
                if (Dou.J(known, tag))
                    return true;
            }
            return false;
        }

        /// <summary>The name the keyword has in element (as written there).</summary>
        public string A(Dra element)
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
    internal abstract class ScriptSection : Duh
    {
        protected Dra element;
        private string keywordName;

        protected ScriptSection(Dra element, DNj names)
        {
            this.element = element;
            this.keywordName = names.A(element);
        }

        public virtual void Ng(DNl context)
        {
            context.Cq(this.element.A);
            context.U(this);
            try
            {
                foreach (object child in this.element.R())
                {
                    Duh keyword = ((Dra)child).con;
                    if (keyword != null)
                        keyword.Ng(context);
                }
            }
            catch (sF ex)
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
        public void Nx(Dwt target)
        {
            foreach (object child in this.element.R())
            {
                Duh keyword = ((Dra)child).con;
                if (keyword != null)
                    keyword.Nx(target);
            }
        }
    }

    /// <summary>finally: runs after each row of a call (or after a render), whatever happened.</summary>
    internal sealed class Dla : ScriptSection
    {
        internal static DNj Descriptor = new DNj("finally", "mirorel:finally", "api:finally", "arc:finally", new string[0]);

        public Dla(Dra element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>first: runs before the first row of a call.</summary>
    internal sealed class DlI : ScriptSection
    {
        internal static DNj Descriptor = new DNj("first", "mirorel:first", "api:first", "arc:first", new string[0]);

        public DlI(Dra element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>last: runs after the last row of a call that made rows.</summary>
    internal sealed class DNe : ScriptSection
    {
        internal static DNj Descriptor = new DNj("last", "mirorel:last", "api:last", "arc:last", new string[0]);

        public DNe(Dra element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>else: runs when a call made no row.</summary>
    internal sealed class Dlu : ScriptSection
    {
        internal static DNj Descriptor = new DNj("else", "mirorel:else", "api:else", "arc:else", new string[0]);

        public Dlu(Dra element) : base(element, Descriptor)
        {
        }
    }

    /// <summary>
    /// catch: catches an error whose code its attribute "code" names ("*", the default, any; "x:*" codes beginning
    /// "x:"); its children run with the error's code and text in the item "_error".
    /// </summary>
    internal sealed class Duk : ScriptSection
    {
        internal static DNj Descriptor = new DNj("catch", "mirorel:catch", "api:catch", "arc:catch", new string[0]);

        private string code = "*";
        private sF exception;
        private bool caught;

        public Duk(Dra element) : base(element, Descriptor)
        {
            DPV attributes = element.j.Po();
            while (attributes.PF())
            {
                Drx attribute = (Drx)attributes.PN();
                if (Dou.J(attribute.E(), "code"))
                    this.code = attribute.J();
                else
                    throw new Dus(this.FN(), "Unknown attribute " + attribute.E() + ".", element);
            }
        }

        /// <summary>The error the section is offered next.</summary>
        public void NV(sF exception)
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
            return Dou.J(this.code, errorCode);
        }

        public override void Ng(DNl context)
        {
            this.caught = this.exception != null && this.Catches(this.exception.Code);
            if (!this.caught)
                return;
            Dlh error = context.d("_error");
            error.ts("code", this.exception.Code);
            error.ts("message", this.exception.Message);
            base.Ng(context);
        }
    }
}
