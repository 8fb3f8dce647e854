/*
 * Holds one JSON value with a name, a type code from 0 to 5, a string value and child elements,
 * and writes itself and its children as JSON text into a dEB builder through the recursive G
 * method. Names for which oCm.Ah holds are stored as "" and are rejected while children exist.
 * Elements named "Row" act as wrappers: a "Row" whose first child is also named "Row" becomes an
 * array, and a "Row" of type V becomes an object.
 */
namespace ft220W
{
	internal class JsonElement
	{
		/// <summary>
		/// Type codes accepted by n(int), whose range check allows only 0 to 5, matching the
		/// initial values of these six fields.
		/// </summary>
		public static int I = 0;

		public static int w = 1;

		public static int R = 2;

		public static int O = 3;

		public static int V = 4;

		public static int cvq = 5;

		private string name;

		private string value;

		private int type;

		private dQo children;

		/// <summary>
		/// Defaults to type O, with no name, value or children.
		/// </summary>
		public JsonElement()
			: this(null, null, O, null)
		{
		}

		public JsonElement(string elementName, string elementValue, int elementType, dQo elementChildren)
		{
			// E runs before children is assigned, so its name check has no effect here; the check
			// is repeated below, but only for a non-null child list.
			E(elementName);
			i(elementValue);
			n(elementType);
			if (elementChildren == null)
			{
				children = new dQo();
				return;
			}
			else if (oCm.Ah(elementName) && elementChildren.B() > 0)
			{
				throw new ENT("JsonElement Error", "You must specify an element name.");
			}
			children = elementChildren;
		}

		public string m()
		{
			return name;
		}

		public void E(string elementName)
		{
			if (children != null && children.B() > 0 && oCm.Ah(elementName))
			{
				throw new ENT("JsonElement Error", "You must specify an element name.");
			}
			if (oCm.Ah(elementName))
			{
				name = "";
			}
			else
			{
				name = elementName;
			}
		}

		public string H()
		{
			return value;
		}

		public string n()
		{
			if (type == I && !oCm.Ah(value))
			{
				return oCm.As(value);
			}
			if ((type == I || type == O) && "".Equals(value))
			{
				return "\"\"";
			}
			return value;
		}

		public void i(string elementValue)
		{
			value = elementValue;
		}

		public int x()
		{
			return type;
		}

		public void n(int elementType)
		{
			// The range is fixed at 0 to 5 rather than read from the type fields.
			if (elementType < 0 || elementType > 5)
			{
				throw new ENT("JsonElement Error", "Invalid JsonElement type.");
			}
			type = elementType;
		}

		public dQo F()
		{
			return children;
		}

		public JsonElement k(int index)
		{
			return (JsonElement)children.v(index);
		}

		/// <summary>
		/// Recursive writer. output.i() greater than zero marks a nested call, so the root element
		/// gets no leading line break and no name prefix.
		/// </summary>
		public void G(string indent, dEB output, bool pretty)
		{
			bool flag = F().B() > 0;
			string text = (pretty ? "\r\n" : "");
			if (output.i() > 0)
			{
				output.lT(text);
			}
			// A nameless leaf is written bare after the indent, quoted only for type I, and uses
			// the raw value rather than n().
			if (!flag && oCm.Ah(m()))
			{
				output.lT(indent);
				if (x() == I)
				{
					output.lT("\"");
				}
				output.lT(H());
				if (x() == I)
				{
					output.lT("\"");
				}
				return;
			}
			// A "Row" wrapper that is neither a row array nor type V writes no bracket; in pretty
			// mode it widens the indent with dEU.s and calls output.D(output.i() - 2).
			if ("Row".Equals(m()))
			{
				if (flag && "Row".Equals(k(0).m()))
				{
					output.lT(indent).lT("[");
				}
				else if (x() == V)
				{
					output.lT(indent).lT("{");
				}
				else if (pretty)
				{
					indent = dEU.s(indent, 2);
					output.D(output.i() - 2);
				}
			}
			else
			{
				if (output.i() > 0)
				{
					output.lT(indent).lT("\"");
					// The name ~empty~ is written as an empty key.
					if (!"~empty~".Equals(m()))
					{
						output.lT(m());
					}
					output.lT("\":");
					if (pretty)
					{
						output.lT(" ");
					}
				}
				// Example: a nested element with name a, type O, value 1 and no children, written
				// in pretty mode, gives a line break, the indent and then "a": 1, with no
				// brackets.
				if ((x() == cvq && oCm.Ah(value)) || (x() != V && flag && "Row".Equals(k(0).m())))
				{
					output.lT("[");
				}
				else if ((x() == V && (oCm.Ah(H()) || H().IndexOf('{') != 0)) || flag)
				{
					output.lT("{");
				}
			}
			if (!flag)
			{
				if (value != null)
				{
					output.lT(n());
				}
				if (x() == cvq && oCm.Ah(value))
				{
					output.lT("]");
				}
				else if (x() == V && (oCm.Ah(H()) || H().LastIndexOf('}') != H().Length - 1))
				{
					// A type V value that already ends with '}' gets no extra closing brace, in
					// line with the opening test on '{'.
					output.lT("}");
				}
				return;
			}
			for (int index = 0; index < F().B(); index++)
			{
				if (index > 0)
				{
					output.lT(",");
				}
				// Compact output passes an empty indent; pretty output adds two spaces per level.
				if (!pretty)
				{
					k(index).G("", output, pretty);
				}
				else
				{
					k(index).G(indent + "  ", output, pretty);
				}
			}
			// Closing brackets mirror the choices made when opening, each on its own line in
			// pretty mode.
			if ("Row".Equals(m()))
			{
				if (flag && "Row".Equals(k(0).m()))
				{
					output.lT(text).lT(indent).lT("]");
				}
				else if (x() == V)
				{
					output.lT(text).lT(indent).lT("}");
				}
			}
			else if ((x() == cvq && oCm.Ah(value)) || (x() != V && flag && "Row".Equals(k(0).m())))
			{
				output.lT(text).lT(indent).lT("]");
			}
			else if (x() == V || flag)
			{
				output.lT(text).lT(indent).lT("}");
			}
		}
	}
}
