/*
 * Dispatches a named exec operation. kZ runs L, registers the constraint type and the operation
 * name on the ProviderDataConnection, then hands crc to the operation class whose name matches.
 */
using EvdeFen.Sql;
using EvdeFen.ADO;

namespace ehp220I {
  class ExecOperation : OperationBase, IOperation {
      public void kZ(OperationContext operation)
      {
          L(operation); 
          string operationName;
          operationName = operation.wU("operationName");
          ProviderDataConnection connection;
          connection = (ProviderDataConnection)operation.wp("connection");
          connection.N(operation.wU("constraintType"), operationName);
          
          // Names are tried in turn and the first match returns. A name that matches none of the
          // four ends kZ with nothing handed off.
          if(FS.SG(operationName, "AddDocument"))
          {
              operation.aC(new AddDocumentOperation(), crc);
              return;
          }
          if(FS.SG(operationName, "GetOAuthAccessToken"))
          {
              operation.aC(new GetOAuthAccessTokenOperation(), crc);
              return;
          }
          if(FS.SG(operationName, "GetOAuthAuthorizationURL"))
          {
              operation.aC(new GetOAuthAuthorizationUrlOperation(), crc);
              return;
          }
          if(FS.SG(operationName, "RefreshOAuthAccessToken"))
          {
              operation.aC(new RefreshOAuthAccessTokenOperation(), crc);
              return;
          }
      }

      public string rX() {
          return null;
      }
  }
}
