using System;
using System.IO;
using EvdeFen.Sql;

namespace PostgresDriver {
  /// <summary>
  /// Design-time information of the driver: its connection properties as one flat table
  /// (ConnectionPropertyCatalog).
  /// </summary>
  internal interface IDesignTimeInfo {
    string[] GetPropertyTable();
  }

  /// <summary>
  /// A byte stream as the driver reads it (StreamAdapter): flush, shut down, time-out, the bytes
  /// available, skipping and reading.
  /// </summary>
  internal abstract class DriverStream {
    public abstract void Flush();

    public abstract void Shutdown();

    public abstract void SetTimeout(int milliseconds);

    public abstract int GetLength();

    public abstract bool HasData();

    public abstract void Skip(int count);

    public abstract int Read(byte[] buffer, int offset, int count);
  }

  /// <summary>
  /// A stream's calls under the short names StreamAdapter forwards to: t flush, O shut down,
  /// A time-out, C the bytes left, D read exactly n bytes, u read.
  /// </summary>
  internal sealed class StreamCalls {
    private readonly Stream stream;

    public StreamCalls(Stream stream) {
      this.stream = stream;
    }

    public void t() {
      stream.Flush();
    }

    public void O() {
      stream.Close();
    }

    public void A(int milliseconds) {
      if (stream.CanTimeout) {
        stream.ReadTimeout = milliseconds;
        stream.WriteTimeout = milliseconds;
      }
    }

    /// <summary>The bytes left to read (a stream that can't tell gives 0).</summary>
    public int C() {
      return stream.CanSeek ? (int)Math.Min(int.MaxValue, stream.Length - stream.Position) : 0;
    }

    /// <summary>Reads exactly count bytes into buffer.</summary>
    public void D(byte[] buffer, int count) {
      int done = 0;
      while (done < count) {
        int n = stream.Read(buffer, done, count - done);
        if (n <= 0) {
          throw new EndOfStreamException();
        }
        done += n;
      }
    }

    public int u(byte[] buffer, int offset, int count) {
      return stream.Read(buffer, offset, count);
    }
  }

  /// <summary>
  /// Writes bytes at a position of a store and reads them back in order (PrimaryBufferAdapter,
  /// SecondaryBufferAdapter: the store's two sets of routines in ByteStore).
  /// </summary>
  internal abstract class BufferAccessor {
    public abstract void Write(long position, byte[] buffer, int offset, int count);

    public abstract long Read(byte[] buffer, int offset, int count);
  }

  internal partial class RecordWriter {
    /// <summary>What a pushed record is handed to.</summary>
    internal delegate void RecordHandler(int start, int length);

    /// <summary>A pushed record: where it starts, its length and its handler.</summary>
    internal sealed class Record {
      public int Start;
      public int Length;
      public RecordHandler Handler;
    }

    /// <summary>The stack of pushed records: slots 1 to 99 of Items, Top the last one used.</summary>
    internal sealed class RecordBuffer {
      public int Top;
      public Record[] Items = new Record[100];
    }

    /// <summary>A push past the stack's last slot.</summary>
    private static void HandleOverflow(RecordBuffer buffer, RecordHandler handler) {
      throw new InvalidOperationException("The record stack is full (" + (buffer.Items.Length - 1) + " records).");
    }
  }

  /// <summary>
  /// The OAuth layer of the data-access chain: answers the OAuth procedures (GetOAuthAuthorizationUrl,
  /// GetAdminConsentURL) for the Azure sign-in schemes. No Azure AD client is here (the driver's
  /// authenticator refuses those schemes too), so they are refused.
  /// </summary>
  internal sealed class OAuthDataAccess : ProxyIDataAccess {
    public OAuthDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }

    private static Exception Refused() {
      return new NotSupportedException("OAuth sign-in (AzureAD, AzurePassword, AzureMSI) is not available: no Azure AD client is here.");
    }

    public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      throw Refused();
    }

    public override PreparedResult PrepareQuery(IDataStatement statement) {
      throw Refused();
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      throw Refused();
    }
  }

  /// <summary>
  /// The dummy result of the testmode_dummyresult connection property: no columns and no rows.
  /// </summary>
  internal static class DummyResult {
    public static IResultSet T() {
      return new EmptyResult();
    }

    private sealed class EmptyResult : IResultSet {
      private bool closed;

      public bool Previous() { return false; }
      public bool Next() { return false; }
      public bool Absolute(int row) { return false; }
      public void Close() { closed = true; }
      public ColumnInfo[] GetMetadata() { return new ColumnInfo[0]; }
      public object GetValue(int colIndex) { throw new IndexOutOfRangeException("The dummy result has no columns."); }
      public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
      public int GetColumnCount() { return 0; }
      public int GetRowsAffected() { return 0; }
      public void AddNextPageWatcher(INextPageWatcher watcher) { }
    }
  }
}
