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
internal class SendGridExecuteObject:SendGridCloudObjectBase,ISendGridOperation {
	public void jF(OperationContext a)
	{	
		Initialize(a);

		string operationName = a.Tn("operationName");
		DataConnectionBase connection = (DataConnectionBase) (a.Tq("connection"));
		connection.L(a.Tn("constraintType"), operationName);

		if(TextHelpers.CB(operationName,"SendTestCampaign")) 
		{
			a.BV(new SendTestCampaignObject(), Reader);
		}
		
		if(TextHelpers.CB(operationName,"SendMail")) 
		{
			a.BV(new SendMailObject(), Reader);
		}

		if(TextHelpers.CB(operationName,"DownloadCampaignAutomationStats")) 
		{
			a.BV(new DownloadCampaignAutomationStatsObject(), Reader);
		}	

		if(TextHelpers.CB(operationName,"AddRecipientToList")) 
		{
			a.BV(new AddRecipientToListObject(), Reader);
		}

		if(TextHelpers.CB(operationName, "ImportMarketingContacts"))
		{
			a.BV(new ImportMarketingContactsObject(), Reader);
		}

		if(TextHelpers.CB(operationName, "GetImportContactsStatus"))
		{
			a.BV(new GetImportContactsStatusObject(), Reader);
		}

		if(TextHelpers.CB(operationName,"ListTables")) 
		{
			a.BV(new ListTablesObject(), Reader);
		}

		if(TextHelpers.CB(operationName,"ListColumns")) 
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
