/*
 * Deletes one Graph object by sending an HTTP DELETE to its versioned id URL. Yh first requires
 * the ID and AccessToken inputs. It then adds the token and, when enabled, an appsecret_proof
 * derived from the token and client_secret. Any body other than the exact text {"success":true} is
 * a failure, and every failure reaches the caller wrapped in QueryException.
 */
using System;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal class DeleteEntityOperation : OperationBase, IQueryRequest {
    //deletes an entity
    public void Yh(SelectRequest request) {
      Context = request;

      RequireField("ID", request, "DELETE");
      RequireField("AccessToken", request, "DELETE");

      HttpRequest httpRequest = new HttpRequest(request.ff());

      string url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("version")) + StringHelper.qc(request.fJ("id"));
      string token = request.fJ("AccessToken");
      string secret = request.fJ("client_secret");
      // The URL built above has no query string yet, so the token starts it with '?'. An
      // appsecret_proof added later then follows with '&'.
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

      httpRequest.QX(url);

      HttpPost post = new HttpPost(httpRequest);
      try {
        string response = new HttpClient().K(post, "DELETE");
        // The comparison is exact after trimming the ends. A success body with extra fields or
        // inner spacing is treated as an error, and the raw response is placed into the message.
        bool success = response.Trim().Equals("{\"success\":true}");
        if (!success) {
          throw ErrorMessages.CreateException("DeleteEntityException", "Error attempting to delete Id {0}. {1}", request.fJ("id"), response);
        }
      } catch (Exception ex) {
        throw new QueryException(ex);
      } finally {
        post.O();
      }
    }

    public string GetRequestBody() {
      string body = "";
      return body;
    }
  }
}
