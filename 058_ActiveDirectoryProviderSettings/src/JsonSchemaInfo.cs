/*
 * Data holder for one parsed schema, filled by JsonSchemaReader and SchemaFrame. It keeps scalar
 * keywords as strings, constraints and unrecognised keywords as name-to-value maps, and nested
 * schemas in a separate list or map per keyword.
 */
namespace ActiveDirectoryProvider.Settings {
internal class JsonSchemaInfo
{
	/// <summary>
	/// Ref has no initializer, so it stays null until a reference is resolved, while the other
	/// strings start empty.
	/// </summary>
	public string Ref,Id = "",Name = "",Title = "",Description = "",SchemaUri = "",SourcePath = "";
	public KeyValueMap<string, string> Constraints=new KeyValueMap<string, string>();
	public ItemList<string> Types=new ItemList<string>(),RequiredNames=new ItemList<string>();
	public KeyValueMap<string, ItemList<string>> DependentRequired=new KeyValueMap<string, ItemList<string>>();
	public ItemList<JsonSchemaInfo> Properties=new ItemList<JsonSchemaInfo>(),ItemSchemas=new ItemList<JsonSchemaInfo>(),OneOfSchemas=new ItemList<JsonSchemaInfo>(),ContainsSchemas=new ItemList<JsonSchemaInfo>(),DependentSchemas=new ItemList<JsonSchemaInfo>(),AllOfSchemas=new ItemList<JsonSchemaInfo>(),AnyOfSchemas=new ItemList<JsonSchemaInfo>(),ChildSchemas=new ItemList<JsonSchemaInfo>();
	public KeyValueMap<string, JsonSchemaInfo> NamedSchemas=new KeyValueMap<string, JsonSchemaInfo>();
	public KeyValueMap<string, string> OtherKeywords=new KeyValueMap<string, string>();
	public JsonSchemaInfo  ()
	{
	}
}
}
