using System;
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
	/// Contact import CloudObject.
	/// </summary>
	internal class ImportMarketingContactsObject : ISendGridOperation
	{
		public void jF(OperationContext a)
		{
			NamedValueItem reader = a.TH();
			string strJson = BuildRequestJson(a);
			TextHelpers.aZ(a.TT(), reader, false);
			reader.nT("url", "https://api.sendgrid.com/v3/marketing/contacts/imports");
			reader.nT("requesttype", "PUT");
			reader.nT("postdata", strJson);
			reader.nT("repeatelementxpath", "/json");
			NamedValueItem[] result = a.Bw(new qWi(), reader);

			if(result !=null && result.Length > 0)
			{
				string jobId = result[0].Tl("job_id");
				RequestSettings uploadLinkReader = new RequestSettings(a.TT());
				uploadLinkReader.GH(result[0].Tl("upload_uri"));
				//Got the below headers from only one sitution. There might be more, but couldn't verify due to error arising from the file source.
				uploadLinkReader.v(result[0].Tl("upload_headers_header"), result[0].Tl("upload_headers_value"));
				uploadLinkReader.v("Content-Type", "application/octet-stream");
				HttpRequestClient parser = new HttpRequestClient(uploadLinkReader);
				parser.m(LocalFiles.Ip(a, a.Tn("FilePath"), 2));
				parser.G(new pm());
				parser.r("PUT");
				if(parser.B() == 200)
				{
					a.BH("Success", "TRUE");
					a.BH("JobId", jobId);
				}
				else
					a.BH("Success", "FALSE");
				a.Ts();
			} else
				throw new OperationException("400", "Invalid input, Field Mappings not set properly");
		}

		public string BuildRequestJson(OperationContext region)
		{
			var jo = new JsonBodyWriter();
			jo.X("json/file_type", region.Tn("FileType"), BodyValueKind<WH>.o);
			if(!TextHelpers.oW(region.Tn("FieldMappings"))) {
				var fieldMappings = ToJsonArray(region, "FieldMappings") ;
				jo.X("/json/field_mappings", fieldMappings, BodyValueKind<WH>.I);
			}
			if(!TextHelpers.oW(region.Tn("ListIds"))) {
				var listIds = ToJsonArray(region, "ListIds");
				jo.X("/json/list_ids", listIds, BodyValueKind<WH>.I);
			}

			var strJson = jo.ToString();
			return strJson;
		}

		public string ToJsonArray(OperationContext region, string strIn){
			var builder = new TextBuilder("[");
			foreach(string item in TextHelpers.rS(region.Tn(strIn), ","))
			{
				if(!TextHelpers.oW(item)) {
					builder.qT(TextHelpers.CB(item, "null") ? item + "," : "\"" + item + "\"," );
				}
			}
			int last = builder.L(",");
			builder.S(last,last+1,"]");
			var ids = builder.ToString();
			return ids;
		}

		public string jd()
		{
			string result = "";
			return result;
		}

	}
}
