/*
 * Logs each distinct rename once per thread scope: Get returns the instance stored in ThreadScope
 * or creates and stores one. Log reduces an old/new path pair to the segments that actually
 * differ, then checks that pair against the keys already logged. Clear empties that record so the
 * same change can be logged again.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.NamingEnforcing
{
    internal class CachedChangeLogger
    {
        private const string THREAD_SCOPE_NAME = "Syrilix.NamingEnforcing.CachedChangeLogger";
        /// <summary>
        /// When an instance already exists in the scope, it is returned as is and uriDelimiter is
        /// ignored, so the first caller's delimiter applies for the whole scope.
        /// </summary>
        public static CachedChangeLogger Get(char uriDelimiter)
        {
            if (ThreadScope.Contains(THREAD_SCOPE_NAME))
            {
                return ThreadScope.Get<CachedChangeLogger>(THREAD_SCOPE_NAME);
            }

            CachedChangeLogger cachedChangeLogger = new CachedChangeLogger(uriDelimiter);
            ThreadScope.Set(THREAD_SCOPE_NAME, cachedChangeLogger);

            return cachedChangeLogger;
        }
        /// <summary>
        /// Changes already logged, searched linearly with ChangeKey.Equals, so matching ignores
        /// case.
        /// </summary>
        private readonly List<ChangeKey> _changeKeys = new List<ChangeKey>();
        private readonly PathUtility _pathUtility;
        private CachedChangeLogger(char uriDelimiter)
        {
            _pathUtility = new PathUtility(false, false, true, false, uriDelimiter);
        }

        public void Log(string oldValue, string newValue, string message)
        {
            // Values that differ only in case are not treated as a change and log nothing.
            if (oldValue.EqualsIgnoreCase(newValue))
            {
                return;
            }

            ChangeKey changeKey = GetChangeKey(oldValue, newValue);
            // A null key means no segment-level difference was found; it suppresses the message
            // just as an already recorded key does.
            if (changeKey == null || _changeKeys.Any(x => x.Equals(changeKey)))
            {
                return;
            }

            _changeKeys.Add(changeKey);
            Logger.Write(LoggingLevel.Info, message);
        }

        public void Clear()
        {
            _changeKeys.Clear();
        }

        /// <summary>
        /// Strips the trailing segments the two paths share and rejoins the remainders, e.g.
        /// "a/b/c" and "a/x/c" give ("a/b", "a/x"). Trimming only happens when both have the same
        /// segment count: otherwise the last index exists in just one list, so the full paths come
        /// back. Returns null when every segment matches or both are empty.
        /// </summary>
        private ChangeKey GetChangeKey(string oldValue, string newValue)
        {
            List<string> oldSegments = _pathUtility.GetPathSegments(oldValue).ToList();
            List<string> newSegments = _pathUtility.GetPathSegments(newValue).ToList();

            int longestCount = System.Math.Max(oldSegments.Count, newSegments.Count);
            for (int i = longestCount - 1; i > -1; i--)
            {
                if (oldSegments.Count > i && newSegments.Count > i && oldSegments[i].EqualsIgnoreCase(newSegments[i]))
                {
                    oldSegments = oldSegments.RemoveLast().ToList();
                    newSegments = newSegments.RemoveLast().ToList();
                    continue;
                }
                return new ChangeKey(_pathUtility.Combine(oldSegments.ToArray()), _pathUtility.Combine(newSegments.ToArray()));
            }

            return null;
        }
    }

    internal class ChangeKey
    {
        public ChangeKey(string changedFrom, string changedTo)
        {
            ChangedFrom = changedFrom;
            ChangedTo = changedTo;
        }
        public string ChangedFrom { get; }
        public string ChangedTo { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is ChangeKey otherKey))
            {
                return false;
            }
            return ChangedFrom.EqualsIgnoreCase(otherKey.ChangedFrom) && ChangedTo.EqualsIgnoreCase(otherKey.ChangedTo);
        }

        public override int GetHashCode()
        {
            return System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(ChangedFrom) ^ System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(ChangedTo);
        }

        public override string ToString()
        {
            return $"Change from '{ChangedFrom}' to '{ChangedTo}'";
        }
    }
}
