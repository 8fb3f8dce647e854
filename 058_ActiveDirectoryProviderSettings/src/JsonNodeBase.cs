/*
 * A generic base for JSON tree nodes, where TNode is the concrete node type. It stores a node type
 * code, a name, a value, a value type code, an ItemList of children and a parent, and WriteValue
 * writes the value alone. Both type codes come from JsonTypeCodes and pass the same range check in
 * their setters. The full constructor deep-copies any given children through the abstract Clone
 * that the subclass supplies.
 */
using System;


namespace ActiveDirectoryProvider.Settings {
internal abstract class JsonNodeBase<TNode>
{
	private	int nodeType = JsonNodeBase<TNode>.RowNodeType;
	/// <summary>
	/// Aliases for JsonTypeCodes values. The node type and value type setters draw on the same set
	/// of codes.
	/// </summary>
	public static int RowNodeType = JsonTypeCodes.RowKind;
	public static int ObjectNodeType = JsonTypeCodes.ObjectKind;
	public static int ArrayNodeType = JsonTypeCodes.ArrayKind;
	public static int NodeTypeLimit = JsonTypeCodes.ValueLimitKind;
	public static int DefaultNodeType = JsonTypeCodes.NoneKind;
	public static int StringValueType = JsonTypeCodes.StringKind;
	public static int NumberValueType = JsonTypeCodes.NumberKind;
	public static int MaxValueType = JsonTypeCodes.MaxKind;
	public static int LowerCaseValueType = JsonTypeCodes.LowerCaseKind;
	public static int NullValueType = JsonTypeCodes.NullKind;
	public static int InvalidValueType = JsonTypeCodes.InvalidKind;
	private	string name = "";
	private	string value = "";
	private	int valueType = JsonNodeBase<TNode>.DefaultNodeType;
	private	ItemList<TNode> children = ((ItemList<TNode>) null);
	private	TNode parent;
	/// <summary>
	/// The quote character written around names by JsonNode.WriteTo and around string values by
	/// WriteValue. SetQuoteChar replaces it on a single node.
	/// </summary>
	protected internal char QuoteChar = '"';
	public abstract TNode Clone (TNode _node);
	public		 JsonNodeBase  () :
		this(JsonNodeBase<TNode>.RowNodeType,((string) null),((string) null),JsonNodeBase<TNode>.DefaultNodeType,((ItemList<TNode>) null))
	{
	}
	public		 JsonNodeBase  (int _nodeType, string _name, string _value, int _valueType):
		this(_nodeType,_name,_value,_valueType,((ItemList<TNode>) null))
	{
	}
	/// <summary>
	/// The setters run first, so an invalid type code throws before any child is copied. Given
	/// children are cloned one by one with the subclass's Clone into a new list, so the node never
	/// holds the caller's child objects. A null list gives a new empty-started ItemList.
	/// </summary>
	public		 JsonNodeBase  (int _nodeType, string _name, string _value, int _valueType, ItemList<TNode> _children)
	{
		this.SetNodeType(_nodeType);
		this.SetName(_name);
		this.SetValue(_value);
		this.SetValueType(_valueType);
		if (_children != ((ItemList<TNode>) null)) {
			this.children = new ItemList<TNode>(_children.k());
			int i;
			//for each child node in _children
			for (i = 0; i < _children.k(); ++i)  {
				//add a copy of the child node
				this.children.Add(this.Clone(_children.T(i)));
			}
		}
		else {
			this.children = new ItemList<TNode>();
		}
	}

	public	ItemList<TNode> GetChildren  ()
	{
		return this.children;
	}
	public	TNode GetChild  (int index)
	{
		return this.children.T(index);
	}
	/// <summary>
	/// Adds to the live list without touching the child's parent. JsonNode.WriteTo reads the
	/// parent, so it has to be set separately with SetParent.
	/// </summary>
	public	void AddChild  (TNode _node)
	{
		this.GetChildren().Add(_node);
	}
	public	void ClearChildren  ()
	{
		this.GetChildren().Clear();
	}
	public	void SetParent  (TNode _parent)
	{
		this.parent = _parent;
	}
	public	TNode GetParent  ()
	{
		return this.parent;
	}
	public	int GetNodeType  ()
	{
		return this.nodeType;
	}
	/// <summary>
	/// Accepts a code from 0 through MaxValueType other than InvalidValueType, or one from
	/// RowNodeType up to but not including NodeTypeLimit. Any other code throws a
	/// ConnectorException and leaves the stored type unchanged.
	/// </summary>
	public	void SetNodeType  (int _type)
	{
		if (_type >= 0 && _type <= JsonNodeBase<TNode>.MaxValueType && _type != JsonNodeBase<TNode>.InvalidValueType ||
			_type >= JsonNodeBase<TNode>.RowNodeType && _type < JsonNodeBase<TNode>.NodeTypeLimit) {
			this.nodeType = _type;
		}
		else {
			throw new ConnectorException("JsonElement Error","Invalid JsonElement node type.");
		}
	}
	public	string GetName  ()
	{
		return this.name;
	}
	public	void SetName  (string _newName)
	{
		// A name for which og holds is stored as "", which JsonNode.WriteTo's og test then treats
		// as nameless.
		if (JsonStringUtil.og(_newName)) {
			this.name = "";
		}
		else {
			this.name = _newName;
		}
	}
	public	string GetValue  ()
	{
		return this.value;
	}
	/// <summary>
	/// The checks run in order, so null comes first. A NullValueType or a null value writes null. A
	/// string value that fails og goes through JsonStringUtil.fU between quote characters. A
	/// string-typed value or a row node value of exactly "" writes two quote characters.
	/// LowerCaseValueType writes the lower-cased value, and anything else is written unquoted as it
	/// stands.
	/// </summary>
	public	void WriteValue  (TextBuilder _buf)
	{
		if (this.valueType == JsonNodeBase<TNode>.NullValueType || this.value == ((string) null)) {
			_buf.nh("null");
		}
		else if ((this.valueType == JsonNodeBase<TNode>.StringValueType && JsonStringUtil.og(this.value) == false)) {
			_buf.nh(this.QuoteChar);
			JsonStringUtil.fU(this.value,false,_buf);
			_buf.nh(this.QuoteChar);
		}
		else if ((this.valueType == JsonNodeBase<TNode>.StringValueType || this.nodeType == JsonNodeBase<TNode>.RowNodeType) && ("".Equals(this.value))) {
			_buf.nh(this.QuoteChar).nh(this.QuoteChar);
		}
		else if (this.valueType == JsonNodeBase<TNode>.LowerCaseValueType) {
			_buf.nh(this.value.ToLower());
		}
		else {
			_buf.nh(this.value);
		}
	}
	public	void SetValue  (string _newValue)
	{
		this.value = _newValue;
	}
	public	int GetValueType  ()
	{
		return this.valueType;
	}
	public	void SetValueType  (int _valueType)
	{
		if (_valueType >= 0 && _valueType <= JsonNodeBase<TNode>.MaxValueType && _valueType != JsonNodeBase<TNode>.InvalidValueType ||
			_valueType >= JsonNodeBase<TNode>.RowNodeType && _valueType < JsonNodeBase<TNode>.NodeTypeLimit) {
			this.valueType = _valueType;
		}
		else {
			throw new ConnectorException("JsonElement Error","Invalid JsonElement value type.");
		}
	}
	public	void SetQuoteChar  (char newChar)
	{
		this.QuoteChar = newChar;
	}
}
}
