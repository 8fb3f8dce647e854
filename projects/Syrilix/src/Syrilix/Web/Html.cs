using System;
using System.Text.RegularExpressions;

namespace Syrilix.Web
{
    /// <summary>
    /// Reads values out of HTML pages: input values, form actions and regular expression groups.
    /// Values are returned as they stand in the page (not HTML-decoded).
    /// </summary>
    internal static class Html
    {
        private static readonly Regex _inputTag = new Regex(@"<input\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex _formTag = new Regex(@"<form\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// The value of the first input whose name or id is the given one; null when there is none.
        /// </summary>
        public static string ReadHtmlInput(string nameOrId, string html)
        {
            foreach (Match tag in _inputTag.Matches(html ?? string.Empty))
            {
                if (HasIdentifier(tag.Value, nameOrId))
                {
                    return ReadAttribute(tag.Value, "value") ?? string.Empty;
                }
            }

            return null;
        }

        /// <summary>
        /// The action of the first form; null when the page has no form.
        /// </summary>
        public static string ReadHtmlForm(string html)
        {
            var tag = _formTag.Match(html ?? string.Empty);
            return tag.Success ? ReadAttribute(tag.Value, "action") ?? string.Empty : null;
        }

        /// <summary>
        /// The action of the first form whose name or id is the given one; null when there is none.
        /// </summary>
        public static string ReadHtmlForm(string nameOrId, string html)
        {
            foreach (Match tag in _formTag.Matches(html ?? string.Empty))
            {
                if (HasIdentifier(tag.Value, nameOrId))
                {
                    return ReadAttribute(tag.Value, "action") ?? string.Empty;
                }
            }

            return null;
        }

        /// <summary>
        /// The first group of the first match of the pattern (the whole match when the pattern has
        /// no group); the default value when nothing matches.
        /// </summary>
        public static string ReadValue(string pattern, string text, string defaultValue)
        {
            var match = Regex.Match(text ?? string.Empty, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
            {
                return defaultValue;
            }

            return match.Groups.Count > 1 ? match.Groups[1].Value : match.Value;
        }

        private static bool HasIdentifier(string tag, string nameOrId)
        {
            return string.Equals(ReadAttribute(tag, "name"), nameOrId, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(ReadAttribute(tag, "id"), nameOrId, StringComparison.OrdinalIgnoreCase);
        }

        private static string ReadAttribute(string tag, string attribute)
        {
            var match = Regex.Match(tag, @"\s" + Regex.Escape(attribute) + @"\s*=\s*(?:""(?<v>[^""]*)""|'(?<v>[^']*)'|(?<v>[^\s>]+))",
                RegexOptions.IgnoreCase);
            return match.Success ? match.Groups["v"].Value : null;
        }
    }
}
