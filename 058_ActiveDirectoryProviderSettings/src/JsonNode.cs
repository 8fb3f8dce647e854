/*
 * A concrete JSON tree node built on JsonNodeBase. Its constructors fill in defaults: RowNodeType,
 * null name and value, DefaultNodeType as value type, and no children. Clone builds a deep copy,
 * and WriteTo writes the node and its subtree as JSON text, calling itself on each child with a
 * growing indent. Keys and string values are quoted with the node's QuoteChar, and the parent link
 * decides whether a container is given a key.
 */
using System;


namespace ActiveDirectoryProvider.Settings {
internal class JsonNode : JsonNodeBase<JsonNode>
{
	
	/// <summary>
	/// WriteTo writes a node with this name as a key with nothing between the quote characters, and
	/// JsonSchemaReader matches the same text for names that fail og.
	/// </summary>
	public static string EmptyName = "~empty~";
	public		 JsonNode  () :
		base(JsonNodeBase<JsonNode>.RowNodeType,((string) null),((string) null),JsonNodeBase<JsonNode>.DefaultNodeType,((ItemList<JsonNode>) null))
	{
	}

	public		 JsonNode  (int _nodeType):
		base(_nodeType,((string) null),((string) null),JsonNodeBase<JsonNode>.DefaultNodeType,((ItemList<JsonNode>) null))
	{
	}

	public		 JsonNode  (int _nodeType, string _name):
		base(_nodeType,_name,((string) null),JsonNodeBase<JsonNode>.DefaultNodeType,((ItemList<JsonNode>) null))
	{
	}

	public		 JsonNode  (int _nodeType, string _name, string _value):
		base(_nodeType,_name,_value,JsonNodeBase<JsonNode>.DefaultNodeType,((ItemList<JsonNode>) null))
	{
	}

	public		 JsonNode  (int _nodeType, string _name, string _value, int _valueType):
		base(_nodeType,_name,_value,_valueType,((ItemList<JsonNode>) null))
	{
	}

	public		 JsonNode  (int _nodeType, string _name, string _value, int _valueType, ItemList<JsonNode> _children):
		base(_nodeType,_name,_value,_valueType,_children)
	{
	}
	
	/// <summary>
	/// Reads only _node and never this instance, so JsonNodeBase's constructor can call it while
	/// this node is still being built. Each child is cloned recursively and added with AddChild, so
	/// the copy holds no child objects from the source.
	/// </summary>
	public override JsonNode Clone  (JsonNode _node)
	{
		JsonNode newNode = new JsonNode(_node.GetNodeType(),_node.GetName(),_node.GetValue(),_node.GetValueType());
		int i;
		//for each child node in the _node
		for (i = 0; i < _node.GetChildren().k(); ++i) {
			//create a new child node
			(newNode).AddChild(this.Clone(_node.GetChild(i)));
		}
		return newNode;
	}
	public	void WriteTo  (string _prefix, TextBuilder _buf, bool _pretty)
	{
		bool noChildren = this.GetChildren().k() == 0;
		string firstChar = _pretty ? "\r\n" : "";
		if (_buf.e() > 0) {
			_buf.nh(firstChar);
		}
		// A nameless row node is a bare value, written as its prefix plus WriteValue with no key
		// and no brackets.
		if (this.GetNodeType() == JsonNodeBase<JsonNode>.RowNodeType && JsonStringUtil.og(this.GetName())) {
			_buf.nh(_prefix);
			this.WriteValue(_buf);
			return;
		}
		if (_buf.e() > 0) {
			// Containers skip the key when unnamed or when their parent is an array node, because
			// array members carry no keys. GetParent only sees a parent that was set through
			// SetParent.
			if (((this.GetNodeType() == JsonNodeBase<JsonNode>.ObjectNodeType || this.GetNodeType() == JsonNodeBase<JsonNode>.ArrayNodeType) && (this.GetName().Length == 0 || this.GetParent() != ((JsonNode) null) && this.GetParent().GetNodeType() == JsonNodeBase<JsonNode>.ArrayNodeType))) {
				_buf.nh(_prefix);
			}
			else {
				_buf.nh(_prefix).nh(this.QuoteChar);
				if ( !this.GetName().Equals(JsonNode.EmptyName)) {
					_buf.nh(this.GetName());
				}
				_buf.nh(this.QuoteChar).nh(":");
				if (_pretty) {
					_buf.nh(" ");
				}
			}
		}
		if (this.GetNodeType() == JsonNodeBase<JsonNode>.ArrayNodeType) {
			_buf.nh("[");
		}
		else if ((this.GetNodeType() == JsonNodeBase<JsonNode>.ObjectNodeType) || ( !noChildren)) {
			_buf.nh("{");
		}
		if ( !noChildren) {
			int index;
			for (index = 0; index < this.GetChildren().k(); index++) {
				if (index > 0) {
					_buf.nh(",");
				}
				if ( !_pretty) {
					this.GetChild(index).WriteTo("",_buf,_pretty);
				}
				else {
					this.GetChild(index).WriteTo(_prefix + "  ",_buf,_pretty);
				}
			}
			if (this.GetNodeType() == JsonNodeBase<JsonNode>.ArrayNodeType) {
				_buf.nh(firstChar).nh(_prefix).nh("]");
			}
			else if ((this.GetNodeType() == JsonNodeBase<JsonNode>.ObjectNodeType) || ( !noChildren)) {
				_buf.nh(firstChar).nh(_prefix).nh("}");
			}
		}
		else {
			// A leaf row node always writes its value, so a null value there comes out as null.
			// Other leaves write nothing when their value is null.
			if ((this.GetNodeType() == JsonNodeBase<JsonNode>.RowNodeType || this.GetValue() != ((string) null))) {
				this.WriteValue(_buf);
			}
			if ((this.GetNodeType() == JsonNodeBase<JsonNode>.ArrayNodeType && JsonStringUtil.og(this.GetValue()))) {
				_buf.nh("]");
			}
			else if ((this.GetNodeType() == JsonNodeBase<JsonNode>.ObjectNodeType && (JsonStringUtil.og(this.GetValue()) || this.GetValue().LastIndexOf('}') != this.GetValue().Length - 1))) {
				_buf.nh("}");
			}
		}
	}
}
}
