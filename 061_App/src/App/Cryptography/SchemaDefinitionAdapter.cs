/*
 * Wraps an ISchemaDefinition as a SchemaSourceBase and passes schema listing and lookup through to
 * it, giving an empty list or null when it was built with null.
 */
using System.Data.CData.AzureTables;

namespace App.Cryptography {
  internal class SchemaDefinitionAdapter : SchemaSourceBase {
    private ISchemaDefinition _schemaDefinition;
    public SchemaDefinitionAdapter(ISchemaDefinition schemaDefinition) { _schemaDefinition = schemaDefinition; }
    public ItemList<string> ListSchemas() { return _schemaDefinition != null ? (ItemList<string>)_schemaDefinition.ListSchemas() : new ItemList<string>(); }
    public string GetSchema(string table) { return _schemaDefinition != null ? _schemaDefinition.GetSchema(table) : null; }
  }
}
