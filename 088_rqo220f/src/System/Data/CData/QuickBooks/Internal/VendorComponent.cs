using System.CodeDom;
using System.Data.CData;
using System.Data.CData.QuickBooks;

namespace System.Data.CData.QuickBooks.Internal {
  internal class VendorComponent : KQX,Xzf {
    public VendorComponent() {
    }

    public VendorComponent(OperationItem request) {
      XzD.Wi(request, this);
    }

  }

}
