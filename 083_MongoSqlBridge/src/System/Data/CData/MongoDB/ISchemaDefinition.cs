namespace System.Data.CData.MongoDB;

using System.Collections.Generic;

/// <summary>
/// Names come from ListSchemas. Test the result of GetSchema for null before using it.
/// </summary>
public interface ISchemaDefinition
{
  /// <summary>
  /// Retrieve the names of the available schemas
  /// </summary>
  /// <returns>List of names of each schema</returns>
  List<string> ListSchemas();
  /// <summary>
  /// Retrieve the specified schema
  /// </summary>
  /// <param name="schemaName">Name of the schema</param>
  /// <returns>Parsed schema content, or null if schema doesnt exist</returns>
  string GetSchema(string schemaName);
}
