/*
 * Holds one column's metadata in public fields, with paired getters and setters and a name/value
 * property bag. As an IComparer it sorts entries whose g is true before the others, then by
 * lower-cased name through oCm.Vo.
 */
using System.Collections;
using EvdeFen.Sql;

namespace ft220W
{
	internal class Eaa : IComparer
	{
		public bool g;

		public bool cnx;

		public bool l;

		public bool cny;

		public bool Q;

		public bool V;

		public string cnz = "";

		public string f = "";

		public string I = "";

		public string N = "";

		/// <summary>
		/// The type name defaults to "string" rather than empty, so unset columns still report a
		/// type.
		/// </summary>
		public string coa = "string";

		public string b = "";

		public string cob = "";

		public string coc = "";

		public string r = "";

		public string T = "";

		public string c = "";

		public string q = "";

		public string cod = "";

		/// <summary>
		/// -1 is the default until a caller assigns a value.
		/// </summary>
		public int coe = -1;

		private dQh properties = new dQh();

		public Eaa(string name)
		{
			N = name;
		}

		/// <summary>
		/// The arguments map as name to N, original to I, alias to cnz and path to f. That order
		/// differs from the field layout.
		/// </summary>
		public Eaa(string name, string original, string alias, string path)
		{
			N = name;
			f = path;
			cnz = alias;
			I = original;
		}

		public string P()
		{
			return T;
		}

		public bool B()
		{
			return g;
		}

		public bool F()
		{
			return cnx;
		}

		public bool E()
		{
			return l;
		}

		public string G()
		{
			return c;
		}

		public bool C()
		{
			return cny;
		}

		public string m()
		{
			return N;
		}

		public string i()
		{
			return cnz;
		}

		public void O(string value)
		{
			cnz = value;
		}

		public string t()
		{
			return f;
		}

		public void G(string value)
		{
			f = value;
		}

		public string O()
		{
			return I;
		}

		public void y(string value)
		{
			I = value;
		}

		public string A()
		{
			return coa;
		}

		public void E(string value)
		{
			coa = value;
		}

		public string D()
		{
			return b;
		}

		public bool H()
		{
			return V;
		}

		public string L()
		{
			return cob;
		}

		public string PY()
		{
			return coc;
		}

		public string PP()
		{
			return r;
		}

		public int PJ()
		{
			return coe;
		}

		public bool PU()
		{
			return Q;
		}

		public string Pq()
		{
			return q;
		}

		public string PB()
		{
			return cod;
		}

		public dQh Pw()
		{
			return properties;
		}

		public void v(dQh value)
		{
			properties = value;
		}

		/// <summary>
		/// Recreates the bag when it was set to null through v(dQh), so adding a pair never fails
		/// for that reason.
		/// </summary>
		public void v(string name, string value)
		{
			if (properties == null)
			{
				properties = new dQh();
			}
			properties.i(name, value);
		}

		/// <summary>
		/// Returns 0 for null or non-Eaa arguments, so such items compare equal to anything.
		/// Example: "b" with g true sorts before "a" with g false.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (x != null && y != null && x is Eaa && y is Eaa)
			{
				Eaa left = (Eaa)x;
				Eaa right = (Eaa)y;
				if (left.g && !right.g)
				{
					return -1;
				}
				if (!left.g && right.g)
				{
					return 1;
				}
				string leftName = left.m().ToLower();
				string rightName = right.m().ToLower();
				return oCm.Vo(leftName, rightName);
			}
			return 0;
		}
	}
}
