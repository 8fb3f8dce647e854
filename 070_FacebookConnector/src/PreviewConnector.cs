using System;
using System.Data;
using EvdeFen;
using EvdeFen.Sql;

namespace FacebookConnector
{
    /// <summary>
    /// Class to get a preview of an ad.
    /// </summary>
    internal class PreviewConnector : ConnectorBase, IQueryRequest, IResultPager
    {
        /// <summary>
        /// Returns an empty marker.
        /// </summary>
        public string GetDefaultMarker() 
        {
            String keyName = "";

            return keyName;
        }

        /// <summary>
        /// Method to prepare the GET request. Setup is done here.
        /// </summary>
        /// <param name="request">The <code>SelectRequest</code> to retreive the request properties</param>
        public void Yh(SelectRequest request)
        {
             this.Initialize(request);
             RequestParams.Vf("RelationType","previews");
             RequestParams.Vf("Target",Context.fJ("AdCreativeId"));

             string queryParameter = "ad_format=" + Context.fJ("adformat");
             RequestParams.Vf("ExtraUrlParameters",queryParameter);

             try
             {
                SendRequest(new GraphConnectionRequest(), RequestParams,this);          
            }
             catch(QueryException ex)
            {
			    throw new QueryException(ex);
            }
            
             Fetch(true);
        }

        /// <summary>
        /// Read the iframe address from the preview body and write it to the output.
        /// </summary>
        /// <param name="response">The values of the response.</param>
        public void Yp(DataRow response) 
        {
            String body = response.fg("body");
            if(!StringHelper.qP(body) && body.IndexOf("<iframe src=") > -1)
            {
                String url = TextHelper.C(body, body.IndexOf("<iframe src=\"") + 13);
                url = TextHelper.p(url, 0, url.IndexOf('"'));

                Context.Bl("url", StringHelper.Ei(url));
                Context.fg();
            }
        }
    }
} 
