/*
 * Downloads a WSDL document over HTTP GET from a fixed service address, replacing its query with
 * the one given and sending credentials when they are supplied.
 */
using System;
using System.IO;
using System.Net;

namespace Syrilix.Common
{
   public class WsdlSource
   {
      private readonly Uri _uri;
      private readonly NetworkCredential _credential;
      
      public WsdlSource(string url, NetworkCredential credential)
         : this(new Uri(url), credential)
      {
      }
      
      public WsdlSource(Uri uri, NetworkCredential credential)
      {
         _uri = uri;
         _credential = credential;
      }
      
      public Stream Open(string wsdlQuery)
      {
         var uriBuilder = new UriBuilder(_uri) { Query = wsdlQuery };
         var webRequest = (HttpWebRequest)WebRequest.Create(uriBuilder.Uri);
         webRequest.ContentType = "text/xml;charset=\"utf-8\"";
         webRequest.Method = "GET";
         webRequest.Accept = "text/xml";
         if (_credential != null)
            webRequest.Credentials = _credential;
         // The caller owns the returned stream and must dispose it. HTTP error statuses surface as
         // WebException from GetResponse.
         return webRequest.GetResponse().GetResponseStream();
      }
   }
}
