/*
 * Describes one column's metadata through mutable public fields with accessor methods and an
 * attribute map, and also serves as an IComparer for sorting such entries. The constructor fills
 * only the name, type and the two referenced-by values. The other fields keep their defaults, such
 * as V as "string" and M as -1, until code assigns them directly. Compare places entries whose q
 * flag is set ahead of the rest and orders entries within each group by lowercased name.
 */
using System;
using System.Collections;
using EvdeFen.Sql;


namespace rlo220g
{
	/// <summary>
	/// This is a helper class to assist in finanlizing and manipulating Metadata at runtime prior to server-side process wrap-up
	/// </summary>
	internal class ColumnMetadata : System.Collections.IComparer 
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

		public int M = -1;

		// attributes
		private ObjectMap attributeTable = new ObjectMap();




		public ColumnMetadata(string name, string type, string referencedByTable, string referencedByColumn)
		{
			this.cvd = name;
			this.cvc = referencedByColumn;
			this.cvb = referencedByTable;
			this.w = type;
		}

		public string T()
		{
			return B;
		}

		public bool k()
		{
			return q;
		}

		public bool j()
		{
			return G;
		}


		public bool m()
		{
			return i;
		}

		public string S()
		{
			return D;
		}

		public bool R()
		{
			return x;
		}

		public string U()
		{
			return cvd;
		}

		public string v()
		{
			return cvb;
		}

		public void j(string value)
		{
			cvb = value;
		}

		public string H()
		{
			return cvc;
		}

		public void v(string value)
		{
			cvc = value;
		}

		public string I()
		{
			return w;
		}

		public void Y(string value)
		{
			w = value;
		}

		public string P()
		{
			return V;
		}

		public string N()
		{
			return a;
		}

		public bool l()
		{
			return cve;
		}

		public string C()
		{
			return cvf;
		}

		public string F()
		{
			return cvg;
		}

		public string d()
		{
			return cvh;
		}

		public int OT()
		{
			return M;
		}

		public bool Ok()
		{
			return cva;
		}

		public string Oj()
		{
			return cvi;
		}

		public string Om()
		{
			return cvj;
		}

		public ObjectMap OS()
		{
			return attributeTable;
		}

		/// <summary>
		/// Adds a string attribute to the map, creating the map first if the field is null; OS()
		/// returns the same map object.
		/// </summary>
		public void j(string key, string val)
		{
			if (attributeTable == null)
			{
				attributeTable = new ObjectMap();
			}
			attributeTable.U(key, val);
		}

		/// <summary>
		/// Worked example: an entry with q true and name "Zeta" sorts before one with q false and
		/// name "alpha". Only when both share the same q value do the lowercased names decide the
		/// order, through xa.hn.
		/// </summary>
		public int Compare(object v1, object v2)
		{
			int outresult;

			if (v1 != null && v2 != null && v1 is ColumnMetadata && v2 is ColumnMetadata)
			{
				ColumnMetadata tempV1 = (ColumnMetadata) v1;
				ColumnMetadata tempV2 = (ColumnMetadata) v2;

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
				// Null arguments, or arguments that are not ColumnMetadata, compare as equal (0).
				outresult = 0;
			}

			return outresult;
		}

	}
}
