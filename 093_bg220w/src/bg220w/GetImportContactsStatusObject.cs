using EvdeFen.Sql;

namespace bg220w
{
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
	/// Import status CloudObject.
	/// </summary>
	internal class GetImportContactsStatusObject : ISendGridOperation
	{

		public string jd()
		{
			string result = "";
			return result;
		}

		public void jF(OperationContext region)	
		{
			NamedValueItem reader = region.TH();
			TextHelpers.aZ(region.TT(), reader, false);

			reader.nT("url", "https://api.sendgrid.com/v3/marketing/contacts/imports/" +region.Tn("JobId"));
			reader.nT("requesttype", "GET");
			// Write the repeating element path as a query parameter.
			reader.nT("repeatelementxpath", "/json");

			NamedValueItem[] result = region.Bw(new qWi(), reader);
		
			if (result != null && result.Length > 0) {
				region.BH("Success", result[0].Tl("status"));
				region.BH("RequestedCount", result[0].Tl("results_requested_count"));
				region.BH("CreatedCount", result[0].Tl("results_created_count"));
				region.BH("UpdatedCount", result[0].Tl("results_updated_count"));
				region.BH("DeletedCount", result[0].Tl("results_deleted_count"));
			}
			else {
				region.BH("Success", "FALSE");
			}
			
			region.Ts();
		}

	}
}
