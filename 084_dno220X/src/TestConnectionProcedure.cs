using System;
using EvdeFen.Sql;

namespace dno220X {
  /// <summary>
  /// Verify connectivity by running a SuiteQL query
  /// </summary>
  internal class TestConnectionProcedure : OperationBase, IProviderOperation {
    /// <summary>
    /// Routine text, empty for this routine
    /// </summary>
    public string fI() {
      return "";
    }

    /// <summary>
    /// Execute the routine
    /// </summary>
    /// <param name="arguments">Arguments</param>
    public void ft(qAx arguments) {
      j(arguments);

      // A fixed one-column query against customer is enough to prove the credentials and endpoint
      // work.
      String dataStr = "{\"q\":" + xG.uJ("SELECT id FROM customer") + "}";

      BxK.p(o, csz, dataStr);
      // The url is built from the connection property before the query routine runs, so it must be
      // set after the request body.
      o.HD("url", BxK.l(csz.GetConnectionProperty(Bnw.c), 1, 0));

      SuiteQlCallOperation suiteQLRoutine = new SuiteQlCallOperation();

      // Run the query.
      this.S(suiteQLRoutine, arguments, o, null);
    }
  }
}
