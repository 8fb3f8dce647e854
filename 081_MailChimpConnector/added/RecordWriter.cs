namespace MailChimpConnector {
  /// <summary>An entry of a batch: two numbers and the target they go to.</summary>
  internal class Record {
    public int f;
    public int c;
    public FlushTarget L;
  }

  /// <summary>Up to 99 entries (slots 1 to 99 of R); r counts the slots used.</summary>
  internal class RecordBatch {
    public int r;
    public Record[] R = new Record[100];
  }

  /// <summary>Takes the entries of a batch when it is flushed.</summary>
  internal interface FlushTarget {
    void Take(int first, int second);
  }

  internal partial class RecordWriter {
    /// <summary>
    /// Flushes a full batch: hands each stored entry to its own target and empties the batch. target is the target
    /// of the entry that found the batch full, which is not kept.
    /// </summary>
    static void JM(RecordBatch batch, FlushTarget target) {
      for (int i = 1; i < batch.r && i < batch.R.Length; i++) {
        batch.R[i].L.Take(batch.R[i].f, batch.R[i].c);
      }
      batch.r = 0;
    }
  }
}
