/*
 * Records a start-end range and its sink as a new entry in the shared queue state, or hands off to
 * overflow handling once the count reaches 100.
 */
namespace App.Data {
    internal partial class EntryQueue {
        private static void PushEntry(EntryQueue.QueueState state, int start, int end, EntryQueue.EntrySink sink) {
            EntryQueue.QueueEntry entry = new EntryQueue.QueueEntry();
            // The count rises before the check, so a count of 98 stores the entry at slot 99,
            // while 99 reaches 100 and goes to HandleOverflow instead.
            state.Count++;
            bool hasRoom = state.Count < 100;
            if (!hasRoom) {
                HandleOverflow(state, sink);
            } else {
                state.Entries[state.Count] = entry;
                entry.Start = start;
                entry.End = end;
                entry.Sink = sink;
            }
        }
    }
}
