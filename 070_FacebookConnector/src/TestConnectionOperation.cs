/*
 * Checks a connection by running a one-row Graph request for the me target with the connection's
 * access token. Yh first stores Version in the request parameters. A missing token and any failure
 * of that request both end in a TestConnectionException.
 */
using System;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal class TestConnectionOperation : ConnectorBase, IQueryRequest {
    public void Yh(SelectRequest request) {
      Initialize(request);
      RequestParams.Vf("Version", StringHelper.hm(Connection.GetConnectionProperty("version"), "11.0"));
      ValidateConnection(request, RequestParams);
    }

    //test the connection
    public void ValidateConnection(SelectRequest request, DataRow parameters) {
      // The token check comes before any network call. A failing request keeps StringHelper.ad(e)
      // in the {0} slot of the thrown message.
      var noToken = StringHelper.qP(parameters.fg("AccessToken"));
      if (!noToken) {
        try {
          parameters.Vf("Target", "me");
          parameters.Vf("RelationType", "");
          parameters.Vf("Limit", "1");
          ((ConnectionAccess) request).BA(new GraphConnectionRequest(), parameters);
        } catch (Exception e) {
          throw ErrorMessages.CreateException("TestConnectionException", "Could not authenticate to Facebook: {0}.", StringHelper.ad(e));
        }
      } else {
        throw ErrorMessages.CreateException("TestConnectionException", "Could not authenticate to Facebook. Refer to the help documentation for instructions on authenticating to Facebook.");
      }
    }

    public string GetRequestBody() {
      string body = "";
      return body;
    }
  }
}
