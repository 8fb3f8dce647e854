using System.Collections.Generic;
using EvdeFen.Sql;

namespace bg220w {
#region Microsoft

// Place C# using statements that can be resolved by microsoft here

#endregion Microsoft;

#if CARBON_IS_NET_FWK

#region Microsoft.NETFramework

// Place C# using statements that can be resolved by microsoft.net.framework here

#endregion Microsoft.NETFramework;

#endif

#if CARBON_IS_NET_STANDARD

#region Microsoft.NETStandard

// Place C# using statements that can be resolved by microsoft.netstandard here

#endregion Microsoft.NETStandard;

#endif

#if CARBON_IS_NET_CORE

#region Microsoft.NETCore

// Place C# using statements that can be resolved by microsoft.netcore here

#endregion Microsoft.NETCore;

#endif

#region Project

// Place C# using statements from this project here

#endregion Project;

/// <summary>
/// List tables CloudObject.
/// </summary>
internal class ListTablesObject:SendGridCloudObjectBase, ISendGridOperation {
	
	private WGi<string[]> legacyTables = new WGi<string[]>();
	private WGi<string[]> marketingTables = new WGi<string[]>();
	private string schemaName = null;
	private string catalogName = null;

	public void jF(OperationContext A_1) {
		this.Initialize(A_1);
		if(!TV.fA(A_1) )
		{
		  return;
		}
		
		// Row layout is TableName, XPathById, XPath, SearchEndpoint, 
		//  then the QueryInterface Urls 

		legacyTables.Add(new string[] {"Recipients","/json","/json/recipients"
			, "contactdb/recipients/search?"
			, "S contactdb/lists/{list_id}/recipients list_id"
			, "S contactdb/segments/{segment_id}/recipients segment_id" 
			, "S|D contactdb/recipients/{id} id" 
			, "U contactdb/recipients id email" 
			, "U contactdb/recipients email" 
			, "U contactdb/recipients id" 
			, "S|I|U contactdb/recipients" 
		});
		marketingTables.Add(new string[] {"NMCContacts", "/json","/json", "marketing/contacts/exports?" 
			, "S marketing/lists/{list_id}/contacts list_id"
			, "S marketing/segments/{segment_id}/contacts segment_id"
		});
		schemaName = (this.Connection.GetSchemaName());
		catalogName = (this.Connection.GetCatalogName());

		if(TextHelpers.CB("Legacy",schemaName)) {
			WriteTables(legacyTables, A_1);
		} else {
			WriteTables(marketingTables, A_1);
		}

	}

	private void WriteTables(WGi<string[]> tables, OperationContext A_1) {

		for(int i = 0; i < tables.qp(); i++) 
		{
		var table = tables.qH(i);
		if(!(TextHelpers.oW(A_1.TT().Tl("tablename")) || TextHelpers.CB(table[0], A_1.TT().Tl("tablename"))))
		   continue;
		A_1.Tq().nT("TableName", table[0]);
		A_1.Tq().nT("XPathById", table[1]);
		A_1.Tq().nT("XPath", table[2]);
		A_1.Tq().nT("SearchTable", table[3]);
		A_1.Tq().nT("BaseCatalogName", catalogName);
		A_1.Tq().nT("BaseSchemaName", schemaName);
		A_1.BH("TableType", "TABLE");
	
		
			for(int o = 4; o < table.Length; o++) {
				if(!TextHelpers.oW(table[o]))
					A_1.Tq().nT("QIUrl" + (o-3), table[o]);
			}
		
		A_1.Ts();
		}
	}

	public string jd() {
	string result = null;
	return result;
}
}
}
