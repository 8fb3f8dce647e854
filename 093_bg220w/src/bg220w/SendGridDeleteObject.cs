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
/// Delete CloudObject.
/// </summary>
internal class SendGridDeleteObject:SendGridCloudObjectBase,ISendGridOperation,IRowReceiver {
	private string deletedId = null;

	public void jF(OperationContext a1)
	{
		this.Initialize(a1);

		this.Reader.nT("url",UrlBuilder.Ha());
		this.Reader.nT("requesttype","DELETE");
	
		qWi request = new qWi();
		this.Region.Mn(request,this.Reader, this);
		if (request.Q()) {
		this.Region.BH("@affectedrows","1");
		this.Region.Ts();
		}

		if(!TextHelpers.oW(deletedId)) {
			this.Region.BH("id",deletedId);
			this.Region.Ts();
		}
	}
	
	public string jd() {
	string result = null;
	return result;
}
	
	public void jH(NamedValueItem a) {
		deletedId = a.Tl("id");
	}
}
}
