/*
 * Generic tree node holding a kind, name, text value, value type, children, parent link and key
 * quote character. H writes the value according to its value type. The constructor copies each
 * supplied child through the abstract Mw, so a passed child list is not stored itself.
 */
using System;

namespace ft220W
{
	internal abstract class JsonNodeBase<TNode>
	{
		/// <summary>
		/// Node kinds run from 100 (cvs, e, v) up to the excluded bound cvt. Value types run from 0
		/// to 6, all taken from JsonNodeKinds.
		/// </summary>
		public static int cvs = JsonNodeKinds.I;

		public static int e = JsonNodeKinds.W;

		public static int v = JsonNodeKinds.y;

		public static int cvt = JsonNodeKinds.b;

		public static int p = JsonNodeKinds.o;

		public static int cvu = JsonNodeKinds.h;

		public static int a = JsonNodeKinds.c;

		public static int cvv = JsonNodeKinds.m;

		public static int o = JsonNodeKinds.j;

		public static int cvw = JsonNodeKinds.E;

		public static int y = JsonNodeKinds.g;

		private int nodeType;

		private string name;

		private string value;

		private int valueType;

		private dQT<TNode> children;

		protected internal char quoteChar = '"';

		private TNode parent;

		public JsonNodeBase()
			: this(cvs, null, null, p)
		{
		}

		public JsonNodeBase(int type, string nodeName, string nodeValue, int nodeValueType)
			: this(type, nodeName, nodeValue, nodeValueType, null)
		{
		}

		/// <summary>
		/// Mw is called here on a node whose derived constructor body has not run yet, so an
		/// override must not depend on state set there.
		/// </summary>
		public JsonNodeBase(int type, string nodeName, string nodeValue, int nodeValueType, dQT<TNode> nodeChildren)
		{
			A(type);
			t(nodeName);
			F(nodeValue);
			s(nodeValueType);
			if (nodeChildren != null)
			{
				children = new dQT<TNode>(nodeChildren.x());
				for (int index = 0; index < nodeChildren.x(); index++)
				{
					TNode copy = Mw(nodeChildren.u(index));
					children.Add(copy);
				}
			}
			else
			{
				children = new dQT<TNode>();
			}
		}

		public dQT<TNode> R()
		{
			return children;
		}

		public TNode i(int index)
		{
			return children.u(index);
		}

		public void B(TNode child)
		{
			R().Add(child);
		}

		public void B()
		{
			R().Clear();
		}

		public void R(TNode node)
		{
			parent = node;
		}

		public TNode j()
		{
			return parent;
		}

		public int u()
		{
			return nodeType;
		}

		/// <summary>
		/// Accepts 0 to 6 except 5, or 100 to 102; for example, 5 and 103 throw. s uses the same
		/// test, so kinds and value types are not told apart by it.
		/// </summary>
		public void A(int type)
		{
			if ((type >= 0 && type <= cvv && type != y) || (type >= cvs && type < cvt))
			{
				nodeType = type;
				return;
			}
			throw new ENT("JsonElement Error", "Invalid JsonElement node type.");
		}

		public string t()
		{
			return name;
		}

		/// <summary>
		/// Stores "" when oCm.Ah(nodeName) holds, so t() then returns "".
		/// </summary>
		public void t(string nodeName)
		{
			if (oCm.Ah(nodeName))
			{
				name = "";
			}
			else
			{
				name = nodeName;
			}
		}

		public string L()
		{
			return value;
		}

		/// <summary>
		/// Writes null for value type cvw or a null value. A cvu value that oCm.Ah rejects is
		/// wrapped in quoteChar and passed through oCm.RM. An empty cvu value or cvs-kind value
		/// becomes two quote characters. Type o is lower-cased, for example True becomes true.
		/// Anything else is written as is.
		/// </summary>
		public void H(dEB output)
		{
			if (valueType == cvw || value == null)
			{
				output.lT("null");
				return;
			}
			if (valueType == cvu && !oCm.Ah(value))
			{
				output.lT(quoteChar);
				oCm.RM(value, d: false, output);
				output.lT(quoteChar);
				return;
			}
			if ((valueType == cvu || nodeType == cvs) && "".Equals(value))
			{
				output.lT(quoteChar).lT(quoteChar);
			}
			else if (valueType == o)
			{
				output.lT(value.ToLower());
			}
			else
			{
				output.lT(value);
			}
		}

		public void F(string nodeValue)
		{
			value = nodeValue;
		}

		public int s()
		{
			return valueType;
		}

		public void s(int nodeValueType)
		{
			if ((nodeValueType >= 0 && nodeValueType <= cvv && nodeValueType != y) || (nodeValueType >= cvs && nodeValueType < cvt))
			{
				valueType = nodeValueType;
				return;
			}
			throw new ENT("JsonElement Error", "Invalid JsonElement value type.");
		}

		/// <summary>
		/// Sets the character H and JsonNode.y put around strings and keys.
		/// </summary>
		public void G(char quote)
		{
			quoteChar = quote;
		}

		public abstract TNode Mw(TNode source);
	}
}
