/*
 * Sends an HTTP DELETE to the likes edge of the Target object. It follows the same steps as the
 * entity delete: required Target and AccessToken inputs, a versioned URL, the token, an optional
 * appsecret_proof, and then an exact {"success":true} check. Every failure, including the error
 * raised for a non-success body, is rethrown wrapped in QueryException.
 */
using System;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal class DeleteLikeOperation : OperationBase, IQueryRequest {
    //unlikes a target
    public void Yh(SelectRequest request) {
      Context = request;

      // post starts as null so that the finally block can tell whether an HttpPost was ever
      // created. If QX or the HttpPost constructor throws, post is still null and nothing is
      // released.
      HttpPost post = null;

      RequireField("Target", request, "DELETE");
      RequireField("AccessToken", request, "DELETE");

      HttpRequest httpRequest = new HttpRequest(request.ff());

      string token = request.fJ("AccessToken");

      // Start with the likes edge for the target
      string url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")) + StringHelper.qc(request.fJ("Target")) + "/likes";
      string secret = request.fJ("client_secret");

      // For a target T, the request goes to
      // graph.facebook.com/v{Version}/T/likes?access_token=..., and an appsecret_proof parameter
      // may follow it.
      if (url.IndexOf("access_token=") < 0 && !StringHelper.qP(token)) {
        url = url + "?access_token=" + StringHelper.qc(token);
      }

      // append the appsecret proof if the secret is set and useAppsecretProof is true
      if (!StringHelper.qP(token) && !StringHelper.qP(secret) && StringHelper.hk(request.fJ("UseAppsecretProof"), true)) {
        try {
          string proof = StringHelper.EM(Hasher.D(Hmac.r(StringHelper.aW(token), StringHelper.aW(secret)), 8));
          url = url + "&appsecret_proof=" + StringHelper.qc(proof);
        } catch (Exception ex) {
          throw new QueryException(ex);
        }
      }

      try {
        httpRequest.QX(url);
        post = new HttpPost(httpRequest);
        string response = new HttpClient().K(post, "DELETE");
        bool success = response.Trim().Equals("{\"success\":true}");
        if (!success) {
          throw ErrorMessages.CreateException("DeleteLikeException", "Error attempting to unlike the target {0}. {1}", 
                          request.fJ("target"), response);
        }
      } catch (Exception ex) {
        throw new QueryException(ex);
      } finally {
        bool noPost = post == null;
        if (!noPost) {
          post.O();
        }
      }
    }

    public string GetRequestBody() {
      string body = "";
      return body;
    }
  }
}
