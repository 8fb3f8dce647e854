namespace dno220X
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	
	/// <summary>
	/// A simple data structure to hold the child table information.
	/// </summary>
	internal sealed class ChildTableInfo
	{
		
		/// <summary>
		/// Table name.
		/// </summary>
		internal string S = "";
		
		/// <summary>
		/// Column name.
		/// </summary>
		internal string C = "";
		
		/// <summary>
		/// List name.
		/// </summary>
		internal string g = "";
		
		/// <summary>
		/// List record type.
		/// </summary>
		internal string F = "";
		
		/// <summary>
		/// List record type name space.
		/// </summary>
		internal string k = "";
		
		/// <summary>
		/// Actual child table name that's sent to NetSuite.
		/// </summary>
		internal string X = "";
	}
}
