/*
 * Adapts an optional schema definition to the schema source interface by passing each call
 * through, or by returning an empty list or null when no definition was given.
 */
using System.Data.CData.D365BusinessCentral;

namespace fbo220A
{
  class SchemaDefinitionSource : ISchemaSource
  {
    private ISchemaDefinition schemaDefinition;

    public SchemaDefinitionSource(ISchemaDefinition schemaDefinition)
    {
      this.schemaDefinition = schemaDefinition;
    }

    public PgP<string> ListSchemas()
    {
      if (schemaDefinition == null)
      {
        return new PgP<string>();
      }

      // The cast throws at runtime unless the definition's list is a PgP<string>.
      return (PgP<string>)schemaDefinition.ListSchemas();
    }

    public string GetSchema(string schemaName)
    {
      if (schemaDefinition == null)
      {
        return null;
      }

      return schemaDefinition.GetSchema(schemaName);
    }
  }
}
