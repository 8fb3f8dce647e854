/*
 * Adapts an optional schema definition to the table definition source interface: both methods
 * forward to it, falling back to an empty list or null when none is held.
 */
using System.Security.Principal;
using ixmerio;

namespace ixmerio
{
	internal class SchemaDefinitionWrapper : ixmerio.ITableDefinitionSource
	{
		private System.Data.CData.AuthorizeNet.ISchemaDefinition _def;
		public SchemaDefinitionWrapper(System.Data.CData.AuthorizeNet.ISchemaDefinition _def)
		{
			this._def = _def;
		}

		public ixmerio.nBB<string> Yf()
		{
			if (_def == null)
				return new ixmerio.nBB<string>();
			return (ixmerio.nBB<string>)_def.ListSchemas();
		}

		public string OX(string n)
		{
			if (_def == null)
				return null;
			return _def.GetSchema(n);
		}
	}
}
