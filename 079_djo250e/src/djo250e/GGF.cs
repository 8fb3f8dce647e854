using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class GGF : KA
    {

        internal bool lastPushedElement = false;
        internal bool keyseen = true;
        internal QxM<string, string> elementvalued = new QxM<string, string>();

        public GGF(QOP config) : base(config){}        
        
        public override void YG(jjh<string> _h)
		{
			base.YG(_h);
			if (_h.Yn() == 0)
			{
				((GF)this).x.Clear();
                lastPushedElement = true;
			}
		}

        public override void Tr(string s)
        {
            if (((GO)this).a != null)
                return;

            try
            {
                if (lastPushedElement)
                {
                    if (((GF)this).u == GO.V && s.Equals("json"))
                    {
                        akp.d("/json");
                        if (!((GF)this).x.Contains("/json"))
                            ((GF)this).x.Add("/json");
                        keyseen = false;
                    }
                    else if (keyseen && s.Equals("json"))
                    {
                        akp.d("/json");
                    }
                    else if (s.Equals("{"))
                    {
                        int prekey = ala.r() - 2;
                        if (ala.Ps(prekey).Equals("["))
                        {
                            if (keyseen)
                            {
                                akp.RR();
                                pushElementValues();
                            }
                            if (!(ama == 0 && akp.i()))
                            {
                                string targetXpath = aks.ToString();
                                if (!((GF)this).x.Contains(targetXpath))
                                    ((GF)this).x.Add(targetXpath);
                            }
                            keyseen = false;
                        }
                    }
                }

                base.Tr(s);
            }
            catch (System.Exception e)
            {
                ((GO)this).a = e;
            }
        }

        protected internal override void YQ(String _s)
        {
            if (lastPushedElement && keyseen && (((GF)this).j != null))
            {
                String path = aks.ToString();
                if (((GF)this).Y && ake.ContainsKey(path))
                {
                    elementvalued.w(path, ((GF)this).j);
                }
                else if (akf)
                {
                    if (akp.i())
                        elementvalued.w(path, ((GF)this).j);
                }
            }

            base.YQ(_s);
        }

        private void pushElementValues()
        {
            QzQ valueenum = elementvalued.P();
            while (valueenum.Uh())
            {
                String parentPath = (String)valueenum.UG();

                if (((GF)this).Y && ake.ContainsKey(parentPath))
                    akp.N(parentPath, (String)ake.x(parentPath), elementvalued.N(parentPath));
                else
                        akp.u(parentPath, elementvalued.N(parentPath));
            }
            elementvalued.Clear();
        }

        public String N(String _ParentName)
        {
            if (akp.R().ContainsKey(_ParentName))
            {
                
                QMM _parentStack = akp.w();
                if (_parentStack.y() > 0)
                {
                    int index = (int)akp.R().x(_ParentName);
                    if (index < _parentStack.y())
                    {
                        if (_parentStack.S(index) is QMM)
                        {
                            return (String)((QMM)_parentStack.S(index)).S(0);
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
