/*
 * Builds Graph read URLs and sends them through ExecuteRequest. ExecuteRead uses the URL input
 * unless StringHelper.qP holds for it. Otherwise, a GET reads the objects named by the required ID
 * input, and any other method reads /me/. It then adds the access token and an optional
 * appsecret_proof, choosing '?' or '&' by whether the URL already holds a '?'.
 */
using System;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal abstract class ReadOperationBase : RequestOperationBase {

    public string BuildUrl(SelectRequest request, string ids) {
      string url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version"));
      // A comma in ids switches to the ids= form, which fetches several objects in one call. It
      // also moves the data root from the default /json/data to /json.
      bool multiple = !(ids.IndexOf(",") == -1);
      if (!multiple) {
        // For a single id 123 with Fields name,id, the result is
        // graph.facebook.com/v{Version}/123/?fields= followed by the qc-processed field list.
        url = url + ids + "/?";
      } else {
        //for multiple ids
        url = url + "/?ids=" + StringHelper.qc(ids) + "&";
        SetDataPath("/json");
      }

      string fields = GetFieldsParameter(request);
      multiple = StringHelper.qP(fields);
      if (!multiple) {
        url = url + "fields=" + fields;
      }

      string result = url;
      return result;
    }

    /// <summary>
    /// Builds the url that queries the current user.
    /// </summary>
    /// <param name="request">A map of operational metadata</param>
    /// <returns>The url to query against to get the current user</returns>
    public string BuildMeUrl(SelectRequest request) {
      string url = string.Format("https://graph.facebook.com/v{0}/me/", request.fJ("Version"));
      return url;
    }

    public void ExecuteRead(SelectRequest request, string method) {
      string url = request.fJ("URL");
      bool flag = !StringHelper.qP(url);
      if (!flag) {
        // Without a URL input, only the method GET builds an id URL; any other method value goes
        // to /me/. The ID check runs only on the GET path.
        flag = !method.Equals("GET");
        if (!flag) {
          url = BuildUrl(request, RequireField("ID", request, "SELECT"));
        } else {
          url = BuildMeUrl(request);
        }
      }

      string token = request.fJ("AccessToken");
      string secret = request.fJ("client_secret");
      if (url.IndexOf("access_token=") < 0 && !StringHelper.qP(token)) {
        // For example, .../123/?fields=name becomes .../123/?fields=name&access_token=..., while
        // .../me/ becomes .../me/?access_token=....
        url = url + ((url.IndexOf('?') == -1) ? "?" : "&") + "access_token=" + StringHelper.qc(token);
      }

      // append the appsecret proof if the secret is set and useAppsecretProof is true
      if (!StringHelper.qP(token) && !StringHelper.qP(secret) && StringHelper.hk(request.fJ("UseAppsecretProof"), true)) {
        try {
          string proof = StringHelper.EM(Hasher.D(Hmac.r(StringHelper.aW(token), StringHelper.aW(secret)), 8));
          url = url + ((url.IndexOf('?') == -1) ? "?" : "&") +
                    "appsecret_proof=" + StringHelper.qc(proof);
        } catch (Exception ex) {
          throw new QueryException(ex);
        }
      }

      ExecuteRequest(request, url);
    }

    private string GetFieldsParameter(SelectRequest request) {
      string fields = "";
      string result;
      bool flag = StringHelper.qP(request.fJ("Fields"));
      if (!flag) {
        fields = StringHelper.qc(request.fJ("Fields"));
      }

      result = fields;
      return result;
    }
  }
}
