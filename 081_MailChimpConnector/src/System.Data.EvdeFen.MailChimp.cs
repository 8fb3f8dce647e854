/*
 * Adds a record holding two integers and a flush target to a batch, calling JM instead once the
 * batch counter reaches 100.
 */
using System.Data.Common;
using System.Data.SqlTypes;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace MailChimpConnector {
  internal partial class RecordWriter {
    static void KW(RecordBatch batch, int first, int second, FlushTarget target)
    {
      Record record=new Record();
      // The counter is advanced before the check, so a record lands at the new count, and at 100
      // or more the record is not stored.
      batch.r += 1;
      if (batch.r >= 100) {
        JM(batch, target);
      } else {
        batch.R[batch.r]=record;
        record.f=first;
        record.c=second;
        record.L=target;
      }
    }
  }
}
