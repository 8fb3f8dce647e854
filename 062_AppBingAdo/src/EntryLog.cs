/*
 * Appends a code, value and overflow handler as an entry in a shared buffer, and calls
 * HandleOverflow once the count reaches 100.
 */
using System;
using System.Data.Common;

namespace App.BingAdo
{
    internal partial class EntryLog
    {
        private static void AddEntry(EntryBuffer buffer, int code, int value, OverflowHandler handler)
        {
            LogEntry entry = new LogEntry();
            // The count rises before the check, so entries fill indexes 1 to 99, and the 100th
            // call goes to overflow.
            buffer.Count++;
            bool hasRoom = buffer.Count < 100;
            if (!hasRoom) {
                HandleOverflow(buffer, handler);
            } else {
                buffer.Entries [buffer.Count] = entry;
                entry.Code = code;
                entry.Value = value;
                entry.Handler = handler;
            }
        }
    }
}
