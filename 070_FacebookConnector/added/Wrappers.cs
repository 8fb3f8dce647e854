using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FacebookConnector {
  /// <summary>Compares two rows (ColumnComparer: by ColumnName); GetColumnName is the name a row is listed under.</summary>
  internal abstract class ComparerBase<T> : IComparer<T> {
    public abstract int Compare(T left, T right);

    protected internal abstract string GetColumnName(T row);
  }

  /// <summary>The error a wrapper raises for an error of its component.</summary>
  internal class ClientException : Exception {
    public ClientException(Exception inner) : base(inner.Message, inner) {
    }
  }

  /// <summary>
  /// The bytes a message handler reads (e adds them); k() is their text, or, after N names a file, x() writes them
  /// there and returns the file's name.
  /// </summary>
  internal class StreamBuffer {
    private readonly MemoryStream bytes = new MemoryStream();
    private string target;

    public void e(byte[] data, int offset, int count) {
      bytes.Write(data, offset, count);
    }

    public string k() {
      return Encoding.UTF8.GetString(bytes.ToArray());
    }

    public void N(string file) {
      target = file;
    }

    public string x() {
      File.WriteAllBytes(target, bytes.ToArray());
      return target;
    }
  }

  /// <summary>The component a ConnectionWrapper wraps.</summary>
  internal partial class ConnectionWrapper {
    private nlJ fbw;
  }
}

namespace System.Data.CData.Facebook {
  /// <summary>The kind of a FacebookException; OtherError is 0, so an unset kind reads as OtherError.</summary>
  public enum ExceptionKind {
    OtherError,
    ConfigurationError,
    AuthenticationError,
    SqlSyntaxError,
    NetworkError,
    PermissionsError,
    ApiLimitError,
    CertValidation
  }
}
