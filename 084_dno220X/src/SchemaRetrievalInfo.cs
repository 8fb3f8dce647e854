namespace dno220X
{
	using System.Linq;
	using System.Runtime.CompilerServices;
	using EvdeFen.NetSuite;
	using DUK;
	using FT;
	using YKY;
	using YL;
	using OO000;
	using EvdeFen.Sql;
	
	/// <summary>
	/// This class holds information needed to retrieve schema from NetSuite.
	/// Temporary information is only stored here. Once the result set is populated, all 
	/// the its references to members of this class are destroyed.
	/// </summary>
	internal sealed class SchemaRetrievalInfo : uJ
	{
		
		/// <summary>
		/// The <see cref="BBu" />.
		/// </summary>
		public BBu M = null;
		
		/// <summary>
		/// Columns that are to be used during the fetch operation.
		/// </summary>
		public EvdeFen.Sql.ColumnInfo[] cwa = null;
		
		/// <summary>
		/// The structure which holds the relational information about a particular parent table.
		/// </summary>
		public EvdeFen.Sql.TableInfo o = null;
		
		/// <summary>
		/// Contains the fields baserefentities from savedsearch.
		/// </summary>
		public fzv<string, fzv<string, TableAliasInfo>> O = null;
		
		/// <summary>
		/// Contains the fields with type as BaseRef from savedsearch.
		/// </summary>
		public fzv<string, fzv<string, TableAliasInfo>> d = null;
		
		/// <summary>
		/// Contains child tables.
		/// </summary>
		public fiB<ChildTableInfo> m = null;
		
		/// <summary>
		/// Contains base reference fields.
		/// </summary>
		public fiB<TableAliasInfo> D = null;
		
		/// <summary>
		/// Dispose of the component.
		/// </summary>
		public void ff()
		{
			// Drops every reference this holder kept for the fetch so the result set no longer
			// keeps them alive. Each field is only nulled; nothing is closed or disposed here, so
			// whatever a field pointed to is not released by this call.
			bool check;
			check = (this.M == null);
			if (!check)
			{
				this.M = null;
			}
			// Both savedsearch maps are cleared independently; either may already be null if the
			// fetch never populated it.
			check = (this.O == null);
			if (!check)
			{
				this.O = null;
			}
			check = (this.d == null);
			if (!check)
			{
				this.d = null;
			}
			check = (this.D == null);
			if (!check)
			{
				this.D = null;
			}
			// The column array and table info come from the caller, so clearing them here only
			// breaks this holder's link to them.
			check = (this.cwa == null);
			if (!check)
			{
				this.cwa = null;
			}
			check = (this.o == null);
			if (!check)
			{
				this.o = null;
			}
			check = (this.m == null);
			if (!check)
			{
				this.m = null;
			}
		}
	}
}
