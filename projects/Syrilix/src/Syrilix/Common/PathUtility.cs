using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Syrilix.Common
{
    /// <summary>
    /// Splits, joins and compares separator-delimited paths (file paths, URLs, property and type
    /// names). The first separator is the one written; every separator given is accepted on input.
    /// </summary>
    public class PathUtility
    {
        /// <summary>File system paths: the platform's separator written, '\' and '/' accepted, case-insensitive, a leading separator kept, "\\server" and "scheme://" kept as prefix.</summary>
        public static readonly PathUtility FilePath = new PathUtility(false, true, true, false, System.IO.Path.DirectorySeparatorChar, '\\', '/');

        /// <summary>URLs: '/' only, case-insensitive, a leading '/' (server-relative URL) is kept, "scheme://" kept as prefix.</summary>
        public static readonly PathUtility Url = new PathUtility(false, true, true, false, '/');

        /// <summary>Dotted names such as "Namespace.Type" or "Parent.Child"; case-insensitive, as property names are matched (an "ID" column finds the "Id" property).</summary>
        public static readonly PathUtility Property = new PathUtility(false, false, '.');

        /// <summary>Any path delimited by '\' or '/'; case-insensitive.</summary>
        public static readonly PathUtility GenericPath = new PathUtility(false, false, '\\', '/');

        /// <summary>Characters that are not allowed in names that become file or folder names.</summary>
        public static readonly char[] ProhibitedCharacters = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        private static readonly Regex PrefixRegex = new Regex(@"^([A-Za-z][A-Za-z0-9+.\-]*:(//|\\\\)|\\\\|//)", RegexOptions.Compiled);

        private readonly bool _allowInitialSeparator;
        private readonly bool _detectPrefix;
        private readonly bool _allowTrailingSeparator;
        private readonly StringComparison _comparison;
        private readonly char[] _separators;

        public PathUtility(bool caseSensitive, bool allowInitialSeparator, params char[] separators)
            : this(caseSensitive, allowInitialSeparator, false, false, separators)
        {
        }

        public PathUtility(bool caseSensitive, bool allowInitialSeparator, bool detectPrefix, params char[] separators)
            : this(caseSensitive, allowInitialSeparator, detectPrefix, false, separators)
        {
        }

        public PathUtility(bool caseSensitive = false, bool allowInitialSeparator = false, bool detectPrefix = false, bool allowTrailingSeparator = false, params char[] pathSeparators)
            : this(caseSensitive, allowInitialSeparator, detectPrefix, allowTrailingSeparator,
                caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase, pathSeparators)
        {
        }

        public PathUtility(bool caseSensitive, bool allowInitialSeparator, bool detectPrefix, bool allowTrailingSeparator, StringComparison comparison, params char[] separators)
        {
            _allowInitialSeparator = allowInitialSeparator;
            _detectPrefix = detectPrefix;
            _allowTrailingSeparator = allowTrailingSeparator;
            _comparison = comparison;
            _separators = separators == null || separators.Length == 0 ? new[] { '/' } : separators;
        }

        private char Separator => _separators[0];

        /// <summary>The protocol or UNC prefix ("http://", "\\") when prefixes are detected, else "".</summary>
        public string GetPrefix(string path)
        {
            if (!_detectPrefix || string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return PrefixRegex.Match(path).Value;
        }

        public IEnumerable<string> GetPathSegments(string path)
        {
            return GetPathSegments(path, GetPrefix(path));
        }

        /// <summary>The non-empty segments of the path after the given prefix.</summary>
        public IEnumerable<string> GetPathSegments(string path, string prefix)
        {
            if (string.IsNullOrEmpty(path))
            {
                return Enumerable.Empty<string>();
            }
            if (!string.IsNullOrEmpty(prefix) && path.StartsWith(prefix, _comparison))
            {
                path = path.Substring(prefix.Length);
            }
            return path.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
        }

        public int GetDepth(string path)
        {
            return GetPathSegments(path).Count();
        }

        /// <summary>
        /// Joins the parts with one separator between each two; empty parts are skipped. The first
        /// part keeps its prefix, and its leading separator when initial separators are allowed.
        /// </summary>
        public string Combine(params string[] parts)
        {
            string result = string.Empty;
            foreach (string part in (parts ?? new string[0]).Where(x => !string.IsNullOrEmpty(x)))
            {
                if (result.Length == 0)
                {
                    result = part;
                    continue;
                }
                string trimmedPart = part.Trim(_separators);
                if (trimmedPart.Length == 0)
                {
                    continue;
                }
                string head = result.TrimEnd(_separators);
                if (head.Length < result.Length && head.Length <= GetPrefix(result).Length)
                {
                    // the part so far is only a prefix or a separator, e.g. "http://" or "/"
                    head = result;
                }
                else
                {
                    head += Separator;
                }
                result = head + trimmedPart;
            }
            return Format(result);
        }

        /// <summary>
        /// Writes the path with the main separator only, without empty segments, with a leading
        /// separator only if allowed and present, and a trailing one only if allowed and present.
        /// </summary>
        public string Format(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string prefix = GetPrefix(path);
            string body = string.Join(Separator.ToString(), GetPathSegments(path, prefix));
            if (prefix.Length == 0 && _allowInitialSeparator && _separators.Contains(path[0]))
            {
                body = Separator + body;
            }
            if (_allowTrailingSeparator && body.Length > 0 && _separators.Contains(path[path.Length - 1]) && body[body.Length - 1] != Separator)
            {
                body += Separator;
            }
            return prefix + body;
        }

        public string GetLeafName(string path)
        {
            return GetPathSegments(path).LastOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// The path without its last segment, cut at the last separator so the rest stays as
        /// written: "a/b/c" gives "a/b", "http://h/x" gives "http://h", "c" gives "".
        /// </summary>
        public string RemoveLastSegment(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path ?? string.Empty;
            }
            string prefix = GetPrefix(path);
            string trimmed = path.TrimEnd(_separators);
            int index = trimmed.LastIndexOfAny(_separators);
            if (index < prefix.Length)
            {
                return prefix.Length > 0 ? prefix : (_allowInitialSeparator && index == 0 ? Separator.ToString() : string.Empty);
            }
            return trimmed.Substring(0, index).TrimEnd(_separators);
        }

        /// <summary>
        /// The path below its first segment: "a/b/c" gives "b/c", or "/b/c" where a leading separator is
        /// allowed (URLs: "http://h/sites/a" gives the server-relative "/sites/a"); a prefix goes with it.
        /// </summary>
        public string RemoveFirstSegment(string path)
        {
            string rest = string.Join(Separator.ToString(), GetPathSegments(path).Skip(1));
            return _allowInitialSeparator && rest.Length > 0 ? Separator + rest : rest;
        }

        /// <summary>
        /// The rest of path after subPath when path lies at or under subPath (compared by segments),
        /// else path unchanged.
        /// </summary>
        public string RemoveSubPathFromStart(string subPath, string path)
        {
            if (!StartsWithOrEqual(path, subPath))
            {
                return path;
            }
            return string.Join(Separator.ToString(), GetPathSegments(path).Skip(GetPathSegments(subPath).Count()));
        }

        /// <summary>True when path lies strictly under start.</summary>
        public bool StartsWith(string path, string start)
        {
            return StartsWithOrEqual(path, start) && GetDepth(path) > GetDepth(start);
        }

        public bool StartsWithOrEqual(string path, string start)
        {
            if (!PrefixEquals(path, start))
            {
                return false;
            }
            List<string> segments = GetPathSegments(path).ToList();
            List<string> startSegments = GetPathSegments(start).ToList();
            return startSegments.Count <= segments.Count && SegmentsEqual(segments.Take(startSegments.Count), startSegments);
        }

        /// <summary>True when the last segments of path are those of end.</summary>
        public bool EndsWithOrEqual(string path, string end)
        {
            List<string> segments = GetPathSegments(path).ToList();
            List<string> endSegments = GetPathSegments(end).ToList();
            return endSegments.Count <= segments.Count && SegmentsEqual(segments.Skip(segments.Count - endSegments.Count), endSegments);
        }

        public bool AreEqual(string path1, string path2)
        {
            return PrefixEquals(path1, path2) && GetDepth(path1) == GetDepth(path2) && StartsWithOrEqual(path1, path2);
        }

        public bool IsRootOrEmpty(string path)
        {
            return !GetPathSegments(path).Any();
        }

        /// <summary>True when child lies exactly one level under parent.</summary>
        public bool IsDirectChild(string parent, string child)
        {
            return StartsWith(child, parent) && GetDepth(child) == GetDepth(parent) + 1;
        }

        /// <summary>
        /// Appends the relative path to the base path, leaving out the segments that the end of the
        /// base and the start of the relative path share: "http://h/sites/a" and "/sites/a/Docs/f"
        /// give "http://h/sites/a/Docs/f".
        /// </summary>
        public string Merge(string basePath, string relativePath)
        {
            List<string> baseSegments = GetPathSegments(basePath).ToList();
            List<string> relativeSegments = GetPathSegments(relativePath).ToList();
            for (int overlap = Math.Min(baseSegments.Count, relativeSegments.Count); overlap > 0; overlap--)
            {
                if (SegmentsEqual(baseSegments.Skip(baseSegments.Count - overlap), relativeSegments.Take(overlap)))
                {
                    return Combine(new[] { basePath }.Concat(relativeSegments.Skip(overlap)).ToArray());
                }
            }
            return Combine(new[] { basePath }.Concat(relativeSegments).ToArray());
        }

        /// <summary>Inserts the suffix between file name and extension: "a/f.txt" and " (1)" give "a/f (1).txt".</summary>
        public string SetFileNameSuffix(string path, string suffix)
        {
            List<string> segments = GetPathSegments(path).ToList();
            if (segments.Count == 0)
            {
                return path;
            }
            string leaf = segments[segments.Count - 1];
            int dot = leaf.LastIndexOf('.');
            segments[segments.Count - 1] = dot <= 0 ? leaf + suffix : leaf.Substring(0, dot) + suffix + leaf.Substring(dot);
            return Rebuild(path, segments);
        }

        private string Rebuild(string originalPath, IEnumerable<string> segments)
        {
            string prefix = GetPrefix(originalPath);
            string body = string.Join(Separator.ToString(), segments);
            if (prefix.Length == 0 && _allowInitialSeparator && !string.IsNullOrEmpty(originalPath) && _separators.Contains(originalPath[0]))
            {
                body = Separator + body;
            }
            return prefix + body;
        }

        private bool PrefixEquals(string path1, string path2)
        {
            return string.Equals(GetPrefix(path1), GetPrefix(path2), _comparison);
        }

        private bool SegmentsEqual(IEnumerable<string> segments1, IEnumerable<string> segments2)
        {
            return segments1.SequenceEqual(segments2, _comparison == StringComparison.Ordinal || _comparison == StringComparison.InvariantCulture || _comparison == StringComparison.CurrentCulture
                ? (IEqualityComparer<string>)StringComparer.Ordinal
                : StringComparer.OrdinalIgnoreCase);
        }
    }
}
