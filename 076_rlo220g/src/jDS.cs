/*
 * Holds one column's metadata and compares two such entries. The constructor fills the name, type
 * and referencing table and column. The other public fields are set directly and read back through
 * getters, and the attribute table collects extra key/value pairs. As an IComparer it puts entries
 * with q set ahead of those without it, and otherwise orders them by lower-cased name through
 * xa.hn.
 */
using System;
using System.Collections;
using EvdeFen.Sql;


namespace rlo220g
{
	/// <summary>
	/// This is a helper class to assist in finanlizing and manipulating Metadata at runtime prior to server-side process wrap-up
	/// </summary>
	internal class jDS : System.Collections.IComparer 
	{
		public bool q = false;

		public bool G = false;

		public bool i = false;

		public bool x = false;

		public bool cva = false;

		public string cvb = "";

		public string cvc = "";

		public string w = "";

		public string cvd = "";

		/// <summary>
		/// V is the only text field that starts as "string" rather than empty, and P returns it
		/// unchanged until something assigns V.
		/// </summary>
		public string V = "string";

		public string a = "";

		public bool cve = false;

		public string cvf = "";

		public string cvg = "";

		public string cvh = "";

		public string B = "";

		public string D = "";

		public string cvi = "";

		public string cvj = "";

		/// <summary>
		/// OT returns -1 until something assigns M.
		/// </summary>
		public int M = -1;

		// attributes
		private jrn attributeTable = new jrn();




		/// <summary>
		/// The parameter order differs from the field order: name goes to cvd, type to w,
		/// referencedByTable to cvb and referencedByColumn to cvc. No other field is touched.
		/// </summary>
		public jDS(string name, string type, string referencedByTable, string referencedByColumn)
		{
			this.cvd = name;
			this.cvc = referencedByColumn;
			this.cvb = referencedByTable;
			this.w = type;
		}

		public string T()
		{
			string @out = B;
			return @out;
		}

		public bool k()
		{
			bool @out = q;
			return @out;
		}

		public bool j()
		{
			bool @out = G;
			return @out;
		}


		public bool m()
		{
			bool @out = i;
			return @out;
		}

		public string S()
		{
			string @out = D;
			return @out;
		}

		public bool R()
		{
			bool @out = x;
			return @out;
		}

		public string U()
		{
			string @out = cvd;
			return @out;
		}

		public string v()
		{
			string @out = cvb;
			return @out;
		}

		public void j(string value)
		{
			cvb = value;
		}

		public string H()
		{
			string @out = cvc;
			return @out;
		}

		public void v(string value)
		{
			cvc = value;
		}

		public string I()
		{
			string @out = w;
			return @out;
		}

		public void Y(string value)
		{
			w = value;
		}

		public string P()
		{
			string @out = V;
			return @out;
		}

		public string N()
		{
			string @out = a;
			return @out;
		}

		public bool l()
		{
			bool @out = cve;
			return @out;
		}

		public string C()
		{
			string @out = cvf;
			return @out;
		}

		public string F()
		{
			string @out = cvg;
			return @out;
		}

		public string d()
		{
			string @out = cvh;
			return @out;
		}

		public int OT()
		{
			int @out = M;
			return @out;
		}

		public bool Ok()
		{
			bool @out = cva;
			return @out;
		}

		public string Oj()
		{
			string @out = cvi;
			return @out;
		}

		public string Om()
		{
			string @out = cvj;
			return @out;
		}

		public jrn OS()
		{
			jrn @out = attributeTable;
			return @out;
		}

		/// <summary>
		/// The table is rebuilt if it is null, so this never writes to a missing table. OS hands
		/// out this same object, so callers of OS see these additions.
		/// </summary>
		public void j(string key, string val)
		{
			if (attributeTable == null)
			{
				attributeTable = new jrn();
			}
			attributeTable.U(key, val);
		}

		/// <summary>
		/// q decides first: an entry with q true against one with q false gives -1, and the reverse
		/// gives 1. When both have the same q, the names are lower-cased before xa.hn compares
		/// them, so "Zip" and "zip" compare as the same text.
		/// </summary>
		public int Compare(object v1, object v2)
		{
			int outresult;

			if (v1 != null && v2 != null && v1 is jDS && v2 is jDS)
			{
				jDS tempV1 = (jDS) v1;
				jDS tempV2 = (jDS) v2;

				if(tempV1.q && !tempV2.q)
				{
					  outresult = -1;
				}
				else
				{
				 if(!tempV1.q && tempV2.q)
				 {
					outresult = 1;
				 }
				 else
				 {
					string name1 = tempV1.U().ToLower();

					string name2 = tempV2.U().ToLower();
					outresult = xa.hn(name1, name2);
				 }
				}

			}
			else
			{
				// A null or non-jDS argument on either side gives 0, so such values are ranked as
				// equal.
				outresult = 0;
			}

			return outresult;
		}

	}
}
