/*
 * Shared POST logic for Graph write operations. A subclass sets Body or the entity id text, and
 * can set ContentType and the response path. It then calls ExecutePost with a URL that already has
 * a query string. ExecutePost adds the access token and an optional appsecret_proof before
 * sending. When AggregateResponse is true, the response goes into an AsyncRequest that pairs the
 * error message and each requested aggregate path with a name.
 */
using System;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal abstract class PostOperationBase : OperationBase {
    /// <summary>
    /// When Body is not null, it is sent through post.M and entityId is ignored.
    /// </summary>
    protected internal byte[] Body = null;
    // Boundary marker for multipart bodies.
    protected internal readonly string BoundaryMarker = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
    protected internal string ContentType = "";
    /// <summary>
    /// When false, ExecutePost returns after the request, without handing the response to
    /// AsyncRequest.
    /// </summary>
    protected internal bool AggregateResponse = true;

    // Root path of the response data.
    private string pathPrefix = "/json";
    // Posted when no body is set.
    private string entityId = "";

    public abstract string GetRequestBody();

    public void SetPathPrefix(string path) {
      //RootDataPath
      pathPrefix = path;
    }

    public void SetEntityId(string id) {
      entityId = id;
    }

    public void ExecutePost(SelectRequest request, string url) {
      Context = request;

      // ignore if the access token was already appended
      string token = request.fJ("AccessToken");
      string secret = request.fJ("client_secret");
      // The token is joined with '&', not '?'. The URL given to ExecutePost is therefore expected
      // to carry a query string already.
      if (url.IndexOf("access_token=") < 0 && !StringHelper.qP(token)) {
        url = url + "&access_token=" + StringHelper.qc(token);
      }

      // append the appsecret proof if the secret is set and useAppsecretProof is true
      // it defaults to true
      if (!StringHelper.qP(token) && !StringHelper.qP(secret) && StringHelper.hk(request.fJ("UseAppsecretProof"), true)) {
        try {
          string proof = StringHelper.EM(Hasher.D(Hmac.r(StringHelper.aW(token), StringHelper.aW(secret)), 8));
          url = url + "&appsecret_proof=" + StringHelper.qc(proof);
        } catch (Exception ex) {
          throw new QueryException(ex);
        }
      }

      HttpRequest httpRequest = new HttpRequest(request.ff());
      httpRequest.bk(true);
      // ContentType starts as "". Unless a subclass sets one that StringHelper.qP does not hold
      // for, the request goes out as application/x-www-form-urlencoded.
      if (!StringHelper.qP(ContentType)) {
        httpRequest.nP(ContentType);
      } else {
        httpRequest.nP("application/x-www-form-urlencoded");
      }
      httpRequest.QX(url);

      HttpPost post = new HttpPost(httpRequest);
      if (Body != null) {
        post.M(Body);
      } else {
        // Without a Body, the entity id text is sent through post.k, with every occurrence of
        // objectid replaced by object_id.
        post.k(entityId.Replace("objectid", "object_id"));
      }
      string response = "";
      try {
        response = new HttpClient().a(post);
      } catch (Exception ex) {
        throw new QueryException(ex);
      } finally {
        post.O();
      }

      if (AggregateResponse) {
        AsyncRequest asyncRequest = new AsyncRequest(request);
        NameValueCollection mappings = new NameValueCollection();
        mappings.N("/json/error/message", "errormessage");
        asyncRequest.j(AsyncRequest.adw);

        bool noFormat = StringHelper.qP(request.fJ("AggregateFormat"));
        if (!noFormat) {
          asyncRequest.e(request.fJ("AggregateFormat"));
        }

        NameValueCollection aggregatePaths = new NameValueCollection();
        // Each RelativeAggregateXPaths value is joined to pathPrefix with '/' and paired with the
        // RelativeAggregateXPathName value at the same index. With the default /json and an entry
        // id, the path is /json/id.
        for (int index = 0; index < request.fc("RelativeAggregateXPaths"); index++) {
          aggregatePaths.N(pathPrefix + "/" + request.BP("RelativeAggregateXPaths", index),
             request.BP("RelativeAggregateXPathName", index));
        }
        asyncRequest.u(aggregatePaths);
        asyncRequest.j(response, mappings, pathPrefix, true);
      }
    }
  }
}
