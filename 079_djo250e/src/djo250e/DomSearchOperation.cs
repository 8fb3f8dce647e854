using System;





using EvdeFen.Sql;

namespace djo250e {
  internal class DomSearchOperation : IOperation {
    public string Ir() {
      return "";
    }
    public void sC(OperationContext operation) {
      string handle = operation.bj("handle");
      string jsonPath = operation.bj("jsonpath");
      if (TextUtil.jY(jsonPath)) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "JSONPath required by DOMSearch"));
      }
      if (!TextUtil.jY(handle)) {
        QMz<GGB> nodes = DomHandleStore.R(DomHandleStore.a(operation, handle), jsonPath);
        for (int index = 0; index < nodes.H(); ++index) {
          GGB node = nodes.d(index);
          if (node != null) {
            operation.Cs("jsonpath", node.H());
            operation.Cs("name", node.i());
            operation.Cs("type", node.y());
            operation.Qb();
          }
        }
        return;
      }
      object previous = operation.pD("_json");
      GGu document = (GGu)previous;
      string uri = operation.bj("uri");
      string text = operation.bj("text");
      if (!TextUtil.jY(uri)) {
        if (document == null || !document.lAD(uri)) {
          handle = DomHandleStore.v(operation, 1, uri);
          document = (GGu)DomHandleStore.a(operation, handle);

        }
      } else if (!TextUtil.jY(text)) {
        if (document == null || !document.lAD(text)) {
          handle = DomHandleStore.v(operation, 2, text);
          document = (GGu)DomHandleStore.a(operation, handle);
        }
      } else if (document == null) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "Unable to find Json object, make sure the file has been loaded."));
      }
      try {
        string currentPath = (handle == null) ? document.I() : null;
        QMz<GGB> nodes = DomHandleStore.R((jy)document, CombinePath(currentPath, jsonPath));

        operation.CQ("_json", document);
        try {
          for (int index = 0; index < nodes.H(); ++index) {
            GGB node = nodes.d(index);
            if (node != null) {
              document.Eb(node.H());


              operation.Cs("jsonpath", node.H());
              operation.Cs("name", node.i());
              operation.Cs("type", node.y());
              operation.Qb();

              if (currentPath != null) {
                document.Eb(currentPath);
              }
            }
          }
        } finally {
          if (currentPath != null) {
            document.Eb(currentPath);
          }
          operation.CQ("_json", previous);
        }
      } finally {
        if (handle != null) {
          DomHandleStore.c(handle);
        }
      }
    }
    private string CombinePath(string basePath, string path) {
      string result;
      if (TextUtil.jY(basePath)) {
        result = path;
      } else if (TextUtil.jY(path)) {
        result = basePath;
      } else if (path.StartsWith("/")) {
        result = path;
      } else if (basePath.EndsWith("/")) {
        result = basePath + path;
      } else {
        result = basePath + "/" + path;
      }
      return result;
    }
  }
}
