namespace ew220P
{
  /// <summary>
  /// The implementation of the TESTCONNECTION command. It requests the list of databases
  /// from the data source, so a failing connection surfaces as an exception.
  /// </summary>
  internal class TestConnectionOperation : OperationBase, IOperation
  {
    public void FB(OperationContext context)
    {
      E(context);

      // limit=1 keeps the response to one database name, since only success or failure of the
      // request matters.
      T.pR("url", ckw + "/_all_dbs?limit=1");
      T.pR("requesttype", "get");
      T.pR("repeatelementxpath", "/json");

      context.hn(new RequestBuilder(), T);
    }

    public string Fj()
    {
      var result = default(string);
      return result;
    }
  }
}
