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
/// Execute CloudObject.
/// </summary>
internal class SendGridExecuteObject:SendGridCloudObjectBase,Dl {
	public void jF(WlH a)
	{	
		Initialize(a);

		string operationName = a.Tn("operationName");
		ji connection = (ji) (a.Tq("connection"));
		connection.L(a.Tn("constraintType"), operationName);

		if(OD.CB(operationName,"SendTestCampaign")) 
		{
			a.BV(new qWj(), Reader);
		}
		
		if(OD.CB(operationName,"SendMail")) 
		{
			a.BV(new qWG(), Reader);
		}

		if(OD.CB(operationName,"DownloadCampaignAutomationStats")) 
		{
			a.BV(new qWA(), Reader);
		}	

		if(OD.CB(operationName,"AddRecipientToList")) 
		{
			a.BV(new qWl(), Reader);
		}

		if(OD.CB(operationName, "ImportMarketingContacts"))
		{
			a.BV(new ImportMarketingContactsObject(), Reader);
		}

		if(OD.CB(operationName, "GetImportContactsStatus"))
		{
			a.BV(new GetImportContactsStatusObject(), Reader);
		}

		if(OD.CB(operationName,"ListTables")) 
		{
			a.BV(new ListTablesObject(), Reader);
		}

		if(OD.CB(operationName,"ListColumns")) 
		{
			a.BV(new ListColumnsObject(), Reader);
		}	

	}
	
	public string jd() {
	string result = null;
	return result;
}
}
}
