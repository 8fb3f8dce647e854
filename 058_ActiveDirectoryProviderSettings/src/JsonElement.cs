/*
 * Holds one JSON-like element (a name, a text value, a numeric type code and a ScratchBuffer of
 * child elements) and writes it, with its children, as JSON text through a TextBuilder. Every
 * constructor goes through Init, which validates input through the setters. WriteTo calls itself
 * on each child with a deeper prefix. Elements named "Row" get their own bracket rules, and a name
 * equal to JsonNode.EmptyName is written as an empty key.
 */
using System;


namespace ActiveDirectoryProvider.Settings {
internal class JsonElement
{
	/// <summary>
	/// A default element has no name, a null value and RowType, and gets a new ScratchBuffer for
	/// its children.
	/// </summary>
	public		 JsonElement  ()
	{
		this.Init(((string) null),((string) null),JsonElement.RowType,((ScratchBuffer) null));
	}

	public		 JsonElement  (string _tag, string _element, int _type, ScratchBuffer _children)
	{
		this.Init(_tag,_element,_type,_children);
	}
	/// <summary>
	/// The setters run first, so a type code outside 0..5 throws a ConnectorException before any
	/// children are taken. A supplied child buffer is refused when og holds for the tag and
	/// _children.e() is above zero. A null buffer is replaced with a new one, so children is
	/// non-null once Init returns.
	/// </summary>
	private	void Init  (string _tag, string _element, int _type, ScratchBuffer _children)
	{
		this.SetName(_tag);
		this.SetValue(_element);
		this.SetElementType(_type);
		if (_children == ((ScratchBuffer) null)) {
			this.children = new ScratchBuffer();
		}
		else {
			if (JsonStringUtil.og(_tag) && _children.e() > 0) {
				throw new ConnectorException("JsonElement Error","You must specify an element name.");
			}
			this.children = _children;
		}
	}
	private	string name = "";
	public	string GetName  ()
	{
		return this.name;
	}
	public	void SetName  (string _newTag)
	{
		// children is still null while Init runs, so this check only applies to renames after
		// construction, and only once children exist.
		if (this.children != ((ScratchBuffer) null) && this.children.e() > 0) {
			if (JsonStringUtil.og(_newTag)) {
				throw new ConnectorException("JsonElement Error","You must specify an element name.");
			}
		}
		// A tag for which og holds is stored as "", which WriteTo then treats as nameless through
		// its own og test.
		if (JsonStringUtil.og(_newTag)) {
			this.name = "";
		}
		else {
			this.name = _newTag;
		}
	}
	private	string value = "";
	public	string GetValue  ()
	{
		return this.value;
	}
	/// <summary>
	/// A StringType value goes through JsonStringUtil.Be when og does not hold for it. A StringType
	/// or RowType value of exactly "" becomes the two-character text "". For any other type the
	/// stored value is returned unchanged.
	/// </summary>
	public	string GetFormattedValue  ()
	{
		if ((this.elementType == JsonElement.StringType) && ( !JsonStringUtil.og(this.value))) {
			return JsonStringUtil.Be(this.value);
		}
		if ((this.elementType == JsonElement.StringType || this.elementType == JsonElement.RowType) && ("".Equals(this.value))) {
			return "\"\"";
		}
		return this.value;
	}
	public	void SetValue  (string _newElement)
	{
		this.value = _newElement;
	}
	private	int elementType = JsonElement.StringType;
	public static int StringType = 0;
	public static int NumberType = 1;
	public static int BooleanType = 2;
	public static int RowType = 3;
	public static int ObjectType = 4;
	public static int ArrayType = 5;
	public	int GetElementType  ()
	{
		return this.elementType;
	}
	/// <summary>
	/// Accepts 0 through ArrayType (5), covering the six codes declared above.
	/// </summary>
	public	void SetElementType  (int _type)
	{
		if ((_type < 0) || (_type > JsonElement.ArrayType)) {
			throw new ConnectorException("JsonElement Error","Invalid JsonElement type.");
		}
		this.elementType = _type;
	}
	private	ScratchBuffer children = ((ScratchBuffer) null);
	public	ScratchBuffer GetChildren  ()
	{
		return this.children;
	}
	public	JsonElement GetChild  (int _index)
	{
		return (JsonElement) this.children.k(_index);
	}
	/// <summary>
	/// A line break is written first only in pretty mode and only when _buf.e() is not 0, so the
	/// first element written does not start with a blank line.
	/// </summary>
	public	void WriteTo  (string _prefix, TextBuilder _buf, bool _pretty)
	{
		bool noChildren = this.GetChildren().e() == 0;
		string firstChar = _pretty ? "\r\n" : "";
		if (_buf.e() > 0) {
			_buf.nh(firstChar);
		}
		// Elements with children or with a name take the bracketed path below. A nameless leaf
		// falls to the else branch and writes only its prefix and value, quoted when it is
		// StringType.
		if (( !noChildren) || ( !JsonStringUtil.og(this.GetName()))) {
			// A Row whose first child is also a Row opens an array, and an ObjectType Row opens an
			// object. Any other Row opens nothing, and in pretty mode its prefix and the buffer
			// are both cut back by two, the same width as the "  " that the child loop adds for
			// each level.
			if (this.GetName().Equals("Row")) {
				if ((noChildren == false && this.GetChild(0).GetName().Equals("Row"))) {
					_buf.nh(_prefix).nh("[");
				}
				else {
					if (this.GetElementType() == JsonElement.ObjectType) {
						_buf.nh(_prefix).nh("{");
					}
					else if (_pretty) {
						_prefix = SubstringUtil.V(_prefix,2);
						_buf.V(_buf.e() - 2);
					}
				}
			}
			else {
				// The key is written only when the buffer already holds text, so the outermost
				// named element writes its brackets and value but no key.
				if (_buf.e() > 0) {
					_buf.nh(_prefix).nh("\"");
					if (this.GetName().Equals(JsonNode.EmptyName) == false) {
						_buf.nh(this.GetName());
					}
					_buf.nh("\":");
					if (_pretty) {
						_buf.nh(" ");
					}
				}
				// Square brackets open for an ArrayType whose value fails og, or for a non-object
				// whose first child is a Row. Otherwise a brace opens for an ObjectType whose
				// value does not start with '{', or for any element with children.
				if (((this.GetElementType() == JsonElement.ArrayType && JsonStringUtil.og(this.value))) || ((this.GetElementType() != JsonElement.ObjectType && noChildren == false && this.GetChild(0).GetName().Equals("Row")))) {
					_buf.nh("[");
				}
				else if ((this.GetElementType() == JsonElement.ObjectType && (JsonStringUtil.og(this.GetValue()) || this.GetValue().IndexOf('{') != 0)) || (noChildren == false)) {
					_buf.nh("{");
				}
			}
			if (noChildren) {
				if (this.value != ((string) null)) {
					_buf.nh(this.GetFormattedValue());
				}
				// These closers mirror the openers above. For example, an ObjectType leaf whose
				// value {"a":1} fails og writes only {"a":1}, because its value both starts with
				// '{' and ends with '}'.
				if ((this.GetElementType() == JsonElement.ArrayType && JsonStringUtil.og(this.value))) {
					_buf.nh("]");
				}
				else if ((this.GetElementType() == JsonElement.ObjectType && (JsonStringUtil.og(this.GetValue()) || this.GetValue().LastIndexOf('}') != this.GetValue().Length - 1))) {
					_buf.nh("}");
				}
			}
			else {
				int index;
				// Children are separated by commas. Each child gets an empty prefix in compact
				// mode, or this prefix plus two spaces in pretty mode.
				for (index = 0; index < this.GetChildren().e(); index++) {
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
				// The closing bracket follows the same choice made when opening, and in pretty
				// mode it sits on its own line at this element's prefix.
				if (this.GetName().Equals("Row")) {
					if ((noChildren == false && this.GetChild(0).GetName().Equals("Row"))) {
						_buf.nh(firstChar).nh(_prefix).nh("]");
					}
					else {
						if (this.GetElementType() == JsonElement.ObjectType) {
							_buf.nh(firstChar).nh(_prefix).nh("}");
						}
					}
				}
				else {
					if (((this.GetElementType() == JsonElement.ArrayType && JsonStringUtil.og(this.value))) || ((this.GetElementType() != JsonElement.ObjectType && noChildren == false && this.GetChild(0).GetName().Equals("Row")))) {
						_buf.nh(firstChar).nh(_prefix).nh("]");
					}
					else if ((this.GetElementType() == JsonElement.ObjectType) || (noChildren == false)) {
						_buf.nh(firstChar).nh(_prefix).nh("}");
					}
				}
			}
		}
		else {
			_buf.nh(_prefix);
			if (this.GetElementType() == JsonElement.StringType) {
				_buf.nh("\"");
			}
			_buf.nh(this.GetValue());
			if (this.GetElementType() == JsonElement.StringType) {
				_buf.nh("\"");
			}
		}
	}
}
}
