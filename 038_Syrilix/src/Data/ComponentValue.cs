/*
 * Holds one connection-string component: its unique name, the alias as written, and a value that
 * can be changed.
 */
namespace Syrilix.Data
{
	internal class ComponentValue
	{
		public ComponentValue(string uniqueName, string aliasUsed, string value)
		{
			UniqueName = uniqueName;
			AliasUsed = aliasUsed;
			Value = value;
		}

		public string UniqueName
		{
			get;
			private set;
		}

		public string Value
		{
			get;
			set;
		}

		public string AliasUsed
		{
			get;
			private set;
		}
	}
}
