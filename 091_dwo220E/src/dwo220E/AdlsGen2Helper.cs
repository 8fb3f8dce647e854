/*
 * Builds the parts of an ADLS Gen2 request: the base URL (N), the relative path (P), the date and
 * version headers (E) and the SharedKey authorization value (public g). The public g calls U,
 * which fills the private g's string to sign: the method and eleven standard header slots on
 * separate lines, each extra header as name:value, then /account/path, then the query parameters.
 * That text is run through Hmac with the access key, and the result becomes "SharedKey
 * account:signature". Hw splits a uri into filesystem, path and account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	internal class AdlsGen2Helper
	{
		public AdlsGen2Helper()
		{
		}

		/// <summary>
		/// Only method, content length and content type are filled; every other slot is an empty
		/// string but still produces its own newline.
		/// </summary>
		private static string U(string account, string url, string method, string contentLength, string contentType, EnO headers)
		{
			string s = g(account, url, method, "", "", contentLength, "", contentType, "", "", "", "", "", "", headers);
			return s;
		}

		private static string g(string account, string url, string method, string contentEncoding, string contentLanguage, string contentLength, string contentMd5, string contentType, string date, string ifModifiedSince, string ifMatch, string ifNoneMatch, string ifUnmodifiedSince, string range, EnO headers)
		{
			Ena sb = new Ena();

			// These lines and their order are part of the signed text, so changing any of them
			// changes the signature.
			X(sb, method);
			X(sb, contentEncoding);
			X(sb, contentLanguage);
			X(sb, contentLength);
			X(sb, contentMd5);
			X(sb, contentType);
			X(sb, date);            
			X(sb, ifModifiedSince);
			X(sb, ifMatch);
			X(sb, ifNoneMatch);
			X(sb, ifUnmodifiedSince);
			X(sb, range);

			if(headers != null)
			{
				foreach(string key in Vn.dh(headers))
				{
					Q(sb, key, (String)headers.E(key));
				}
			}

			string path = new Vc(url).U();
			// The leading slash is removed so the text reads /account/fs/file rather than
			// /account//fs/file.
			if(!Vn.cm(path) && path.StartsWith("/"))
			{
				path = Enw.U(path, 1);
			}

			sb.VY("/").VY(account);
			if(!Vn.cm(path))
			{
				sb.VY("/").VY(Vn.cW(path));
			}
			
			// Each parameter adds "\nname:value" with the name lower-cased, in NameComparer order;
			// the text ends without a trailing newline.
			Ogr<Vw> parameters = F(url);
			foreach(Vw h in parameters)
			{
				sb.VY('\n').VY(h.F).VY(':').VY(h.u);
			}

			string s = sb.ToString();
			return s;
		}

		public static string g(string accessKey, string account, string url, string method, string contentLength, string contentType, EnO headers)
		{
			string signature;
			try 
			{
				string plainText = U(account, url, method, contentLength, contentType, headers);

				Hmac hmac = new Hmac();
				hmac.F(13);
				hmac.i(false);

				hmac.C(Vn.yl(accessKey));
				hmac.E(Vn.yt(plainText));
				
				hmac.U();
			
				signature = Vn.ym(hmac.D());			
			}
			catch(Exception ex)
			{
				// Any failure while hashing is wrapped in a MIRORELException with an empty code.
				throw new MIRORELException("", Vn.yI(ex), ex);
			}
			
			string s = "SharedKey " + account + ":" + signature;
			return s;
		}

		/// <summary>
		/// Call this once per request and sign the same table that is sent, so the signed date
		/// matches the sent one.
		/// </summary>
		public static EnO E()
		{
			String dt = Pn.O().Il("ddd, dd MMM yyyy HH:mm:ss") + " GMT";

			EnO h = new EnO ();
			h.h ("x-ms-date", dt);
			h.h ("x-ms-version", "2018-03-28");
						
			EnO s = h;
			return s;
		}

		/// <summary>
		/// Gives an empty list when Vn.cm(url) holds or there is no '?'. Pairs without '=' are
		/// dropped.
		/// </summary>
		private static Ogr<Vw> F(string url)
		{
			Ogr<Vw> h = new Ogr<Vw>();
			if(Vn.cm(url))
			{
				return h;
			}
			int i = url.IndexOf('?');
			if(i > -1)
			{
				url = Enw.U(url, i + 1);
				string[] p = Vn.KS(url, true, '&');
				
				foreach (string keyValue in p) 
				{
					int j = keyValue.IndexOf('=');
					if(j > -1)
					{
						string[] u = Vn.KS(keyValue, true, '=');
						h.Add(new Vw(Vn.cK(u[0].ToLower()), Vn.cK(u[1])));
					}
				}
			}			
		
			Vn.FK<Vw>(h, new NameComparer());
			return h;
		}

		private static void X(Ena k, string t)
		{
			k.VY(t).VY('\n');
		}

		private static void Q(Ena g, string name, string value)
		{
			g.VY(name).VY(':').VY(value).VY('\n');
		}

		/// <summary>
		/// Drops one trailing '/' or '\\', so "dir/" becomes "dir" and "dir//" becomes "dir/".
		/// </summary>
		public static string o(string path)
		{
			if(path.EndsWith("/") || path.EndsWith("\\"))
			{
				return Enw.F(path, 0, path.Length - 1);
			}
			return path;
		}

		/// <summary>
		/// Example: ("fs", "dir/a.txt", false) gives "fs/dir/a.txt"; with leadingSlash true it
		/// gives "/fs/dir/a.txt"; an empty path gives "fs"; all before Vn.cW.
		/// </summary>
		public static string P(string fileSystem, string path, bool leadingSlash)
		{
			string s = Vn.cW(Vn.FO("{0}{1}{2}", (leadingSlash && !fileSystem.StartsWith("/") ? "/" : "") + fileSystem, (path.StartsWith("/") || path.Length == 0 ? "" : "/") ,path)); 
			return s;
		}
		public static string N(string uri, string account)
		{
			string s = Vn.FO("http{0}://{1}.dfs.core.windows.net/", uri.StartsWith("abfss://") ? "s" : "", account); 
			return s;
		}
		
		private sealed class NameComparer: IComparer<Vw>
		{
			public int Compare(Vw a, Vw b)
			{
				int i = Vn.EJ(a.F, b.F);
				return i;
			}
		}

		public sealed class Hw
		{
			public string F = "";			
			public string dcq = "";
			public string V = "";

			private Hw()
			{
			}

			public static Hw J(string value)
			{
				string uri = Vn.Ki(y(value), "(/)\\1+", "/");
				if(Vn.cm(uri))
				{
					throw new SqlLayerException("Please specify the filesystem for the URI (e.g. abfss://myfilesystem/myuri)");
				}

				Hw info = new Hw();
				int at = uri.IndexOf("@");
				int fw = uri.IndexOf('/');
				if(at != -1)
				{
					info.F = Enw.F(uri, 0, at);
					if(uri.Contains(".dfs.core.windows.net"))
					{
						info.V = Enw.F(uri, at+1, uri.IndexOf(".dfs.core.windows.net"));	
					}					
				}
				else
				{
					info.F = Enw.F(uri, 0, fw > -1 ? fw : uri.Length);	
				}

				if(fw > -1)
				{
					info.dcq = Enw.U(uri, fw + 1);
				}
				return info;
			}

			public static string y(string value)
			{
				if(!Vn.cm(value))
				{
					if(value.StartsWith("adl://"))
					{                 
						return Enw.U(value, 6);                      
					}
					else if(value.StartsWith("abfs://"))
					{                 
						return Enw.U(value, 7); 
					}
					else if(value.StartsWith("abfss://"))
					{                 
						return Enw.U(value, 8); 
					}   
				}
				return value;
			}    
		}
	}
}
