using System;
using System.Collections.Generic;







using EvdeFen.Sql;

namespace djo250e {
  internal class DomHandleStore {



    private static int counter = 0;

    private static QzL handles = new QzL();
    private static object syncRoot = new object();

    public static string v(OperationContext operation, int mode, string source) {
      object document = Open(operation, mode, source);
      lock (syncRoot) {
        string handle = NewHandle();
        DomHandleStore.handles.e(handle, document);
        return handle;
      }
    }

    public static void c(string handle) {
      if (handle != null && DomHandleStore.handles.ContainsKey(handle)) {
        lock (syncRoot) {
          DomHandleStore.handles.Remove(handle);
        }
        return;
      }
      throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "The handle '" + handle + "' is invalid."));
    }

    public static jy a(OperationContext operation, string handle) {
      if (TextUtil.jY(handle)) {
        return (jy)DomHandleStore.OpenFromUri(operation, 1);
      }
      object document = DomHandleStore.Lookup(handle);
      if (document is jy) {
        return (jy)document;
      }
      throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "The mode is not matched. The handle is not a valid EJSON handle."));
    }

    private static object OpenFromUri(OperationContext operation, int mode) {
      string uri = operation.bZ(operation.bj("uri"));
      if (TextUtil.jY(uri)) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "The attribute handle or uri is required by the current operation."));
      }
      object result;
      try {
        result = DomHandleStore.Open(operation, mode, uri);
      } catch (LO) {
        throw;
      } catch (Exception innerException) {
        throw yw.cj(innerException, new ErrorRecord(ErrorSource.DATA_SOURCE, "Opening the XML file failed. " + TextUtil.rY(innerException)));
      }
      return result;
    }

    private static object Open(OperationContext operation, int mode, string source) {
      object result;
      try {
        GGC reader = new GGC(source);
        reader.PQ("StringProcessingOptions=3");
        reader.R(true);
        ID connection;


        if (mode == 1) {
          connection = (ID)operation.pD("connection");
          connection.t(VS.t, "JsonRead");
          reader.w(source);
        } else if (mode == 2) {
          reader.i(source);
        } else {
          throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "Unknown open mode"));
        }
        reader.e();
        reader.d();
        result = reader;
      } catch (LO) {
        throw;
      } catch (Exception innerException) {
        throw yw.cj(innerException, new ErrorRecord(ErrorSource.DATA_SOURCE, "Opening the Json file failed. " + TextUtil.rY(innerException)));
      }
      return result;
    }

    private static string NewHandle() {
      string text = null;
      lock (syncRoot) {
        while (text == null || DomHandleStore.handles.ContainsKey(text)) {
          text = Convert.ToString(++counter);
        }
        return text;
      }
    }

    private static object Lookup(string handle) {
      lock (syncRoot) {
        if (handle != null && DomHandleStore.handles.ContainsKey(handle)) {
          return DomHandleStore.handles.x(handle);
        }
      }
      throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "The handle '" + handle + "' is invalid."));
    }

    public static QMz<GGB> R(jy reader, string path) {
      if (reader == null) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "Reader must be set"));
      }
      QMz<GGB> nodes = new QMz<GGB>();
      string originalPath = reader.I();
      try {
        if (!TextUtil.jY(path) && reader.Ep(path)) {
          reader.Eb(path);
          if (path.EndsWith("/")) {
            if (reader.f() == 1) {
              AddArrayItems(nodes, reader, path);
            } else {
              int count = reader.s();
              if (count > 0) {
                for (int j = 0; j < count; ++j) {
                  GGB node = new GGB();
                  string childPath = reader.d(j);
                  reader.Eb(childPath);
                  node.w(reader.D());
                  node.L(reader.H());
                  node.x(reader.T());
                  node.y(reader.I());
                  nodes.Add(node);
                  reader.Eb("..");
                }
              } else {
                GGB node2 = new GGB();
                node2.w("@");
                node2.L(reader.H());
                node2.x(reader.T());
                node2.y(reader.I());
                nodes.Add(node2);
              }
            }
          } else {
            GGB node3 = new GGB();
            node3.w(reader.D());
            node3.L(reader.H());
            node3.x(reader.T());
            node3.y(path);
            nodes.Add(node3);
          }
        }
      } finally {
        reader.Eb(originalPath);
      }
      return nodes;
    }

    private static void AddArrayItems(QMz<GGB> nodes, jy reader, string path) {
      int num = 1;
      while (true) {
        string itemPath = ItemPath(path, num);
        if (!reader.Ep(itemPath)) {
          break;
        }
        reader.Eb(itemPath);
        GGB node = new GGB();
        string name = "[" + num + "]";
        node.w(name);
        node.L(reader.H());
        node.x(reader.T());
        node.y(reader.I());
        nodes.Add(node);
        num++;
      }
    }

    private static string ItemPath(string text, int num) {
      if (text.EndsWith("/")) {
        return text + "[" + num + "]";
      }
      return text + "/[" + num + "]";
    }

    public static string F(jy reader, string path) {
      if (reader == null) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "Reader must be set"));
      }
      string originalPath = reader.I();
      try {
        if (!TextUtil.jY(path) && reader.Ep(path)) {
          reader.Eb(path);
          return reader.T();
        }
      } finally {
        reader.Eb(originalPath);
      }
      return null;
    }
  }
}
