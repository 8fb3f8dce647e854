/*
 * Fills a request settings item from the connection held in the operation context under
 * "connection". It chooses the live or sandbox request URI, copies the login id and transaction
 * key, and marks the post data as encoding-sensitive and the transactionkey URL parameter as
 * sensitive. A missing login id or transaction key stops the call with a code "500" error that
 * names the property.
 */
namespace ixmerio {
  internal class EndpointSettings {
    public static void q(ixmerio.OperationContext context, ixmerio.ScriptItem settings) {
      EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)(context.lu("connection"));
      ixmerio.StatementHelpers.q(settings, connection);
      // ak is given false as its fallback, so the live URI is used unless ak reports usesandbox as
      // true.
      bool isLive = !ixmerio.ValueHelpers.ak(connection.GetConnectionProperty("usesandbox"), false);
      if (isLive) {
        settings.ul("uri", "https://api.authorize.net/xml/v1/request.api");
      }
      else {
        settings.ul("uri", "https://apitest.authorize.net/xml/v1/request.api");
      }

      bool missing = ixmerio.ValueHelpers.rW(connection.GetConnectionProperty("loginid"));
      object[] args;
      if (!missing) {
        settings.ul("loginid", connection.GetConnectionProperty("loginid"));
      }
      else {
        string code = "500"; 
        string message = "Connection property {0} is required";
        args = new object[1];
        args[0] = "LoginId";
        throw ixmerio.OperationErrors.c(code, message, args);
      }

      missing = ixmerio.ValueHelpers.rW(connection.GetConnectionProperty("transactionkey"));
      if (!missing) {
        settings.ul("transactionkey", connection.GetConnectionProperty("transactionkey"));
      }
      else {
        string code = "500"; 
        string message = "Connection property {0} is required";
        args = new object[1];
        args[0] = "TransactionKey";
        throw ixmerio.OperationErrors.c(code, message, args);
      }

      settings.ul("encodingsensitivepostdata", "true");
      settings.ul("sensitiveurlparams", "transactionkey");
    }
  }
}
