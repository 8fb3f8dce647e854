/*
 * Streams rows from a list of files as one result, one page per Exec call. The file list and the
 * open row iterator live in a state object kept in the connection's state store under
 * "AggregateIterator", so each later call resumes where the previous one stopped. Each file is
 * read through a nested RowStreamOperation iterator opened by OpenIterator, and every row is
 * copied to the output with the file's URI and a running row number added. A failing row read
 * sends the file to SkipFile, which records it in ErrorInfo and moves on to the next file.
 */
using System;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
  /// <summary>Aggregate selects across multiple files.</summary>
  internal class AggregateSelectOperation : FileOperationBase, MIRORELOperation {
    /// <summary>
    /// State kept between Exec calls, going by its use here: Q is the current file's iterator, N
    /// the file URIs, k the index of the file being read, g whether the next row still needs a
    /// schema check, J the rows pushed in the current call, y the running row number across all
    /// files, and o a count of self-rescheduled calls.
    /// </summary>
    public sealed class nU : aJ {
      public MIRORELIterator Q;
      public String[] N;
      public Boolean g;
      public int J = 0;
      public int k = 0;
      public int o = 0;
      public int y = 0;
      public void cx() {
        this.Q.End();
      }
    }
    public void Exec(MIRORELContext context) {
      a(context);
      ConnectionStateStore store = (ConnectionStateStore)context.GetObject("StateStore");
      nU state = (nU)store.Yd("AggregateIterator");
      if (state == null) {
        jI();
        state = new nU();
        state.N = F(FileFormatSettings.F(context, cyy, store));
        // When no files resolve, nothing is pushed and no state is stored, so the next call starts
        // from scratch.
        if (state.N.Length == 0) {
          return;
        }
        OpenIterator(state);
        store.MV("AggregateIterator", state);
      }
      MIRORELIterator iterator = state.Q;
      // Opens files in turn until one yields a row; a file whose fresh iterator is empty advances
      // k.
      while (!iterator.HasNext() && state.k < state.N.Length) {
        iterator = OpenIterator(state);
        if (!iterator.HasNext()) {
          state.k++;
        }
      }
      if (state.k >= state.N.Length && !iterator.HasNext()) {
        return;
      }
      // X is the page size taken from the PageSize attribute (5000 by default), so one call pushes
      // at most X rows.
      while(iterator.HasNext() && state.J < X) {
        MIRORELItem output = context.GetOutputItem();
        output.UseVectorItem(true);
        output.ClearAttrs(null);
        MIRORELItem row = null;
        try {
          row = iterator.Next();
          // Only the first row read after OpenIterator is checked against the table schema.
          if (state.g) {
            CheckSchema(row);
            state.g = false;
          }
        } catch (System.Exception px) {
          // SkipFile runs and then this call ends, so no later row of the failed file is pushed.
          SkipFile(state, iterator, px);
          return;
        }
        String[] names = row.ListAttrs();
        foreach (String name in names) {
          output.SetAttr(name, row.GetAttr(name));
        }
        output.SetAttr("URI", state.N[state.k]);
        // y is never reset between files, so row numbers keep counting across the whole aggregate.
        output.SetAttr("rows@next", "" + state.y++);
        context.PushItem();
        state.J++;
      }
      // A page shorter than X means the iterator ran dry; the operation re-invokes itself, and on
      // the 101st short page o drops back to 0 without a call.
      if (state.J < X) {
        state.o++;
        if (state.o > 100) {
          state.o = 0;
        } else {
          context.Call(new AggregateSelectOperation(), cyy);
        }
      }
      state.J = 0;
    }
    
    /// <summary>
    /// Every table column except URI must be a key of the row. After leaving out the keys URI,
    /// rows@next, _ResourceURI and the empty key, the row must have exactly one key fewer than the
    /// table has columns. Example: 4 columns including URI and row keys a, b, c, _ResourceURI give
    /// 4 - 1 = 3 on both sides, so the row passes.
    /// </summary>
    private void CheckSchema(MIRORELItem row) {
      // Verify outputschema matches current row so we don't produce bad data
      ColumnInfo[] columns = au.k(cyx, base.y.GetStatement().GetTableName());
      foreach (ColumnInfo column in columns) {
        String columnName = column.GetColumnName();
        if (!(columnName.Equals("URI") || row.GetKeyIndex().ContainsKey(columnName))) {
          throw OperationErrors.E("500", "File does not match schema.");
        }
      }
      int extra = 0;
      if (row.GetKeyIndex().ContainsKey("URI")) {
        extra++;
      }
      if (row.GetKeyIndex().ContainsKey("rows@next")) {
        extra++;
      }
      if (row.GetKeyIndex().ContainsKey("_ResourceURI")) {
        extra++;
      }
      if (row.GetKeyIndex().ContainsKey("")) {
        extra++;
      }
      if (row.GetKeyIndex().Count - extra != columns.Length - 1) {
        throw OperationErrors.E("500", "File does not match schema.");
      }
    }
    /// <summary>
    /// Ends the failing iterator and ignores any error from that. Logs the file's URI and error
    /// text, opens the next file if there is one, and queues another call to continue from it.
    /// </summary>
    private void SkipFile(nU state, MIRORELIterator iterator, System.Exception error) {
      try { iterator.End(); } catch (System.Exception){ }
      if (state.k < state.N.Length) {
        o(state.N[state.k], Vn.yI(error));
      }
      state.k++;
      if (state.k < state.N.Length) {
        OpenIterator(state);
        cyx.Call(new AggregateSelectOperation(), cyy);
      }
    }
    /// <summary>
    /// Points the shared item cyy at file N[k] and opens a RowStreamOperation iterator over it;
    /// setting g makes the first row of this file be schema-checked.
    /// </summary>
    private MIRORELIterator OpenIterator(nU state) {
      cyy.SetAttr("URI", state.N[state.k]);
      cyy.SetAttr("BASEURI", state.N[state.k]);
      cyy.SetAttr("@AggregateKey", "" + state.k);
      cyy.SetAttr("includeresourcecolumns", "true");
      state.Q = cyx.Iterate(new RowStreamOperation(), cyy);
      state.Q.SetOverflowPolicy(1);
      state.g = true;
      MIRORELIterator iterator = state.Q;
      return iterator;
    }
    public String Info() {
      String info = null;
      return info;
    }
  }
}
