/*
 * Concrete node type for JsonNodeBase that can deep-copy itself and write a tree of nodes as JSON
 * text into a dEB builder. Every constructor chains to the five-argument form, filling unset
 * arguments with null and the base's p value type; the parameterless one uses node type cvs. Mw
 * rebuilds each node from u(), t(), L() and s() and recurses into every child. y writes a node and
 * then its children recursively, choosing brackets from the node types e, v and cvs.
 */
namespace ft220W
{
	internal class JsonNode : JsonNodeBase<JsonNode>
	{
		public JsonNode()
			: this(JsonNodeBase<JsonNode>.cvs, null, null, JsonNodeBase<JsonNode>.p)
		{
		}

		public JsonNode(int nodeType)
			: this(nodeType, null, null, JsonNodeBase<JsonNode>.p)
		{
		}

		public JsonNode(int nodeType, string nodeName)
			: this(nodeType, nodeName, null, JsonNodeBase<JsonNode>.p)
		{
		}

		public JsonNode(int nodeType, string nodeName, string nodeValue)
			: this(nodeType, nodeName, nodeValue, JsonNodeBase<JsonNode>.p)
		{
		}

		public JsonNode(int nodeType, string nodeName, string nodeValue, int valueType)
			: this(nodeType, nodeName, nodeValue, valueType, null)
		{
		}

		public JsonNode(int nodeType, string nodeName, string nodeValue, int valueType, dQT<JsonNode> nodeChildren)
			: base(nodeType, nodeName, nodeValue, valueType, nodeChildren)
		{
		}

		/// <summary>
		/// The copy shares no child objects with source, because every child is itself passed
		/// through Mw before being handed to B.
		/// </summary>
		public override JsonNode Mw(JsonNode source)
		{
			JsonNode copy = new JsonNode(source.u(), source.t(), source.L(), source.s());
			for (int index = 0; index < source.R().x(); index++)
			{
				copy.B(Mw(source.i(index)));
			}
			return copy;
		}

		/// <summary>
		/// output.i() above zero marks a nested call; only then are a line break and a name prefix
		/// written.
		/// </summary>
		public void y(string indent, dEB output, bool pretty)
		{
			bool flag = R().x() > 0;
			string newLine = (pretty ? "\r\n" : "");
			if (output.i() > 0)
			{
				output.lT(newLine);
			}
			// A nameless cvs node is written bare through H after the indent.
			if (u() == JsonNodeBase<JsonNode>.cvs && oCm.Ah(t()))
			{
				output.lT(indent);
				H(output);
				return;
			}
			if (output.i() > 0)
			{
				// The key is left out for e and v nodes with an empty name, and for any node whose
				// j() has type v, so members of a bracketed list are written without names.
				if ((u() == JsonNodeBase<JsonNode>.e || u() == JsonNodeBase<JsonNode>.v) && (t().Length == 0 || (j() != null && j().u() == JsonNodeBase<JsonNode>.v)))
				{
					output.lT(indent);
				}
				else
				{
					output.lT(indent).lT(quoteChar);
					if (!"~empty~".Equals(t()))
					{
						output.lT(t());
					}
					output.lT(quoteChar).lT(":");
					if (pretty)
					{
						output.lT(" ");
					}
				}
			}
			if (u() == JsonNodeBase<JsonNode>.v)
			{
				output.lT("[");
			}
			else if (u() == JsonNodeBase<JsonNode>.e || flag)
			{
				output.lT("{");
			}
			if (!flag)
			{
				if (u() == JsonNodeBase<JsonNode>.cvs || L() != null)
				{
					H(output);
				}
				// An empty v node closes its own bracket; an e node closes its brace unless L()
				// already ends with '}'.
				if (u() == JsonNodeBase<JsonNode>.v && oCm.Ah(L()))
				{
					output.lT("]");
				}
				else if (u() == JsonNodeBase<JsonNode>.e && (oCm.Ah(L()) || L().LastIndexOf('}') != L().Length - 1))
				{
					output.lT("}");
				}
				return;
			}
			for (int index = 0; index < R().x(); index++)
			{
				if (index > 0)
				{
					output.lT(",");
				}
				if (!pretty)
				{
					i(index).y("", output, pretty);
				}
				else
				{
					i(index).y(indent + "  ", output, pretty);
				}
			}
			// Nodes with children always close here, v with ] and every other type with }, on a
			// new line in pretty mode.
			if (u() == JsonNodeBase<JsonNode>.v)
			{
				output.lT(newLine).lT(indent).lT("]");
			}
			else if (u() == JsonNodeBase<JsonNode>.e || flag)
			{
				output.lT(newLine).lT(indent).lT("}");
			}
		}
	}
}
