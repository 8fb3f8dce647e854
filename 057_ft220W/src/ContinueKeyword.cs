/*
 * Implements the continue keyword, which takes no attributes. Running it always throws a
 * LoopControlException tied to its element, leaving the handling to whatever runs it. Generated
 * code instead throws MIRORELContinueException.
 */
namespace ft220W
{
    using System;

    internal sealed class ContinueKeyword : TNN
    {
        private string keywordName;
        private TXs element;

        static ContinueKeyword()
        {
            Keyword = new TNm("continue", "mirorel:continue", "api:continue", "arc:continue", System.Array.Empty<string>());
        }
        public ContinueKeyword(TXs element)
        {
            this.element = element;
            this.keywordName = Keyword.A(element);
            // A null attribute list is treated the same as an empty one.
            if (element.ebl != null && element.ebl.B() != 0)
            {
                throw new ScriptException(this.eg(), this.eg() + " should not have any attributes.", this.element);
            }
        }

        public void oY(TNv context)
        {
            context.GN(this.element.ebo);
            // The C call in finally keeps D and C balanced even though the body always throws.
            context.D(this);
            try
            {
                throw new LoopControlException(this.element);
            }
            finally
            {
                context.C((TNN)this);
            }
        }

        public string eg()
        {
            return this.keywordName;
        }

        public void og(TlC writer)
        {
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

            writer.O("throw new MIRORELContinueException(null)").v();
        }

        internal static TNm Keyword;
    }
}
