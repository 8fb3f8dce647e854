using EvdeFen.Sql;

namespace quabera
{ 
  internal class ResponseErrorListener : IResponseEndListener
  {
    public ResponseErrorListener()
    {
    }
    /// <summary>
    /// Rethrows any request error; a 404 is turned into xBS that keeps the original message.
    /// </summary>
    public void xp(int b, byte[] d, Tw e)
    {
      if (e != null)
      {
        if (b == 404)
        {
          e = new xBS(CT.Hm(e));
        }

        throw e;
      }
    }
    #region IDiagListener Members

    public void ia(string msg)
    {
      //nothing to do, this is to setup an interface to get 
      //a callback from the provider for diagnostic messages
    }
    #endregion //IDiagListener Members

  }
}
