/*
 * Parses and evaluates a check condition element. The constructor maps the attr, item, action and
 * value attributes onto fields and rejects any other name. It also requires exactly one of attr
 * and value. When there is no value expression, Evaluate falls back to the base TNo.t test in
 * "hasvalue" mode; otherwise it treats the evaluated text as a boolean. oM writes the same test as
 * a MIRORELCheckKeyWord.Exec call.
 */
namespace ft220W
{
    using System;

    internal sealed class CheckKeyword : TNo
    {
        private string keywordName;
        private Tsk valueExpression;

        static CheckKeyword()
        {
            Keyword = new TNm("check", "mirorel:check", "api:check", "arc:check", System.Array.Empty<string>());
        }

        public CheckKeyword(TXs element)
        {
            this.eci = element;
            this.keywordName = Keyword.A(element);
            base.g = null;
            dQw attributes = this.eci.ebl.A();
            while (attributes.VI())
            {
                ScriptAttribute attribute = (ScriptAttribute)attributes.eZ();
                string name = attribute.GetName();
                string value = attribute.GetValue();
                // A repeated attribute overwrites the earlier one, because each match simply
                // reassigns its field.
                if (dEU.R(name, "attr"))
                {
                    this.M = new Tsk(value, this.eci);
                }
                else if (dEU.R(name, "item"))
                {
                    this.E = new Tsk(value, this.eci);
                }
                else if (dEU.R(name, "action"))
                {
                    this.u = value;
                }
                else if (dEU.R(name, "value"))
                {
                    this.valueExpression = new Tsk(value, this.eci);
                }
                else
                {
                    throw new ScriptException(this.keywordName, "Unknown attribute " + name + ".", this.eci);
                }
            }

            // The mode is set to "hasvalue" after parsing, whatever attributes were given.
            this.a = "hasvalue";
            // Giving neither attr nor value is an error, and so is giving both.
            if (this.M == null && this.valueExpression == null)
            {
                throw new ScriptException(this.keywordName, "Attribute 'attr' or 'value' must be specified for " + this.keywordName + ".", this.eci);
            }

            if (this.valueExpression != null && this.M != null)
            {
                throw new ScriptException(this.keywordName, "If 'value' is specified 'attr' may not be specfied in " + this.keywordName + ".", this.eci);
            }
        }

        protected internal override bool od(TNv context)
        {
            return Evaluate(this, context);
        }

        public static bool Evaluate(CheckKeyword keyword, TNv context)
        {
            if (keyword.valueExpression == null)
            {
                // Without a value expression the attribute/item check of the base class decides.
                return TNo.t(keyword, context);
            }

            // Any text except null, the empty string or text matching "false" counts as true, so
            // "0" and "no" both yield true.
            string text = keyword.valueExpression.G(context);
            return text != null && !text.Equals("") && !dEU.R(text, "false");
        }

        public override string eg()
        {
            return this.keywordName;
        }

        protected internal override void oM(Tlp writer)
        {
            // Passes every parsed setting, including unset ones, to the generated Exec call,
            // followed by P() and the opening brace of the if body.
            writer.O("if (MIRORELCheckKeyWord.Exec(");
            writer.A("MIRORELCheckKeyWord", new object[]
            {
                this.eg(),
                this.E,
                this.M,
                this.a,
                base.Y,
                this.F,
                this.u,
                this.valueExpression
            }).O(", ");
            writer.P().O(")) {").i().s();
        }

        internal static TNm Keyword;
    }
}
