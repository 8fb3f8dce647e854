/*
 * Pairs a schema under construction with the section key it was opened in, so JsonSchemaReader can
 * set enclosing schemas aside while nested ones are built. The Add methods put a finished child
 * schema into the matching list or map of the held schema. AddConstraint and AddOtherKeyword
 * record keyword values. GetKey and GetSchema return the stored key and schema.
 */
using System;


namespace ActiveDirectoryProvider.Settings {
internal sealed class SchemaFrame
{
	internal string Key, Name;
	internal JsonSchemaInfo Schema;
	internal		 SchemaFrame  (string _currentElementName, JsonSchemaInfo _currSchemaNode)
	{
		this.Key = _currentElementName;
		this.Schema = _currSchemaNode;
		// Name comes from the schema's Name when that is non-empty, and from the element name
		// otherwise. It is fixed here, so later changes to Schema.Name are not reflected. A null
		// schema throws.
		this.Name = _currSchemaNode.Name.Equals("") ? _currentElementName : _currSchemaNode.Name;
	}
	public	void AddProperty  (JsonSchemaInfo _childNode)
	{
		this.Schema.Properties.Add(_childNode);
	}
	public	void AddItemSchema  (JsonSchemaInfo _childNode)
	{
		this.Schema.ItemSchemas.Add(_childNode);
	}
	public	void AddNamedSchema  (string _key, JsonSchemaInfo _childNode)
	{
		this.Schema.NamedSchemas.A(_key,_childNode);
	}
	public	void AddDependentSchema  (JsonSchemaInfo _childNode)
	{
		this.Schema.DependentSchemas.Add(_childNode);
	}
	public	void AddAllOfSchema  (JsonSchemaInfo _childNode)
	{
		this.Schema.AllOfSchemas.Add(_childNode);
	}
	public	void AddAnyOfSchema  (JsonSchemaInfo _childNode)
	{
		this.Schema.AnyOfSchemas.Add(_childNode);
	}
	public	void AddChildSchema  (JsonSchemaInfo _childNode)
	{
		this.Schema.ChildSchemas.Add(_childNode);
	}
	public	void AddOneOfSchema  (JsonSchemaInfo _childNode)
	{
		this.Schema.OneOfSchemas.Add(_childNode);
	}
	public	void AddContainsSchema  (JsonSchemaInfo _childNode)
	{
		this.Schema.ContainsSchemas.Add(_childNode);
	}
	public	void SetDependentRequired  (KeyValueMap<string, ItemList<string>> _dep)
	{
		// This replaces the map by reference rather than merging entries into the existing one.
		this.Schema.DependentRequired = _dep;
	}
	public	void AddConstraint  (string _hold, string _value)
	{
		this.Schema.Constraints.A(_hold,_value);
	}
	public	void AddOtherKeyword  (string _hold, string _value)
	{
		this.Schema.OtherKeywords.A(_hold,_value);
	}
	public	string GetKey  ()
	{
		return this.Key;
	}
	public	JsonSchemaInfo GetSchema  ()
	{
		return this.Schema;
	}
}
}
