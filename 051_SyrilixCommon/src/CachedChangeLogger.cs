/*
 * Writes a yellow log message for a value change only the first time the same reduced change is
 * seen by this instance. Get keeps one instance in ThreadScope under a fixed name and creates it
 * on first use. Log ignores pairs that are equal apart from case. It then reduces the pair to a
 * ChangeKey by stripping trailing path segments the two values share, and logs only keys not
 * recorded before. Clear forgets the recorded keys so the same changes are logged again.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
    public class CachedChangeLogger
    {        
        private const string THREAD_SCOPE_NAME = "Syrilix.NamingEnforcing.CachedChangeLogger";

        private readonly PathUtility _pathUtility;

        /// <summary>
        /// Only the first call for a given ThreadScope builds the instance, so uriDelimiter on any
        /// later call is ignored.
        /// </summary>
        public static CachedChangeLogger Get(char uriDelimiter)
        {
            if (ThreadScope.Contains(THREAD_SCOPE_NAME))
            {
                return ThreadScope.Get<CachedChangeLogger>(THREAD_SCOPE_NAME);
            }

            var result = new CachedChangeLogger(uriDelimiter);
            
            ThreadScope.Set(THREAD_SCOPE_NAME, result);

            return result;
        }

        /// <summary>
        /// Keys already logged, compared with ChangeKey.Equals by a linear scan in Log.
        /// </summary>
        private readonly List<ChangeKey> _changeKeys = new List<ChangeKey>();

        private CachedChangeLogger(char uriDelimiter)
        {
            _pathUtility = new PathUtility(false, false, true, false, uriDelimiter);
        }

        public void Log(string oldValue, string newValue, string message)
        {
            if (oldValue.EqualsIgnoreCase(newValue))
            {
                return;
            }

            var changeKey = GetChangeKey(oldValue, newValue);

            // A null key means every segment position matched case-insensitively, so no differing
            // segment was found.
            if (changeKey == null || _changeKeys.Any(x => x.Equals(changeKey)))
            {
                return;
            }

            _changeKeys.Add(changeKey);
            
            Logger.Write(LoggingLevel.Yellow, message);
        }

        public void Clear()
        {
            _changeKeys.Clear();
        }

        private ChangeKey GetChangeKey(string oldValue, string newValue)
        {
            var oldValueSegments = _pathUtility.GetPathSegments(oldValue).ToList();
            var newValueSegments = _pathUtility.GetPathSegments(newValue).ToList();

            // Walks from the last segment backwards, dropping equal tail segments from both lists.
            // Example: "a/b/c" and "a/x/c" first drop "c", then "b" and "x" differ, so the key is
            // built from "a/b" and "a/x". If the segment counts differ, the first index exists in
            // only one list, so both full paths become the key.
            for (var i = System.Math.Max(oldValueSegments.Count, newValueSegments.Count) - 1; i > -1; i--)
            {
                if (oldValueSegments.Count > i && newValueSegments.Count > i && oldValueSegments[i].EqualsIgnoreCase(newValueSegments[i]))
                {
                    oldValueSegments = oldValueSegments.RemoveLast().ToList();
                    newValueSegments = newValueSegments.RemoveLast().ToList();

                    continue;
                }

                return new ChangeKey(_pathUtility.Combine(oldValueSegments.ToArray()), _pathUtility.Combine(newValueSegments.ToArray()));
            }

            return null;
        }
    }
}
