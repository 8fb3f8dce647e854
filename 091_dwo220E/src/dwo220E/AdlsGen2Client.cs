/*
 * Sends Azure Data Lake requests described by a settings item. D and P return the response text
 * from Od.R, while X returns nothing and gives its connection the y handler from the constructor.
 * Each call replaces the connection field with a new HttpExchange and releases it with L in a
 * finally block. The field keeps that exchange afterward, so m can read its response headers.
 * SetHeaders puts the token attribute into RR and then copies each extra header.
 */
using System;
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	internal class AdlsGen2Client
	{
		private HttpExchange connection;
		/// <summary>
		/// Set only by the one-argument constructor and passed to connection.E in X.
		/// </summary>
		private y handler;

		public AdlsGen2Client()
		{
		}

		public AdlsGen2Client(y handler)
		{
			this.handler = handler;
		}

		public string D(MIRORELItem a, string url, string method, EnO headers)
		{
			string response = P(a, url, method, headers, null);
			return response;
		}

		public string P(MIRORELItem a, string url, string method, EnO headers, byte[] body)
		{
			HttpRequestSettings options = new HttpRequestSettings(a); 
			options.Op(url);
			options.RU(null);			
			
			connection = new HttpExchange(options);
			
			Od t = new Od();		

			SetHeaders (a, headers, options);	
			
			if(body != null)
			{
				connection.i(body);
			}
			
			string res;
			try 
			{
				res = t.R (connection, method);
			}
			finally 
			{
				connection.L ();
			}
			return res;
		}

		public void X(MIRORELItem a, string url, string method, EnO headers)
		{
			HttpRequestSettings p = new HttpRequestSettings(a);
			p.Op(url);
			p.RU(null);           
			p.Ow(1000);            
			
			connection = new HttpExchange(p);			

			connection.E(this.handler);        	

			SetHeaders (a, headers, p);

			try 
			{
				connection.F (method);
			}
			finally 
			{
				connection.L ();
			}
		}

		private void SetHeaders(MIRORELItem a, EnO extraHeaders, HttpRequestSettings headers)
		{
			string token = a.GetAttr("token");           
			string url = a.GetAttr("uri");
			if(!Vn.cm(token))
			{
				//For gen1 (ADL), we need to use "Bearer " before actual token.
				if(url.StartsWith("adl://"))
				{
					headers.RR("Bearer " + token);
				}
				else if(url.StartsWith("abfs://") || url.StartsWith("abfss://"))
				{
					headers.RR(token);
				}
			}

			if(extraHeaders != null)
			{
				Ech keys = Vn.hW(extraHeaders);
				while(keys.VH())
				{
					string key = (string)keys.Vd();
					headers.m(key, (String)extraHeaders.E(key));
				}
			}
		}

		/// <summary>
		/// Callers use this after D to read response headers such as the paging header; it returns
		/// null before any request.
		/// </summary>
		public EnO m()
		{
			if(this.connection != null)
			{
				return this.connection.D();
			}
			return null;
		}	
	}
}
