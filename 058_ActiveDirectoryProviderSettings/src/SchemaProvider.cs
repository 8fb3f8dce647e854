/*
 * Exposes schema names and schema text from an optional ISchemaDefinition, giving an empty list or
 * null when none was supplied.
 */
using System;
using System.Data.CData.ActiveDirectory;

namespace ActiveDirectoryProvider.Settings {
  internal class SchemaProvider : SchemaProviderBase {
    private ISchemaDefinition schemaDefinition;

    public SchemaProvider(ISchemaDefinition definition) {
      schemaDefinition = definition;
    }

    public ItemList<String> ListSchemaNames() {
      if (schemaDefinition == null) {
        return new ItemList<String>();
      }
      else {
        // The ListSchemas result is cast to ItemList<String>, so any other type throws
        // InvalidCastException.
        return (ItemList<String>)schemaDefinition.ListSchemas();
      }
    }

    public String GetSchemaContent(String schemaName) {
      if (schemaDefinition == null) {
        return null;
      }
      else {
        return schemaDefinition.GetSchema(schemaName);
      }
    }
  }
}
