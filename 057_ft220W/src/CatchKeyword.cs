/*
 * Represents a catch element in a script tree and runs or emits its handling logic. The
 * constructor accepts the element only under one of four allowed parent kinds and reads a single
 * optional "code" attribute, which defaults to "*". SetException stores the error, and a later oY
 * call passes it to Handle. Handle compares the error's code with the evaluated code, fills a
 * shared error item and reports a match. On a match, oY runs the child nodes and then Cleanup. og
 * instead writes generated code that repeats the same match, run and cleanup sequence.
 */
namespace ft220W
{
    using System;

    internal sealed class CatchKeyword : TNN
    {
        /// <summary>
        /// Returned by eg and used in error messages and in plain output.
        /// </summary>
        private string keywordName;
        private Tsk codeExpression;
        /// <summary>
        /// Reset to false by SetException and then set from Handle's result in oY.
        /// </summary>
        private bool caught;
        /// <summary>
        /// Cached result of evaluating codeExpression, reused until the expression's O() reports
        /// true.
        /// </summary>
        private string codeValue;
        /// <summary>
        /// Created on the first match and reused by later matches, so its fields are overwritten
        /// each time.
        /// </summary>
        private TNC errorItem;
        private string errorItemName;
        private ENT exception;
        private TXs element;

        static CatchKeyword()
        {
            Keyword = new TNm("catch", "mirorel:catch", "api:catch", "arc:catch", System.Array.Empty<string>());
        }

        public CatchKeyword(TXs element)
        {
            this.element = element;
            this.keywordName = Keyword.A(element);
            this.caught = false;
            TNg.Q(this.element.n());
            // Construction fails unless the parent's W() value is accepted by one of the four
            // listed sets.
            if (!CallKeyword.E.P(this.element.n().W()) && !Tga.y.P(this.element.n().W()) && !RenderKeyword.I.P(this.element.n().W()) && !ScriptKeyword.efi.P(this.element.n().W()))
            {
                throw new ScriptException(this.eg(), this.eg() + " is not allowed as a child of " + this.element.n().k() + ".", this.element);
            }

            // "*" is the code used when no code attribute is given; any other attribute name fails
            // construction.
            this.codeExpression = new Tsk("*", this.element);
            dQw attributes = this.element.ebl.A();
            while (attributes.VI())
            {
                ScriptAttribute attribute = (ScriptAttribute)attributes.eZ();
                string name = attribute.GetName();
                string value = attribute.GetValue();
                if (name.Equals("code"))
                {
                    this.codeExpression = new Tsk(value, this.element);
                }
                else
                {
                    throw new ScriptException(this.eg(), "Unknown attribute " + name + ".", this.element);
                }
            }
        }

        public bool IsCaught()
        {
            return this.caught;
        }

        public void oY(TNv context)
        {
            context.GN(this.element.ebo);
            context.D(this);
            // The finally block ensures context.C runs on every exit, including the early return
            // when no exception was set.
            try
            {
                if (this.exception == null)
                {
                    // Without a stored exception nothing runs and caught stays false.
                    return;
                }

                this.caught = Handle(this, this.exception, context);
                if (this.caught)
                {
                    try
                    {
                        dQw children = this.element.O().A();
                        while (children.VI())
                        {
                            TNN child = (TNN)((TXs)children.eZ()).q;
                            if (child != null)
                            {
                                child.oY(context);
                            }
                        }
                    }
                    finally
                    {
                        // Cleanup runs even when a child throws, so the error item is released
                        // before the exception propagates.
                        Cleanup(this, context);
                    }
                }

                return;
            }
            catch (ENT error)
            {
                // The failure is reported to the context and then rethrown unchanged.
                context.y((TNN)this, error);
                throw;
            }
            finally
            {
                context.C((TNN)this);
            }
        }

        public static bool Handle(CatchKeyword keyword, ENT error, TNv context)
        {
            if (error == null)
            {
                return false;
            }

            if (keyword.codeExpression.O() || keyword.codeValue == null)
            {
                keyword.codeValue = keyword.codeExpression.G(context);
            }

            // Only the code comparison decides whether this catch handles the error; every other
            // case returns false and leaves the context untouched.
            if (Tls.lI(error.u(), keyword.codeValue))
            {
                string message = error.F();
                string stackTrace = Tls.TQ(error);
                System.Exception inner = error;
                // For an error with one inner exception, the text becomes the outer trace, a
                // newline, "InnerException: " with the inner message, another newline, then the
                // inner trace.
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                    stackTrace += System.Environment.NewLine;
                    stackTrace = stackTrace + "InnerException: " + inner.Message + System.Environment.NewLine;
                    stackTrace += Tls.TQ(inner);
                }

                // Captured before the error item is pushed, so the item can be linked back to it.
                TNC currentItem = context.C();
                if (keyword.errorItem == null || keyword.errorItemName == null)
                {
                    keyword.errorItemName = context.GM("_error");
                    keyword.errorItem = context.x(keyword.errorItemName);
                }

                // The same message is stored under both _description and _message.
                keyword.errorItem.YY("_description", message);
                keyword.errorItem.YY("_message", message);
                keyword.errorItem.YY("_code", error.u());
                keyword.errorItem.YY("_details", error.B());
                keyword.errorItem.YY("_stacktrace", stackTrace);
                keyword.errorItem.oe(currentItem);
                context.GT(keyword.errorItem);
                return true;
            }

            return false;
        }

        public static void Cleanup(CatchKeyword keyword, TNv context)
        {
            // Cleanup assumes errorItem exists, so it is only valid after Handle has returned
            // true.
            context.QQ();
            keyword.errorItem.op(null);
            keyword.errorItem.A();
        }

        public void SetException(ENT error)
        {
            this.caught = false;
            this.exception = error;
        }

        public string eg()
        {
            return this.keywordName;
        }

        public void og(TlC writer)
        {
            // Only Tlp writers get generated code; any other writer receives just the keyword
            // name.
            if ((object)writer is Tlp)
            {
                this.WriteCode((Tlp)(object)writer);
                return;
            }

            writer.E(this.eg());
        }

        private void WriteCode(Tlp writer)
        {
            if (this.element != null)
            {
                writer.y(this.element).i();
            }

            string variableName = writer.R("MIRORELCatchKeyWord", new object[]
            {
                this.eg(),
                this.codeExpression
            });
            // The emitted guard tests the caughtEx flag first, and the block sets that flag, so a
            // later block guarded by the same flag is skipped.
            writer.v();
            ((TlC)writer).A("if (!" + writer.x("caughtEx") + " && MIRORELCatchKeyWord.Exec({0}, {1}, {2})) ", new string[]
            {
                variableName,
                writer.x("exr"),
                writer.n()
            }).O("{").i().s();
            writer.O(writer.x("caughtEx")).O(" = true").v();
            writer.O("try {").i().s();
            dQw children = this.element.O().A();
            while (children.VI())
            {
                TNN child = (TNN)((TXs)children.eZ()).q;
                if (child != null)
                {
                    child.og(writer);
                }
            }

            writer.L().O("} finally {").i().s();
            ((TlC)writer).A("MIRORELCatchKeyWord.Cleanup({0}, {1})", new string[]
            {
                variableName,
                writer.n()
            }).v();
            // The first brace closes the emitted try/finally and the second closes the if block.
            writer.L().O("}").i();
            writer.L().O("}").i();
        }

        internal static TNm Keyword;
    }
}
