using System;



using EvdeFen.Sql;

namespace djo250e {
  internal class DomGetOperation : IOperation {
    public string Ir() {
      return "";
    }
    public void sC(OperationContext operation) {
      jy reader = DomHandleStore.a(operation, operation.bj("handle"));
      QzL map = TextUtil.bd(operation.QQ(), "map:*");
      if (map.k() == 0) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "At least one entry for map:* required by DOMGet operation"));
      }
      QMz<GGB> repeatNodes = new QMz<GGB>();
      if (operation.bV("repeatelement") > 0) {
        for (int index = 0; index < operation.bV("repeatelement"); index++) {
          string path = TextUtil.aT(operation.CC("repeatelement", index), "");
          if (TextUtil.jY(path)) {
            repeatNodes.Add(new GGB("", ""));
          } else {
            repeatNodes.y(DomHandleStore.R(reader, path));
          }
        }
      } else {
        repeatNodes.Add(new GGB("", ""));
      }
      bool itemMode = TextUtil.au(TextUtil.aT(operation.bj("repeatmode"), "ITEM"), "ITEM");
      for (int i = 0; i < repeatNodes.H(); ++i) {
        GGB node = repeatNodes.d(i);

        string basePath = node.H();
        if (!TextUtil.jY(basePath) && !basePath.EndsWith("/")) {
          basePath += "/";
        }
        QzQ names = map.d();
        while (names.Uh()) {
          string name = (string)names.UG();
          string relativePath = (string)map.x(name);
          string value = DomHandleStore.F(reader, basePath + relativePath);
          if (itemMode) {
            if (value != null) {
              operation.Cs(name, value);
            }
          } else {
            operation.Dj(name, (value == null) ? "" : value, i);
          }
        }
        if (itemMode) {
          operation.Qb();
        }
      }
      if (!itemMode) {
        operation.Qb();
      }
    }
  }
}
