/*
 * Carries one column's string and flag settings and derives G, a lower-cased base name, from D, E
 * and h. j computes G in place. M copies every field except G onto another instance, then sets G
 * on this instance by the same rules.
 */
using System;

namespace dno220X
{
	internal sealed class BBK
	{
		public string D = "";
		public string E = "";
		public string T = "";
		public string m = "";
		public string P = "";
		public string i = "";
		public string S = "";
		public string l = "";
		public string h = "";
		public string K = "";
		public string U = "";
		public string W = "";
		public string Y = "";
		public string q = "";
		public string o = "";
		public string C = "";
		public string G = "";
		public bool cuu = false;
		public bool cuv = true;
		public bool O = false;
		public bool cuw = false;
		public bool L = false;
		public bool cux = false;
		public bool cuy = true;

		public void j()
		{
			string text = D;
			// First case: D ends with "_name", and either h is one of the four special types or E
			// ends with ",name". G drops the part after the last underscore, so "Vendor_name"
			// becomes "vendor".
			bool flag = !h.Equals("_multipleSelect") && !h.Equals("_document") && !h.Equals("_image") && !h.Equals("_listRecord") && !E.EndsWith(",name") || !D.EndsWith("_name");
			if (!flag)
			{
				G = text.ToLower().Substring(0, text.LastIndexOf('_'));
			}
			else
			{
				// Second case: D has an underscore after position 0 and E has a dot after position
				// 0, or h is a special type and D has any underscore. The part after the last
				// underscore is cut again, so D "Entity_id" with E "a.b" gives "entity". Otherwise
				// G is all of D lower-cased.
				flag = (D.IndexOf('_') <= 0 || E.IndexOf('.') <= 0) && (!h.Equals("_multipleSelect") && !h.Equals("_document") && !h.Equals("_image") && !h.Equals("_listRecord") || !(D.IndexOf('_') > -1));
				if (!flag)
				{
					G = text.ToLower().Substring(0, text.LastIndexOf('_'));
				}
				else
				{
					G = D.ToLower();
				}
			}
		}

		public void M(BBK target)
		{
			target.D = D;
			target.W = W;
			target.T = T;
			target.Y = Y;
			target.q = q;
			target.E = E;
			target.m = m;
			target.P = P;
			target.i = i;
			target.S = S;
			target.l = l;
			target.h = h;
			target.K = K;
			target.U = U;
			target.o = o;
			target.cuv = cuv;
			target.O = O;
			target.cuw = cuw;
			target.L = L;
			target.cux = cux;
			target.cuy = cuy;
			target.cuu = cuu;
			target.C = C;
			// The target's fields now equal this instance's, so these checks give the same result
			// as j.
			string text = target.D;
			bool flag = !target.h.Equals("_multipleSelect") && !target.h.Equals("_document") && !target.h.Equals("_image") && !target.h.Equals("_listRecord") && !target.E.EndsWith(",name") || !target.D.EndsWith("_name");
			if (!flag)
			{
				G = text.ToLower().Substring(0, text.LastIndexOf('_'));
			}
			else
			{
				flag = (D.IndexOf('_') <= 0 || E.IndexOf('.') <= 0) && (!h.Equals("_multipleSelect") && !h.Equals("_document") && !h.Equals("_image") && !h.Equals("_listRecord") || !(D.IndexOf('_') > -1));
				if (!flag)
				{
					G = text.ToLower().Substring(0, text.LastIndexOf('_'));
				}
				else
				{
					G = D.ToLower();
				}
			}
		}
	}
}
