using EvdeFen.Sql;

namespace djo250e {
  internal class DomOpenOperation : IOperation {
    public string Ir() {
      return "";
    }
    public void sC(OperationContext operation) {
      string uri = operation.bj("uri");
      string text = operation.bj("text");
      string handle = null;
      if (TextUtil.jY(uri) && TextUtil.jY(text)) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "URI or Text must be supplied."));
      }
      if (!TextUtil.jY(uri)) {
        handle = DomHandleStore.v(operation, 1, uri);
      } else if (!TextUtil.jY(text)) {
        handle = DomHandleStore.v(operation, 2, text);
      }
      operation.Cs("handle", handle);
      operation.Qb();
    }
  }
}
