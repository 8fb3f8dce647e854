/*
 * Picks the handler for an operation by its operationName and runs it through b.RW with e.
 * Configure runs first, and a name that matches no branch does nothing.
 */
using EvdeFen.Sql;
using HubSpotConnector;

namespace HubSpotConnector {
  internal class OperationDispatcher : HubSpotBatchConnector, IRequestHandler {    
    public virtual void Dispatch(ActionContext b) {
      Configure(b);
      string dl = b.Dl("operationName");
      ((ConnectorBase)this).n.s(b.Dl("constraintTypes"), dl);

      if (StringHelper.oE("GetOAuthAccessToken", dl)) {
        b.RW(new OAuthAccessTokenBuilder(), e);
      }
      else if (StringHelper.oE("GetOAuthAuthorizationURL", dl)) {
        b.RW(new OAuthAuthorizationUrlBuilder(), e);
      }
      else if (StringHelper.oE("RefreshOAuthAccessToken", dl)) {
        b.RW(new ColumnStateFilter(), e);
      }
      else if (StringHelper.oE("CreateSchema", dl)) {
        b.RW(new LL(), e);
      }
      else if (StringHelper.oE("DeleteFile", dl)) {
        b.RW(new FileDeleteOperation(), e);
      }
      else if (StringHelper.oE("UploadFile", dl)) {
        b.RW(new FileUploadOperation(), e);
      }
      else if (StringHelper.oE("DownloadFile", dl)) {
        b.RW(new FileDownloadOperation(), e);
      }
      else if (StringHelper.bY(new string[3] { "CreateCustomObject", "UpdateCustomObject", "DeleteCustomObject" }, dl, true)) {
        b.RW(new CustomObjectOperation(), e);
      }
      else if (StringHelper.bY(new string[3] { "CreateCustomProperty", "UpdateCustomProperty", "DeleteCustomProperty" }, dl, true)) {
        b.RW(new CustomPropertyOperation(), e);
      }
    }

    public string GetUrlSuffix() {
      // Returns an empty string, where the file operations return null.
      string url = "";
      return url;
    }
  }
}
