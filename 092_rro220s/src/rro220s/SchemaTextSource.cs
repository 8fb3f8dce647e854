/*
 * Wraps an optional schema definition to list schemas and fetch one by name, returning an empty
 * huY or null when no definition was supplied.
 */
using System.Data.CData.RSS;

namespace rro220s
{
	class SchemaTextSource : ISchemaTextSource
	{

		public SchemaTextSource(System.Data.CData.RSS.ISchemaDefinition schemaDefinition)
		{
			this.schemaDefinition = schemaDefinition;
		}

		public huY<string> wk()
		{
			huY<string> result;
			// A missing definition yields a new empty huY rather than null.
			if (this.schemaDefinition == null)
			{
				result = new huY<string>();
			}
			else
			{
				result = this.schemaDefinition.ListSchemas();
			}
			return result;
		}

		public string mr(string schemaName)
		{
			string result;
			// Unlike wk, a missing definition gives null here.
			if (this.schemaDefinition == null)
			{
				result = null;
			}
			else
			{
				result = this.schemaDefinition.GetSchema(schemaName);
			}
			return result;
		}

		private ISchemaDefinition schemaDefinition;
	}
}
