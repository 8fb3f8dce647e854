/*
 * Wraps an optional schema-definition source and hands its schema list and schema text to callers.
 * When no source was given, GetSchemaNames returns a new empty list and GetSchemaDefinition
 * returns null. Otherwise both delegate, and the result of ListSchemas is cast to
 * SchemaList<string>.
 */
using System; using System.Text; using System.Web; using System.Security; using System.Runtime.InteropServices; using System.Runtime.Serialization; using System.Text.RegularExpressions; using System.Reflection; using System.Reflection.Emit; using System.Collections; using System.Collections.Generic; using System.Collections.Specialized; using System.Security.Cryptography; using System.Net; using System.IO; using System.IO.Compression; using System.Threading; using System.Data.SqlTypes; using System.Windows.Forms;namespace App.Data { class SchemaDefinitionAdapter : SchemaProviderBase { System.Data.CData.ServiceNow.ISchemaDefinition schemaDefinition;
public SchemaDefinitionAdapter(System.Data.CData.ServiceNow.ISchemaDefinition definition)
{
schemaDefinition = definition;
}
public SchemaList<string> GetSchemaNames()
{
if (schemaDefinition == null)
{
return new SchemaList<string>();
}
else {
return (SchemaList<string>)schemaDefinition.ListSchemas();
}
}
public string GetSchemaDefinition(string schemaName)
{
if (schemaDefinition == null)
{
return null;
}
else {
return schemaDefinition.GetSchema(schemaName);
}
}
 } }
