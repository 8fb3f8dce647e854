/*
 * Uploads a video to the Target the same way as the photo upload. URL takes precedence over
 * FileSource as Source, and OverrideContentType is cleared only for FileSource. It sends title
 * instead of published. A LookupException mentioning an unknown error is turned into a
 * try-again-later error.
 */
using System;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal class UploadVideoOperation : ConnectorBase, IQueryRequest {
    public void Yh(SelectRequest request) {
      Configure(request, true);
      RequestParams.fU("url");
      FacebookConnectionUtil.N(request, Connection, RequestParams);

      bool flag = !FacebookConnectionUtil.q(Connection);
      if (!flag) {
        FacebookConnectionUtil.e(Context, Connection, RequestParams);
      }

      string fileSource = request.fJ("FileSource");
      string url = request.fJ("URL");
      // The check fails only when StringHelper.qP holds for both URL and FileSource.
      flag = !StringHelper.qP(url) || !StringHelper.qP(fileSource);
      if (!flag) {
        throw ErrorMessages.CreateException("", "Either the URL or the Filesource needs to be specified to upload {0}.", "videos");
      }

      flag = !StringHelper.qP(url);
      if (!flag) {
        RequestParams.Vf("Source", fileSource);
        RequestParams.Vf("OverrideContentType", "");
      } else {
        RequestParams.Vf("Source", url);
      }

      RequestParams.Vf("Target", request.fJ("Target"));
      RequestParams.Vf("MediaType", "videos");
      RequestParams.Vf("caption", request.fJ("caption"));
      RequestParams.Vf("title", request.fJ("title"));

      try {
        request.BA(new UploadRequest(), RequestParams);
      } catch (LookupException ex) {
        // The exception text, after StringHelper.ad and StringHelper.qv, is searched for "unknown
        // error occurred". A match is replaced by an error with code "500" and an empty argument.
        // Any other LookupException is rethrown unchanged.
        flag = !StringHelper.qv(StringHelper.ad(ex)).Contains("unknown error occurred");
        if (!flag) {
          throw ErrorMessages.CreateException("500", "Facebook could not upload the media. Please try again later.", "");
        }
        throw ex;
      }
    }

    public string GetRequestBody() {
      string body = null;
      return body;
    }
  }
}
