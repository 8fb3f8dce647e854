using System;
using System.Data.Common;
using System.Transactions;
using System.Reflection;
using System.CodeDom.Compiler; 
using System.Data.CData.RSS;
using rro220s;

namespace rro220s
{
	/**
* Metadata about a field.
*/
	internal sealed class FieldInfo
	{

		/**
     * Creates a FieldInfo whose qualified and original names are the same.
     * 	The other parameters names are empty.
     */
		public FieldInfo()
		{
			this.QualifiedName = "";
			this.TableName = "";
			this.Owner = "";
			this.OriginalName = "";
		}
        /**
     * Creates a FieldInfo whose qualified, original names and alias are the 
     * same. The other parameters are empty.
     */
		public FieldInfo(string name)
		{
			this.QualifiedName = name;
			this.TableName = "";
			this.Owner = "";
			this.OriginalName = name;
		}
        /**
     * Creates a FieldInfo whose qualified name is the q parameter.
     *	The other parameters correspond with theirs respected parameters.
     */
		public FieldInfo(string table, string q, string owner, string alias)
		{
			// The alias parameter is stored as OriginalName, not as a separate alias.
			this.QualifiedName = q;
			this.TableName = table;
			this.Owner = owner;
			this.OriginalName = alias;
		}
        /** Qualified Name */
		public string QualifiedName;
        /** Table name */
		public string TableName;
        /** Owner */
		public string Owner;
        /** Original Name */
		public string OriginalName;

        /**
     *	Make a qualified name using owner and qualified name.
     */
		public string BuildQualifiedName()
		{
			string name = this.QualifiedName;
			string result;
			// An empty Owner counts as ending with the separator, so no "/" is added and the
			// result is just QualifiedName; e.g. Owner "feeds", QualifiedName "title" gives
			// "feeds/title", and Owner "feeds/" gives "feeds/title".
			bool endsWithSeparator = this.Owner.Length > 0 ? this.Owner.EndsWith("/") : true;
			if (endsWithSeparator == false)
			{
				name = "/" + name;
			}
			name = this.Owner + name;
			result = name;
			return result;
		}
        /** Returns true if n is equals with original name, qualified name
     * or a built qualified name
     */
		public bool Matches(string name)
		{
			// StringHelpers.J is called with the arguments in a different order for the built name than for
			// the other two, so this check may depend on argument order.
			bool matches = StringHelpers.J(this.OriginalName, name) || StringHelpers.J(this.QualifiedName, name) || StringHelpers.J(name, this.BuildQualifiedName());
			return matches;
		}
	}
}
