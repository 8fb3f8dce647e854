/*
 * Runs x and then M on the given context and discards any exception either call throws. Ir returns
 * an empty string.
 */
using System;

using EvdeFen.Sql;

namespace djo250e {

    internal class DisconnectOperation : OperationBase, IOperation
    {      
      public void sC(OperationContext QConn) {
        
        try {
          
          this.x(QConn);
          this.M();

        } catch (Exception) {
          
        }
      }

      public String Ir() {

        string text = "";
        return text;
      }
    }
}
