using System;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// One batch executor: the rows (parameter sets) added to one statement text (IW, counted in c),
  /// the parsed statement (l, M), the statement it runs on (C, O) and whether databases are
  /// schemas (w, set by f). QueryCommand.e runs it through Texts and keeps each row's count (d) and error (u).
  /// </summary>
  internal abstract class BatchExecutor {
    protected internal int c;
    protected internal SqlParser l;
    protected internal MariaDBStatement C;
    protected internal bool w;
    private int[] counts = new int[0];
    private Exception[] errors = new Exception[0];

    protected BatchExecutor(MariaDBStatement helper, SqlParser sqlParser) {
      C = helper;
      l = sqlParser;
    }

    public SqlParser M() {
      return l;
    }

    public IDataStatement O() {
      return C;
    }

    public void f(bool databasesAreSchemas) {
      w = databasesAreSchemas;
    }

    public abstract void IW(QueryParameterCollection parameters);

    /// <summary>The statement texts to send, in order.</summary>
    protected internal abstract OtW<string> Texts();

    /// <summary>Whether each text carries exactly one row (else the texts together carry all rows).</summary>
    protected internal virtual bool OneRowPerText(int texts) {
      return true;
    }

    /// <summary>The number of rows added.</summary>
    public int Y() {
      return c;
    }

    public int d(int row) {
      return row >= 0 && row < counts.Length ? counts[row] : 0;
    }

    public Exception u(int row) {
      return row >= 0 && row < errors.Length ? errors[row] : null;
    }

    /// <summary>
    /// Keeps what one text did for its rows: a text of one row gets the rows it affected; a text
    /// of several rows (a merged INSERT) gives each row 1 while the affected count lasts.
    /// </summary>
    internal void Record(int firstRow, int rows, int affected, Exception error) {
      if (counts.Length != c) {
        counts = new int[c];
        errors = new Exception[c];
      }
      for (int r = firstRow; r < firstRow + rows && r < c; r++) {
        errors[r] = error;
        if (error != null) {
          counts[r] = 0;
        } else if (rows == 1) {
          counts[r] = affected;
        } else {
          counts[r] = affected > 0 ? 1 : 0;
          affected--;
        }
      }
    }
  }

  /// <summary>
  /// The executor when batched statements are not rewritten: each row is the statement with that
  /// row's values bound, sent on its own.
  /// </summary>
  internal sealed class SingleRowBatchExecutor : BatchExecutor {
    private readonly OtW<string> texts = new OtW<string>();
    private SqlBuilder builder;

    public SingleRowBatchExecutor(MariaDBStatement helper, SqlParser sqlParser) : base(helper, sqlParser) {
    }

    public override void IW(QueryParameterCollection parameters) {
      c++;
      if (parameters == null || parameters.Size() == 0 || l.GetStatement() == null) {
        texts.Add(C.v());
        return;
      }
      if (builder == null) {
        builder = SqlBuilder.CreateBuilder("MySQL");
        RebuildOptions options = builder.GetBuildOptions();
        options.SetResolveParameterValues(true);
        builder.SetBuildOptions(options);
      }
      ParameterBinder.C(l, parameters, ((KP)C.GetConnection()).mo());
      texts.Add(builder.Build(l.GetStatement()));
    }

    protected internal override OtW<string> Texts() {
      return texts;
    }
  }

  internal sealed partial class RewritingBatchExecutor {
    /// <summary>The merged statements closed off (S), then the open one (K).</summary>
    protected internal override OtW<string> Texts() {
      OtW<string> texts = new OtW<string>();
      for (int i = 0; i < P(); i++) texts.Add(S(i));
      if (K().Length > 0) texts.Add(K());
      return texts;
    }

    /// <summary>Rows merged into multi-row INSERTs share their statements' counts.</summary>
    protected internal override bool OneRowPerText(int texts) {
      return texts == c;
    }
  }

  internal partial class QueryCommand {
    /// <summary>
    /// Runs a batch executor's texts one after another for their effect, keeping each row's count;
    /// the first error is kept for its rows and thrown.
    /// </summary>
    public void e(BatchExecutor batch) {
      OtW<string> texts = batch.Texts();
      bool single = batch.OneRowPerText(texts.AI());
      string own = sql;
      int total = 0;
      try {
        for (int i = 0; i < texts.AI(); i++) {
          sql = texts.EF(i);
          int affected;
          try {
            affected = Affected();
          } catch (Exception ex) {
            if (single) batch.Record(i, 1, 0, ex);
            else batch.Record(0, batch.Y(), 0, ex);
            throw;
          }
          if (single) batch.Record(i, 1, affected, null);
          total += affected;
        }
        if (!single) batch.Record(0, batch.Y(), total, null);
      } finally {
        sql = own;
      }
    }

    /// <summary>Sends the text (COM_QUERY) and reads every reply: the rows the OK packets report, summed; an error packet throws.</summary>
    private int Affected() {
      MariaDBPacketReader replies = Send(3, true);
      int affected = 0;
      while (true) {
        byte[] packet = replies.Y(true);
        int kind = ClientPackets.G(packet, -1);
        if (kind == 255) {
          VPc error = ServerPackets.O(new VSP(packet), session.R(), session.ql());
          throw new YS("Statement", error.n());
        }
        if (kind != 0) throw new YS("Statement", "A batched statement returned rows.");
        OkPacket ok = ServerPackets.f(new VSP(packet), session.R(), session.ql());
        affected += ok.S();
        if (!ok.t(8)) return affected;
      }
    }
  }

  internal static partial class ClientPackets {
    /// <summary>Whether the connection shows the server's databases as schemas (catalog left empty) rather than as catalogs.</summary>
    public static bool u(IDataConnection connection) {
      object option = connection.GetDbOption(DbOptions.SupportsMultipleSchemas);
      return option is bool && (bool)option;
    }
  }
}

