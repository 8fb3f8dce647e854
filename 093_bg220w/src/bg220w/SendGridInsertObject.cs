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
/// Insert CloudObject.
/// </summary>
internal class SendGridInsertObject:SendGridCloudObjectBase,ISendGridOperation,IRowReceiver {
	private string createdId = null;
	private string apiKeyId = null;
	private bool hasResult = false;

	public void jF(OperationContext a)
	{
		this.Initialize(a);

		string url = UrlBuilder.Ha();
		pKY<string> passedColumns = new pKY<string>();
		passedColumns.Add("list_id");
		string postData = BuildPostData(TableName, passedColumns);

		if(TextHelpers.CB("schedules", TableName)) {
			string campaignId = TV.JT(Query.GetStatement().GetColumns(), "marketingcampaignid");
			string sendAt = TV.JT(Query.GetStatement().GetColumns(), "sendat");
			url = TextHelpers.ac(url, "{campaign_id}", campaignId);
			if(TextHelpers.CB(sendAt, "now")) {
				url += "/now";
				postData = "";
			} else {
				postData = "{ \"send_at\": " + DateTimeValue.J(sendAt, false, true).rb() + " }";
			}
		}

		this.Reader.nT("url", url);
		this.Reader.nT("postdata", postData);
		this.Reader.nT("requesttype", "POST");
		this.Region.Mn(new qWi(), this.Reader, this);

		if(hasResult) {
			this.Region.BH("@affectedrows", "1");
			this.Region.Ts();
		}

		if(!TextHelpers.oW(createdId)) {
			if(!TextHelpers.oW(apiKeyId)) {
				this.Region.BH("apikeyid", apiKeyId);
			}
			this.Region.BH("id", createdId);
			this.Region.Ts();
		}
	}

	public string jd() {
	string result = null;
	return result;
}

	public void jH(NamedValueItem a) {
		hasResult = true;
		createdId = a.Tl("id");
		apiKeyId = a.Tl("api_key_id");
	}
}
}
