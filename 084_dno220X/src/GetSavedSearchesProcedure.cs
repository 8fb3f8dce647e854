/*
 * Lists saved searches through GetSavedSearchOperation, optionally narrowed by a searchtype
 * criterion, and passes each received row on through csy together with the requested search type.
 */
using EvdeFen.Sql;
using dno;

namespace dno220X {
  internal class GetSavedSearchesProcedure : OperationBase, IProviderOperation, IRowReceiver {

    /// <summary>
    /// Kept on the instance so that fG can attach the search type to each row.
    /// </summary>
    internal string searchType = null;

    public string fI() {
      return "";
    }

    /// <summary>
    /// Process the SelectStatement and obtain results.
    /// </summary>
    public void ft(qAx p) {
      j(p);
      searchType = uA.jI(cta.GetSelect().GetCriteria(), "searchtype");
      if (!xG.AI(searchType)) {
        o.HD("searchtype", searchType);
      }
      S(new GetSavedSearchOperation(), p, o, this);
    }

    public void fG(qKl qAy2) {
      // Rows without an internalid key take one from recordref_internalid.
      if (qAy2.sc().ContainsKey("internalid")==false)
      {
        qGf fields = (qGf)qAy2.sc();
        fields.O("internalid", fields.e("recordref_internalid"));
      }
      csy.DB().sV(true);
      csy.DB().sE(qAy2.sc());
      csy.DB().sk(qAy2.sY());
      csy.XG("searchtype", searchType);
      csy.Du();
    }
  }
}
