using System;

using EvdeFen.Sql;

namespace rto220B {
  /// <summary>
  /// Test Connection operation. It succeeds if an authenticated request to Twitter does not throw.
  /// </summary>
  internal class TestConnectionOperation : OperationDispatcherBase, ITwitterOperation, IOperationRowHandler {
    #region Functionality

    public void tD(OperationContext t) {
      //Call the parent method.
      f(t, false);

      //Get the values of the connection properties related to authentication.
      string strUserId = ConnectionProperties.e(cpb);
      string strScreenName = ConnectionProperties.n(cpb);
      bool bUseAppOnlyAuthentication = false;

      if (!TextHelpers.lk(cpb.GetConnectionProperty("useapponlyauthentication")))
        bUseAppOnlyAuthentication = TextHelpers.vx(cpb.GetConnectionProperty("useapponlyauthentication"), false);

      // With full user credentials and app-only off, this checks the OAuth keys by making a
      // request without user and password values.
      if (!TextHelpers.lk(strUserId) && !TextHelpers.lk(strScreenName) && !bUseAppOnlyAuthentication) {
        try {
          //Do a query without user credentials to check the OAuth keys.
          S.Jo("user", "");
          S.Jo("password", "");
          ((IOperationRunner)(object)t).NJ(new StatusHomeTimelineOperation(), S, this);
        }
        catch (Exception ex) {
          throw ErrorMessages.b("Test Connection", "Could not authenticate to Twitter: {0}", TextHelpers.JA(ex));
        }
      }
      else {
        // The app-only check runs a search, which needs a search term. A user id is still required
        // here.
        if (bUseAppOnlyAuthentication && !TextHelpers.lk(strUserId)) {
          //Do a query that explicitly requires public-info-only application-only authentication.
          S.Jo("searchterms", "melmetro");
          ((IOperationRunner)(object)t).NJ(new SearchOperation(), S, this);
        }
        else
          throw ErrorMessages.b("Test Connection", "Could not authenticate to Twitter. Please enter your user credentials to authenticate.");
      }
    }

    public String tp() {
      TextBuilder xmlSchema = new TextBuilder();
      xmlSchema.Il("<mirorel:info                     desc='Tests the connection to Twitter.'>");
      xmlSchema.Il("<input name='*'               desc='No input should be necessary.' />");
      xmlSchema.Il("<output name='*'              desc='No output should be necessary.' />");
      xmlSchema.Il("</mirorel:info>");
      return xmlSchema.ToString();
    }

    #endregion
    #region Callbacks

    /// <summary>
    /// Rows are discarded. Only an exception from the request means a failed connection.
    /// </summary>
    public void tc(NamedValueItem u) {
      //Ignore any responses; so long as they don't throw, the connection checks out.
    }

    #endregion
  }
}
