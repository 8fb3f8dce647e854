/*
 * Lists the entries of a filesystem or directory one page at a time. Each pass sends a signed GET
 * with a list query and reads the x-ms-continuation response header to decide whether to loop
 * again. The response goes to a JsonObjectReader at /json/paths/, and W gives the reader this
 * object. Its Iw renames each output item and pushes it to the context.
 */
using System;
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	/// ADLSGen2 Select Operation
	internal class AdlsGen2SelectOperation : MIRORELOperation, Eg
	{
		private readonly string uri;
		
		/// <summary>
		/// Set by BuildQuery when a directory is listed. Iw then keeps only the part of each name
		/// after its last '/'.
		/// </summary>
		private bool stripDirectory;

		public void Exec(MIRORELContext context)
		{
			MIRORELItem input = OgK.a();
			Vn.Cn(context.GetInputItem(), input, true); 
			
			AdlsGen2Helper.Hw pathInfo = AdlsGen2Helper.Hw.J (this.uri);

			string account = Vn.Or (pathInfo.V, input.GetAttr ("account"));
			string baseUrl = AdlsGen2Helper.N (this.uri, account);
			string accessKey = input.GetAttr ("accesskey");
			 
			string continuation = null;
			string relativePath = AdlsGen2Helper.P (pathInfo.F, "", false);
			
			do 
			{ 
				// Headers and token are rebuilt on every page, because the signed text includes
				// the URL with its continuation value.
				EnO h = AdlsGen2Helper.E ();
				
				string url = baseUrl + relativePath + this.BuildQuery (pathInfo.dcq, continuation);              			
				
				// Cleared before each request, so a page without the header ends the loop.
				continuation = null;
				
				string token = AdlsGen2Helper.g (accessKey, account, url, "GET", "", "", h);
				input.SetAttr ("token", token);
				
				AdlsGen2Client t = new AdlsGen2Client ();
				string response = t.D (input, url, "GET", h);
				
				//Set next page properties for this iteration.
				EnO headers = t.m();           
				if(headers != null && headers.ContainsKey("x-ms-continuation")) 
				{
					continuation = (String)headers.E("x-ms-continuation");				
				}

				JsonObjectReader r = new JsonObjectReader(context);
				r.W(this);
				r.D (response, "/json/paths/");
		
			} while (continuation != null);                
		}

		private string BuildQuery(string directory, string continuation)
		{
			// "/" stands for the filesystem root, so no directory parameter is sent.
			if(directory.Equals("/"))
			{
				directory = "";
			}

			Ogr<Vw> query = new Ogr<Vw>();
			query.Add(new Vw("recursive", "false"));
			query.Add(new Vw("resource", "filesystem"));
			query.Add(new Vw("timeout", "901"));
			
			// On every page trailing slashes are removed from the directory.
			if(!Vn.cm(directory) && !Vn.cm(continuation))
			{
				this.stripDirectory = true;
				query.Add(new Vw("continuation", continuation));
				query.Add(new Vw("directory", AdlsGen2Helper.o(directory)));
			}
			else if(!Vn.cm(directory))
			{
				this.stripDirectory = true;
				query.Add(new Vw("directory", AdlsGen2Helper.o(directory)));
			}
			else if(!Vn.cm(continuation))
			{
                query.Add(new Vw("continuation", continuation));
            }
			
			String result = au.J(query);
			return result;
        }

        public void Iw(MIRORELContext context)
		{
			MIRORELItem item = context.GetOutputItem();
			string name = item.GetAttr("name");
			if(this.stripDirectory)
			{
				// Example: "dir/sub/a.txt" becomes "a.txt"; a name with no '/' stays whole because
				// LastIndexOf gives -1.
				name = Enw.U(name, name.LastIndexOf('/') + 1);
			}	

			// Directories get a trailing '/', so "sub" becomes "sub/".
			string suffix = Vn.Oc(item.GetAttr("isDirectory"), false) ? "/" : "";
			item.SetAttr("name", name + suffix);				
			context.PushItem ();	
		}

		public string Info()
		{
			string s = null;
			return s;
		}
	}
}
