/*
 * Answers schema-name and schema-text queries from an optional schema definition, falling back to
 * an empty list or null when none was given.
 */
using System.Data.CData.GoogleSearch;

namespace App.Sorting {
	internal class SchemaProvider : SchemaSourceBase {
		private System.Data.CData.GoogleSearch.ISchemaDefinition schemaDefinition;
		public SchemaProvider(System.Data.CData.GoogleSearch.ISchemaDefinition definition) { schemaDefinition = definition; }
		public EntryList<string> ListSchemaNames() {
			EntryList<string> names;
			bool hasDefinition = !(schemaDefinition == null);
			// A missing definition yields an empty list, not null.
			if (!hasDefinition) { names = new EntryList<string>(); }
			else { names = (EntryList<string>) schemaDefinition.ListSchemas(); }
			return names;
		}
		public string ReadSchema(string name) {
			string schema;
			bool hasDefinition = !(schemaDefinition == null);
			// Unlike ListSchemaNames, a missing definition yields null here, so callers must check
			// for null.
			if (!hasDefinition) { schema = null; }
			else { schema = schemaDefinition.GetSchema(name); }
			return schema;
		}
	}
}
