/*
 * Keeps log lines in a list guarded by a single lock, each formatted and prefixed with "-> ". Add
 * appends a line, Set overwrites the newest one, ToString joins them all and Clear empties the
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.Base
{
    internal class LiveLog
    {
        public readonly object _lock = new object();
        public const string PREFIX = "-> ";
        public readonly IList<string> _logList = new List<string>();

        public void Add(string message, params object[] args)
        {
            lock (_lock)
            {
                _logList.Add(string.Format(PREFIX + message, args));
            }
        }

        public void Set(string message, params object[] args)
        {
            lock (_lock)
            {
                // Needs at least one entry; on an empty list the index is -1 and the assignment
                // throws.
                _logList[_logList.Count - 1] = string.Format(PREFIX + message, args);
            }
        }

        public override string ToString()
        {
            lock (_lock)
            {
                // Every line, including the last, ends with a newline; an empty list gives an
                // empty string.
                return _logList.Aggregate(string.Empty, (complete, current) => complete + current + global::System.Environment.NewLine);
            }
        }

        public void Clear()
        {
            lock (_lock) { _logList.Clear(); }
        }
    }
}
