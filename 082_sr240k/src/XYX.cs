/*
 * A group node that takes its display name from its first child and writes itself as a "loop"
 * element with name, minOccurs and maxOccurs attributes.
 */
namespace sr240k
{
	internal sealed class XYX : XqY
	{
		public XYX()
		{
			O(2);
		}

		public override string VVF()
		{
			string name;
			// OO(0) decides where the name comes from; if it is false and b() is zero, the name is
			// empty.
			if (OO(0))
			{
				name = z(0).VVF();
			}
			else
			{
				if (b() > 0)
				{
					name = C(0).VVF();
				}
				else
				{
					name = "";
				}
			}
			return name;
		}

		public override string ToString()
		{
			string text;
			text = "{ " + VVF() + "[" + e() + "," + P() + "] }";
			return text;
		}

		public override ArM VVB()
		{
			ASr attributes = new ASr();
			attributes.Add(AZK.w("name", J()));
			attributes.Add(AZK.v("minOccurs", e()));
			attributes.Add(AZK.v("maxOccurs", P()));
			ArM node = AZK.n("loop", attributes, "");
			OU(node);
			ArM result = node;
			return result;
		}
	}
}
