using System.CodeDom;
using System.Data.CData;
using System.Data.CData.QuickBooks;

namespace System.Data.CData.QuickBooks.Internal {
  internal class KQK : KQX,Xzf {
    public KQK() {
    }

    public KQK(OperationItem request) {
      XzD.Wi(request, this);
    }

  }

}
