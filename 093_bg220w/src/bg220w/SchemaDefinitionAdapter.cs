/*
 * Adapts an ISchemaDefinition to zA, passing schema listing and lookups by name through to it.
 */
using System.Xml.Serialization;
using System.Data.CData.SendGrid;

namespace bg220w {
	class SchemaDefinitionAdapter : zA {
		/// <summary>
		/// A null source is allowed: BH then returns an empty pKY&lt;string&gt; and ox returns null
		/// rather than throwing.
		/// </summary>
		ISchemaDefinition definition; public SchemaDefinitionAdapter(ISchemaDefinition source){ definition = source; } public pKY<string> BH(){ return definition == null ? new pKY<string>(): (pKY<string>)definition.ListSchemas();} public string ox(string name){ return definition == null ? null:definition.GetSchema(name);  }
	}
}
