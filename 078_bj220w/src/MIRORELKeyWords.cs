using System;
using System.Xml.XPath;
using System.Windows.Forms;

namespace bj220w
{
    #region MIRORELUnsetKeyWord.cs
    /// <summary>
    /// Script keyword that removes an item, an attribute of an item, or a namespace declaration
    /// from the script's data.
    /// </summary>
    internal sealed class MIRORELUnsetKeyWord : NBF
    {
        private NXO item;
        private NXO attr;
        private NXO ns;
        private NIL query;
        private string keywordName = null;

        public MIRORELUnsetKeyWord(NIL query)
        {
            this.query = query;
            // The keyword name is taken from the query itself, so errors report whichever alias
            // the script used.
            keywordName = Keyword.K(query);

            KeyEnumerator iterator = this.query.caf.b();
            while (iterator.WD())
            {
                NIW arg = (NIW)iterator.Wq();
                string str = arg.K();
                string strArg = arg.i();
                // Each of item, attr and ns may appear once; a repeated argument replaces the
                // earlier one, and any other argument name fails at parse time.
                if (TextHelper.Q(str, "item"))
                {
                    item = new NXO(strArg, this.query);
                }
                else if (TextHelper.Q(str, "attr"))
                {
                    attr = new NXO(strArg, this.query);
                }
                else if (TextHelper.Q(str, "ns"))
                {
                    ns = new NXO(strArg, this.query);
                }
                else
                {
                    throw new NBs(Hq(), "Unknown attribute \"" + str + "\".", this.query);
                }
            }
        }

        public void AI(NLO context)
        {
            // The context is told the script position before running so that a failure is reported
            // against this keyword.
            context.pB(query.cal);
            context.r(this);
            try
            {
                Exec(this, context);
            }
            catch (uT ex)
            {
                context.h(this, ex);
                // The error is recorded with the context first, then rethrown unchanged to the
                // caller.
                throw;
            }
            finally
            {
                // Always runs, so the context's enter and exit calls stay paired even when Exec
                // throws.
                context.E(this);
            }
        }

        /// <summary>
        /// Order matters: the target item is chosen first, a dotted attr may then switch to another
        /// item, and only then is the namespace or attribute removed.
        /// </summary>
        public static void Exec(MIRORELUnsetKeyWord unset, NLO context)
        {
            NIF obj = null;

            string objStr = null;

            int num = 0; 
            if (unset.item != null)
            {
                obj = context.z(unset.item.m(context));
            }
            else
            {
                // Without an item argument the current item from the context is the target.
                obj = context.V();
            }
            if (unset.attr != null)
            {
                objStr = unset.attr.m(context);
                num = 0;
                // "a.b" is split at the first dot: item "a" is looked up and "b" is the attribute
                // name; "a.b.c" gives item "a" and attribute "b.c".
                if ((num = objStr.IndexOf('.')) != -1)
                {
                    obj = context.z(TextHelper.w(objStr, 0, num));
                    objStr = TextHelper.K(objStr, num + 1);
                }
            }
            if (unset.ns != null)
            {
                NgR objD = new NgR(unset.ns.m(context));
                if (objD != null)
                {
                    // Namespace removal applies to the target chosen above and does not stop the
                    // attribute or item removal below.
                    if (obj != null)
                    {
                        obj.cq(objD.P, objD.t);
                    }
                }
                else
                {
                    throw new NBs(unset.Hq(), "Invalid namespace declaration: " + unset.ns.m(context), unset.query);
                }
            }
            if (obj != null)
            {
                // An attribute name, when present, wins: only that attribute goes and the item
                // itself stays.
                if (objStr != null)
                {
                    obj.HR(objStr);
                }
                else if (unset.item != null)
                {
                    // Names starting with an underscore are refused, so such items can never be
                    // removed by this keyword.
                    if (unset.item.m(context).StartsWith("_"))
                    {
                        throw new NBs(unset.Hq(), "You cannot delete an item whose name start with _ :" + unset.item.m(context), unset.query);
                    }
                    context.h(unset.item.m(context));
                }
            }
        }

        public string Hq()
        {
            return keywordName;
        }

        /// <summary>
        /// Code generators of the ScriptKeywordWriter kind get a direct call to Exec; any other generator only gets
        /// the keyword name.
        /// </summary>
        public void AT(Ngj gen)
        {
            ScriptKeywordWriter vbGen = gen as ScriptKeywordWriter;
            if (vbGen != null)
            {
                WriteCode(vbGen);
            }
            else
            {
                gen.L(Hq());
            }
        }

        private void WriteCode(ScriptKeywordWriter g)
        {
            if (query != null)
            {
                g.h(query).E();
            }
            g.y("MIRORELUnsetKeyWord.Exec(");
            g.S("MIRORELUnsetKeyWord", Hq(), item, attr, ns).y(", ");
            g.r().y(")").X();
        }