namespace sr240k {
  internal static partial class ServerPackets {
    /// <summary>
    /// Writes COM_STMT_EXECUTE for a prepared statement: its id, no cursor, one iteration, then
    /// (with parameters) the NULL bitmap, the types bound anew and the values: bytes as a blob,
    /// every other value as text in the session's encoding (a date-time as the server's literal),
    /// which the server converts to the parameter's type.
    /// </summary>
    public static void O(VSt packet, int statementId, EvdeFen.Sql.QueryParameterCollection parameters, System.Text.Encoding encoding) {
      packet.IT(23);
      for (int k = 0; k < 4; k++) packet.IT(statementId >> (8 * k));
      packet.IT(0);
      packet.IT(1); packet.IT(0); packet.IT(0); packet.IT(0);
      int count = parameters == null ? 0 : parameters.Size();
      if (count == 0) return;
      byte[] nulls = new byte[(count + 7) / 8];
      object[] values = new object[count];
      for (int i = 0; i < count; i++) {
        object v = parameters.Get(i).GetOriginalValue();
        if (v == null || v is System.DBNull) nulls[i / 8] |= (byte)(1 << (i % 8));
        else values[i] = v is byte[] ? v : (object)(v is YH ? Vbq.R((YH)v, null) : parameters.Get(i).GetValueAsString());
      }
      packet.Ik(nulls);
      packet.IT(1);
      for (int i = 0; i < count; i++) {
        packet.IT(values[i] == null ? 6 : values[i] is byte[] ? 252 : 253);
        packet.IT(0);
      }
      for (int i = 0; i < count; i++) {
        if (values[i] == null) continue;
        byte[] data = values[i] as byte[] ?? encoding.GetBytes((string)values[i]);
        WriteLength(packet, data.Length);
        packet.Ik(data);
      }
    }

    private static void WriteLength(VSt packet, long length) {
      if (length < 251) { packet.IT((int)length); return; }
      int size = length < 65536 ? 2 : length < 16777216 ? 3 : 8;
      packet.IT(size == 2 ? 252 : size == 3 ? 253 : 254);
      for (int k = 0; k < size; k++) packet.IT((int)(length >> (8 * k)));
    }
  }
}
