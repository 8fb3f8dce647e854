/*
 * Exposes a GoogleAnalytics schema definition through ISchemaSource and passes schema listing and
 * name lookup straight to it. When no definition was supplied, both calls give empty results: a
 * new empty list, or null for a lookup.
 */
using System.Data.SqlClient;
using System.Transactions;
using System.Reflection.Emit;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System.Data.CData.GoogleAnalytics;

namespace AnalyticsConnector
{
  internal class SchemaDefinitionWrapper : ISchemaSource
  {
    /// <summary>
    /// May be null, because the constructor stores its argument unchecked.
    /// </summary>
    private System.Data.CData.GoogleAnalytics.ISchemaDefinition schemaDefinition;
    public SchemaDefinitionWrapper(System.Data.CData.GoogleAnalytics.ISchemaDefinition definition)
    {
      this.schemaDefinition = definition;
    }
    public ObjectList<string> GetSchemaList()
    {
      ObjectList<string> result;
      bool isMissing = this.schemaDefinition == null;
      if (isMissing)
      {
        result = new ObjectList<string>();
      }
      else
      {
        // The cast throws InvalidCastException if ListSchemas returns any other list type.
        result = (ObjectList<string>)this.schemaDefinition.ListSchemas();
      }
      return result;
    }
    public string GetSchemaByName(string name)
    {
      string result;
      bool isMissing = this.schemaDefinition == null;
      if (isMissing)
      {
        result = null;
      }
      else
      {
        result = this.schemaDefinition.GetSchema(name);
      }
      return result;
    }
  }
}
