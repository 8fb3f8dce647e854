/*
 * Renames a file inside its own directory. The old path goes in the x-ms-rename-source header with
 * a leading slash. The PUT is sent to a URL made from that directory plus the renameto name,
 * signed with that header included, and sent through AdlsGen2Client.D.
 */
using System;
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	/// ADLSGen2 Rename Operation
	internal class AdlsGen2RenameOperation : MIRORELOperation
	{
		/// <summary>
		/// Keeps everything up to and including the last '/' and appends the new name:
		/// "dir/old.txt" with "new.txt" gives "dir/new.txt". A path with no '/' gives just
		/// "new.txt".
		/// </summary>
		private static String k(string currentUri, string newName)
		{
			if(currentUri.IndexOf('/') > -1)
			{
				return currentUri.Substring (0, currentUri.LastIndexOf('/') + 1) + newName;
			}
			else
			{
				return newName;
			}
		}

		public void Exec(MIRORELContext context)
		{
			MIRORELItem input = OgK.a();
			Vn.Cn(context.GetInputItem(), input, true); 
			
			string uri = input.GetAttr ("uri");
			AdlsGen2Helper.Hw pathInfo = AdlsGen2Helper.Hw.J (uri);
			 
			string account = Vn.Or (pathInfo.V, input.GetAttr("account"));
			string baseUrl = AdlsGen2Helper.N(uri, account);           
			
			//Setting token.
			string accessKey = input.GetAttr("accesskey");           
			
			// The same scheme prefixes as in the uri are stripped from the new name.
			string newFileName = AdlsGen2Helper.Hw.y (input.GetAttr("renameto"));

			string relativePath = AdlsGen2Helper.P(pathInfo.F, AdlsGen2RenameOperation.k(pathInfo.dcq, newFileName), false);
			
			Vn.Fm (newFileName, "Please specify the new name of the file");
			Vn.Fm (pathInfo.dcq, "URI cannot be null. Please specify a valid file.");
			
			EnO h = AdlsGen2Helper.E();
			h.h ("x-ms-rename-source", AdlsGen2Helper.P (pathInfo.F, pathInfo.dcq, true));

			string url = baseUrl + relativePath;			
			
			string token = AdlsGen2Helper.g (accessKey, account, url, "PUT", "", "", h);
			input.SetAttr ("token", token);

			AdlsGen2Client t = new AdlsGen2Client ();
			t.D (input, url, "PUT", h);
		}	

		public string Info()
		{
			string s = null;
			return s;
		}
	}
}
