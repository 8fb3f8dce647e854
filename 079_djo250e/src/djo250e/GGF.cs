/*
 * A KA-derived JSON parser that GGV configures for non-row formats. After YG receives an empty
 * repeat-element list, its Tr and YQ overrides do extra bookkeeping. Tr records "/json" and the
 * path of each object opened inside an array into x. YQ buffers element values in elementvalued
 * until Tr flushes them to akp at the first such object. A failure in Tr is kept in field a, after
 * which all later tokens are ignored. N reads a parent value back from akp.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class GGF : KA
    {

        /// <summary>
        /// Gates all extra work in Tr and YQ. It turns true only when YG receives an empty list and
        /// is never cleared here.
        /// </summary>
        internal bool lastPushedElement = false;
        /// <summary>
        /// True until the "/json" root or the first '{' following '[' is handled. While true, YQ
        /// buffers values.
        /// </summary>
        internal bool keyseen = true;
        /// <summary>
        /// Maps element path to value, waiting to be pushed to akp by pushElementValues.
        /// </summary>
        internal QxM<string, string> elementvalued = new QxM<string, string>();

        public GGF(OperationContext config) : base(config){}        
        
        /// <summary>
        /// The base runs first. An empty list clears x, so only paths discovered during parsing end
        /// up in it.
        /// </summary>
        public override void YG(jjh<string> _h)
		{
			base.YG(_h);
			if (_h.Yn() == 0)
			{
				((JsonDocumentParser)this).x.Clear();
                lastPushedElement = true;
			}
		}

        public override void Tr(string s)
        {
            // After a failure, tokens are silently dropped so the stored exception is the one
            // reported.
            if (((DocumentReaderBase)this).a != null)
                return;

            try
            {
                if (lastPushedElement)
                {
                    // The root "json" token registers "/json" in x once, even if the token
                    // repeats.
                    if (((JsonDocumentParser)this).u == DocumentReaderBase.V && s.Equals("json"))
                    {
                        akp.d("/json");
                        if (!((JsonDocumentParser)this).x.Contains("/json"))
                            ((JsonDocumentParser)this).x.Add("/json");
                        keyseen = false;
                    }
                    else if (keyseen && s.Equals("json"))
                    {
                        akp.d("/json");
                    }
                    else if (s.Equals("{"))
                    {
                        // Looks two entries back in ala. A '[' there means this '{' opens an
                        // object inside an array.
                        int prekey = ala.r() - 2;
                        if (ala.Ps(prekey).Equals("["))
                        {
                            // Only for the first such object, akp.RR runs and the values buffered
                            // so far are flushed.
                            if (keyseen)
                            {
                                akp.RR();
                                pushElementValues();
                            }
                            // The path is added to x once, except when ama is 0 and akp.i() holds.
                            if (!(ama == 0 && akp.i()))
                            {
                                string targetXpath = aks.ToString();
                                if (!((JsonDocumentParser)this).x.Contains(targetXpath))
                                    ((JsonDocumentParser)this).x.Add(targetXpath);
                            }
                            keyseen = false;
                        }
                    }
                }

                // The base parser handles every token after the bookkeeping, including
                // dropped-gate cases.
                base.Tr(s);
            }
            catch (System.Exception e)
            {
                ((DocumentReaderBase)this).a = e;
            }
        }

        protected internal override void YQ(String _s)
        {
            // Values are only buffered when j is non-null. They are keyed by the current aks path,
            // either for paths found in ake when Y holds, or when akf and akp.i() hold.
            if (lastPushedElement && keyseen && (((JsonDocumentParser)this).j != null))
            {
                String path = aks.ToString();
                if (((JsonDocumentParser)this).Y && ake.ContainsKey(path))
                {
                    elementvalued.w(path, ((JsonDocumentParser)this).j);
                }
                else if (akf)
                {
                    if (akp.i())
                        elementvalued.w(path, ((JsonDocumentParser)this).j);
                }
            }

            base.YQ(_s);
        }

        /// <summary>
        /// Paths mapped in ake, when Y holds, are sent with their mapped name through akp.N, and
        /// others go through akp.u. The buffer is cleared afterwards so each value is pushed once.
        /// </summary>
        private void pushElementValues()
        {
            QzQ valueenum = elementvalued.P();
            while (valueenum.Uh())
            {
                String parentPath = (String)valueenum.UG();

                if (((JsonDocumentParser)this).Y && ake.ContainsKey(parentPath))
                    akp.N(parentPath, (String)ake.x(parentPath), elementvalued.N(parentPath));
                else
                        akp.u(parentPath, elementvalued.N(parentPath));
            }
            elementvalued.Clear();
        }

        /// <summary>
        /// Returns null when the name is unknown to akp.R(), the stack is empty or the stored index
        /// is out of range. A nested ValueList yields its first item.
        /// </summary>
        public String N(String _ParentName)
        {
            if (akp.R().ContainsKey(_ParentName))
            {
                
                ValueList _parentStack = akp.w();
                if (_parentStack.y() > 0)
                {
                    int index = (int)akp.R().x(_ParentName);
                    if (index < _parentStack.y())
                    {
                        if (_parentStack.S(index) is ValueList)
                        {
                            return (String)((ValueList)_parentStack.S(index)).S(0);
                        }
                        else
                        {
                            return (String)_parentStack.S(index);
                        }

                    }
                }
            }
            return null;
        }
    }
}
