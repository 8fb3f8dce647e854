using EvdeFen.Sql;

namespace djo250e {
  internal class GGh : Vx {
    public string Ir() {
      return "";
    }
    public void sC(QOP operation) {
      string uri = operation.bj("uri");
      string text = operation.bj("text");
      string handle = null;
      if (wI.jY(uri) && wI.jY(text)) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "URI or Text must be supplied."));
      }
      if (!wI.jY(uri)) {
        handle = GGP.v(operation, 1, uri);
      } else if (!wI.jY(text)) {
        handle = GGP.v(operation, 2, text);
      }
      operation.Cs("handle", handle);
      operation.Qb();
    }
  }
}
