/*
 * Pushes a start, length and handler record onto a buffer stack capped at 100 entries.
 */
namespace PostgresDriver {
    internal partial class RecordWriter {
        private static void PushRecord(RecordWriter.RecordBuffer buffer, int start, int length, RecordWriter.RecordHandler handler) {
            RecordWriter.Record record = new RecordWriter.Record();
            // Top advances before the check, so Top 98 becomes 99 and fills slot 99, while Top 99
            // becomes 100 and goes to overflow handling.
            buffer.Top++;
            bool hasRoom = buffer.Top < 100;
            if (!hasRoom) {
                HandleOverflow(buffer, handler);
            } else {
                buffer.Items[buffer.Top] = record;
                record.Start = start;
                record.Length = length;
                record.Handler = handler;
            }
        }
    }
}
