/*
 * Hands one of several request objects, along with ckg, to batchRow.Be, chosen by a chain of bh.GF
 * checks on the operationName value against fixed procedure names. The first check also consults
 * the AuthSchema setting, so GetOAuthAccessToken under AzureMSI gets its own request type instead
 * of the general one.
 */
using EvdeFen.Sql;
using System.Data.Common;
using System.Security.Cryptography;

namespace fx220L {
    internal class ExecProcedureOperation : WorksheetOperationBase, IOperation {
        
          public void aI(OperationContext batchRow) {
            x(batchRow);
            string operationName = batchRow.GT("operationName");
            N.F(batchRow.GT("constraintType"), operationName);
            // The AzureMSI test has to come before the plain GetOAuthAccessToken branch below,
            // because that branch checks only the operation name and would otherwise take this
            // case too.
            bool boolean_must_return1 = bh.GF(operationName, "GetOAuthAccessToken") && bh.GF(ckg.GV("AuthSchema"), "AzureMSI");
            if (boolean_must_return1) {
              batchRow.Be(new XAN(), ckg);
            }
 else {
              boolean_must_return1 = bh.GF(operationName, "GetOAuthAccessToken");
              if (boolean_must_return1) {
                batchRow.Be(new XpZ(), ckg);
              }
 else {
                boolean_must_return1 = bh.GF(operationName, "GetOAuthAuthorizationURL");
                if (boolean_must_return1) {
                  batchRow.Be(new XXC(), ckg);
                }
 else {
                  boolean_must_return1 = bh.GF(operationName, "RefreshOAuthAccessToken");
                  if (boolean_must_return1) {
                    batchRow.Be(new XXp(), ckg);
                  }
 else {
                    boolean_must_return1 = bh.GF(operationName, "GetAdminOAuthAuthorizationUrl");
                    if (boolean_must_return1) {
                      batchRow.Be(new XpG(), ckg);
                    }
 else {
                      // An operationName that passes none of these checks falls through with no
                      // request handed on and no error raised.
                      boolean_must_return1 = bh.GF(operationName, "AddWorksheet");
                      if (boolean_must_return1) {
                        batchRow.Be(new Xpi(), ckg);
                      }
                    }
                  }
                }
              }
            }
          }
        
        /// <summary>
        /// Returns an empty string, not null.
        /// </summary>
        public string au() {
            string result = "";
            return result;
        }
        
    }
}