        internal static NLE Keyword = new NLE("unset", "mirorel:unset", "api:unset", "arc:unset");
    }
    #endregion MIRORELUnsetKeyWord.cs
    #region MIRORELValidateKeyWord.cs
    /// <summary>
    /// Script keyword that checks a required setting is present and non-empty, and fails with a
    /// readable error otherwise.
    /// </summary>
    internal sealed class MIRORELValidateKeyWord : NBF
    {
        internal static NLE Keyword;
        protected internal NIL Query;
        private string keywordName = null;
        protected internal NXO Item = null;
        protected internal NXO Attr = null;
        protected internal NXO Code = null;
        protected internal NXO Description = null;

        static MIRORELValidateKeyWord()
        {
            Keyword = new NLE("validate", "mirorel:validate", "api:validate", "arc:validate", "assert");
        }

        public MIRORELValidateKeyWord(NIL query)
        {
            Query = query;
            keywordName = Keyword.K(query);
            KeyEnumerator iterator = Query.caf.b();
            while (iterator.WD())
            {
                NIW arg = (NIW)iterator.Wq();
                string str = arg.K();
                string strArg = arg.i();
                // Argument names are matched without case, and attr, desc and mes match as
                // prefixes, so "attribute" or "message" are accepted too.
                str = str.ToLower();
                if (str.Equals("item"))
                {
                    Item = new NXO(strArg, Query);
                }
                else if (str.StartsWith("attr"))
                {
                    Attr = new NXO(strArg, Query);
                }
                else if (str.Equals("code"))
                {
                    Code = new NXO(strArg, Query);
                }
                else if (str.StartsWith("desc") || str.StartsWith("mes"))
                {
                    Description = new NXO(strArg, Query);
                }
                else
                {
                    throw new NBs(Hq(), "Unknown attribute " + str + ".", Query);
                }
            }
            // At least one of item or attr is required, so a call with neither fails when the
            // script is parsed, not when it runs.
            if (Attr == null && Item == null)
            {
                throw new NBs(Hq(), "Attribute 'item' or 'attr' must be specified for " + Hq() + ".", Query);
            }
        }

        public void AI(NLO context)
        {
            context.pB(Query.cal);
            context.r(this);
            try
            {
                Exec(this, context);
            }
            catch (uT ex)
            {
                context.h(this, ex);
                throw;
            }
            finally
            {
                context.E(this);
            }
        }

        public static void Exec(MIRORELValidateKeyWord validate, NLO context)
        {
            bool flag = true;
            string text = "";
            string text2 = "";
            NIF obj = null;

            int num = 0;

            if (validate.Item != null)
            {
                text2 = validate.Item.m(context);
                obj = context.z(text2);
            }
            if (validate.Attr != null)
            {
                text = validate.Attr.m(context);
                // A dot in attr overrides any item argument: "a.b" checks attribute "b" of item
                // "a".
                if ((num = text.IndexOf('.')) >= 0)
                {
                    text2 = TextHelper.w(text, 0, num);
                    obj = context.z(text2);
                    text = TextHelper.K(text, num + 1);
                }
                else if (validate.Item == null)
                {
                    // With a plain attr and no item, the attribute is looked up on the item the
                    // context gives back.
                    obj = context.O();
                }
            }
            if (flag && obj == null)
            {
                flag = false;
            }
            // With no attribute name, only the existence of the item is checked.
            if (flag && !Ngu.F(text))
            {
                // The attribute must exist and have a non-empty value; an attribute that is
                // present but empty still fails.
                if (flag && obj.a(text) <= 0)
                {
                    flag = false;
                }
                if (flag)
                {
                    flag = !Ngu.F(obj.J(text));
                }
            }
            if (!flag)
            {
                string artifact = validate.Hq();
                if (validate.Code != null)
                {
                    // A code argument replaces the keyword name as the error's artifact.
                    artifact = validate.Code.m(context);
                }
                string message = "The ";
                // The default message names the attribute when one was given, else the item, for
                // example "The user setting is required."
                if (Ngu.F(text))
                {
                    message += text2;
                }
                else
                {
                    message += text;
                }
                message += " setting is required.";
                if (validate.Description != null)
                {
                    // A description argument replaces the default message entirely.
                    message = validate.Description.m(context);
                }
                throw new NBs(artifact, message, validate.Query);
            }
        }

        public string Hq()
        {
            return keywordName;
        }

        public void AT(Ngj gen)
        {
            ScriptKeywordWriter vbGen = gen as ScriptKeywordWriter;
            if (vbGen != null)
            {
                WriteCode(vbGen);
            }
            else
            {
                gen.L(Hq());
            }
        }

        private void WriteCode(ScriptKeywordWriter g)
        {
            if (Query != null)
            {
                g.h(Query).E();
            }
            g.y("MIRORELValidateKeyWord.Exec(");
            g.S("MIRORELValidateKeyWord", Hq(), Item, Attr, Code, Description).y(", ");
            g.r().y(")").X();
        }
    }
    #endregion MIRORELValidateKeyWord.cs
}
