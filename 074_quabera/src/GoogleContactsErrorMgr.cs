using EvdeFen.Sql;
using System;

namespace quabera
{ 
  internal class GoogleContactsErrorMgr : IMessageTable
  {
    #region Message Dictionaries
    private xZY<string, string> D = null;

    #endregion //Message Dictionaries

    #region Constructor

    protected internal GoogleContactsErrorMgr()
    {
      D = new xZY<string, string>();
      D.T("Column {0} is required", "");
    }

    #endregion //Constructor

    #region Error Message Management

    /// <summary>
    /// Swaps in a mapped message only for the ErrorFactory.t kind and only when the mapping is non-empty;
    /// otherwise c is returned unchanged.
    /// </summary>
    public string d(string b, string c)
    {
      string msg = c;

      if (b.Equals(ErrorFactory.t))
      {
        string value = D.T(c);

        if (!CT.jF(value))
        {
          msg = value;
        }
      }

      return msg;
    }

    /// <summary>
    /// Builds the exception through the shared dch instance, so its message mapping applies.
    /// </summary>
    public static Tw j(string a, string b, params object[] c)
    {
      Tw x = ErrorFactory.S(dch, a, b, c);

      return x;
    }

    #endregion //Error Message Management

    public static GoogleContactsErrorMgr dch = new GoogleContactsErrorMgr();

  } // GoogleContactsErrorMgr
}
