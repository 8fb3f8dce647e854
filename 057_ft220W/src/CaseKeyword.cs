namespace ft220W
{
    #region Using Directives
    using System;
    #endregion
    
    /// <summary>
    /// Case keyword: it holds a value and a match mode, and it is only valid inside a parent that
    /// passes the containment check.
    /// </summary>
    internal sealed class CaseKeyword : TNN
    {
    	#region Protected Instance Parts
    	internal static TNm r = new TNm("case" , "mirorel:case" , "api:case" , "arc:case" ); 
    	private string keywordName; 
    	private System.Text.RegularExpressions.Regex pattern;
    	private Tsk valueExpr; 
    	/// <summary>
    	/// Match mode: 0 is exact, 1 is glob, 2 is regex. Mode 0 is the default when "match" is not
    	/// given.
    	/// </summary>
    	private int matchMode;
    	private TXs node;
    	#endregion

        public CaseKeyword(TXs source)
        {
            this.node = source;
            this.keywordName = CaseKeyword.r.A(source);
            matchMode = 0;
            TNg.Q(this.node.n());
            if (!SelectKeyword.g.P(this.node.n().W()))
            {
                throw new TXk(eg(), eg() + " cannot be within " + this.node.n().k() + ".", this.node);
            }
            int index = 0;
            dQw attrs = this.node.ebl.A();
            while (attrs.VI())
            {
                TXl attr = (TXl)attrs.eZ();
                string attrName = attr.Q();
                string attrValue = attr.F();
                // Attribute names are compared case-sensitively, so "Value" counts as an unknown
                // attribute.
                if (attrName.Equals("value"))
                {
                    valueExpr = new Tsk(attrValue, this.node);
                }
                else if (attrName.Equals("match"))
                {
                    if (attrValue.Equals("exact"))
                    {
                        matchMode = 0;
                    }
                    else if (attrValue.Equals("glob"))
                    {
                        matchMode = 1;
                    }
                    else if (attrValue.Equals("regex"))
                    {
                        matchMode = 2;
                    }
                    else
                    {
                        throw new TXk(eg(), "The attribute match can only take the values exact, glob and regex.", this.node);
                    }
                }
                else
                {
                    throw new TXk(eg(), "Unknown attribute " + attrName + ".", this.node);
                }
                index++;
            }
            if (valueExpr == null)
            {
                throw new TXk(eg(), "Attribute value must be specified.", this.node);
            }
            CompilePattern();
        }
        
        /// <summary>
        /// A literal regex is compiled once at parse time so that a bad pattern fails early. An
        /// expression pattern is compiled when matching.
        /// </summary>
        private void CompilePattern()
        {
            if (matchMode == 2 && !valueExpr.O())
            {
                try
                {
                    this.pattern = new System.Text.RegularExpressions.Regex(valueExpr.G(null));
                }
                catch (ENT ex)
                {
                    throw new TXk(eg(), ex.F(), this.node);
                }
            }
        }
        
        public void oY(TNv context)
        {
            context.GN(this.node.ebo);
            context.D(this);
            try
            {
                dQw children = this.node.O().A();
                while (children.VI())
                {
                    TNN child = (TNN)((TXs)children.eZ()).q;
                    if (child != null)
                    {
                        child.oY(context);
                    }
                }
            }
            catch (ENT ex)
            {
                context.y(this, ex);
                throw;
            }
            finally
            {
                context.C(this);
            }
        }
        
        /// <summary>
        /// Returns false for an unknown mode. Exact mode is case-sensitive and throws if the text
        /// is null. An expression regex is rebuilt on every call, because its value can change with
        /// the context.
        /// </summary>
        public bool W(string text, TNv context)
        {
            switch (matchMode)
            {
                default:
                    {
                        return false;
                    }
                case 0:
                    {
                        if (text.Equals(valueExpr.G(context)))
                        {
                            return true;
                        }
                        return false;
                    }
                case 1:
                    {
                        return oCl.k(text, valueExpr.G(context));
                    }
                case 2:
                    {
                        if (valueExpr.O() || this.pattern == null)
                        {
                            this.pattern = new System.Text.RegularExpressions.Regex(valueExpr.G(context));
                        }
                        return this.pattern.Match(text).Success;
                    }
            }
        }
        
        public string eg()
        {
            return this.keywordName;
        }
        
        public void og(TlC writer)
        {
            if (writer is Tlp)
                CompileStandalone((Tlp) writer);
            else
                writer.E(eg());
        }
        
        /// <summary>
        /// A case is only code-generated through its enclosing select keyword, so generating it on
        /// its own always throws.
        /// </summary>
        private void CompileStandalone(Tlp writer)
        {
            throw new ENT(TNm.O(eg(), "compile"), "MIRORELCaseKeyWord only should be compiled via MIRORELSelectKeyWord.");
        }
        
        /// <summary>
        /// Used by the enclosing select keyword. It emits an if block for this case, and when
        /// matchedVar is given, sets it to true once the children have run.
        /// </summary>
        public void H(TlC writer, string valueVar, string matchedVar)
        {
            if (writer is Tlp)
                CompileCase((Tlp) writer, valueVar, matchedVar);
            else
                writer.E(eg());
        }
        
        private void CompileCase(Tlp writer, string valueVar, string matchedVar)
        {
            writer.R(eg()).i();
            writer.O("if (");
            writer.A("MIRORELCaseKeyWord", eg(), matchMode, valueExpr).A(".matches({0}, {1})) ", valueVar, writer.n()).O("{").i().s();
            dQw children = this.node.O().A();
            while (children.VI())
            {
                TNN child = (TNN)((TXs)children.eZ()).q;
                if (child != null)
                {
                    child.og(writer);
                }
            }
            if (matchedVar != null)
            {
                writer.A("{0} = true", matchedVar).v();
            }
            writer.L().O("}").i();
        }
    }
}
