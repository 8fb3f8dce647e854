/*
 * Passes each writer call to an inner writer; attaching a sink first settles any pending offset
 * held by this instance.
 */
namespace App.Data {
    internal sealed class ForwardingWriter : BaseWriter, IWriter {
        public void SetLeading(bool value) {
            this.inner.SetLeading(value);
        }
        public void SetTrailing(bool value) {
            this.inner.SetTrailing(value);
        }
        public override void Flush() {
            // Flushes this instance's own state first, so the inner writer flushes last.
            base.Flush();
            this.inner.Flush();
        }
        public void AttachSink(ChunkSink sink) {
            // A zero pending offset means nothing to settle. Otherwise the offset is recorded,
            // advances Position, and is set and committed on the inner writer. It is then reset to
            // 0 so a later attach does not apply it twice.
            bool noPending = pendingOffset == 0L;
            if (!noPending) {
                offsetLog.Record(pendingOffset);
                this.Position.Advance(pendingOffset);
                this.inner.SetOffset(pendingOffset);
                this.inner.Commit();
                pendingOffset = 0L;
            }
            // The sink is attached only after any pending offset has been committed.
            this.inner.AttachSink(sink);
        }
        public void Write(byte[] buffer, int offset, int count) {
            this.inner.Write(buffer, offset, count);
        }
        public void SetPosition(int position) {
            this.inner.SetPosition(position);
        }
        public void SetCount(int count) {
            this.inner.SetCount(count);
        }
        public void Open() {
            this.inner.Open();
        }
        public void Close() {
            this.inner.Close();
        }
        public void SetName(string name) {
            this.inner.SetName(name);
        }
        public void SetOffset(long offset) {
            this.inner.SetOffset(offset);
        }
    }
}
