namespace dno220X
{
	using System.Runtime.CompilerServices;
	using System.Runtime.Versioning;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using EvdeFen.NetSuite;
	using FT;
	using OO000;
	
	/// <summary>
	/// A simple data structure to hold the table names, paths, and alias information.
	/// </summary>
	internal sealed class TableAliasInfo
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
		/// Data type.
		/// </summary>
		internal int M = -99;
	}
}
