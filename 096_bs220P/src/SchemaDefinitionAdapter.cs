/*
 * Wraps an optional schema definition for the zO members, returning an empty list or null instead
 * of failing when the constructor received null.
 */
namespace bs220P
{
	internal class SchemaDefinitionAdapter: zO
	{
		private System.Data.CData.Smartsheet.ISchemaDefinition schemaDefinition;

		public SchemaDefinitionAdapter(System.Data.CData.Smartsheet.ISchemaDefinition definition) {
			schemaDefinition = definition;
		}

		public RtV<string> Xh()
		{
			RtV<string> schemas;
			bool hasDefinition = !(schemaDefinition == null);
			if (!hasDefinition) {
				schemas = new RtV<string>();
			} else {
				// The cast throws InvalidCastException unless ListSchemas returns an RtV<string>.
				schemas = (RtV<string>)schemaDefinition.ListSchemas();
			}
			return schemas;
		}

		public string Au(string name)
		{
			string schema;
			bool hasDefinition = !(schemaDefinition == null);
			if (!hasDefinition) {
				schema = null;
			} else {
				// The name is passed through unchanged.
				schema = schemaDefinition.GetSchema(name);
			}
			return schema;
		}
	}
}
