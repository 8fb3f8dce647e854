/*
 * Applies whole-name replacement only to the root element of a path, both when matching and when
 * escaping or unescaping. Each operation parses the value as a FilePath, runs the base logic on
 * the root element alone and puts the path back together, so later segments are never changed.
 */
using System;
using System.Collections.Generic;
using Syrilix.CloudConnector.Common;

namespace Syrilix.NamingEnforcing
{
    internal class ProhibitedRootElementNameReplacer : ProhibitedNameReplacer
    {
        private readonly char _uriDelimiter;

        public ProhibitedRootElementNameReplacer(IDictionary<string, string> replacementMap, char uriDelimiter, bool fullTokenReplacement, bool throwException) : base(replacementMap, fullTokenReplacement, throwException)
        {
            _uriDelimiter = uriDelimiter;
        }

        protected override bool IsTokenMatched(string value, string token)
        {
            return string.Equals(FilePath.Create(value, _uriDelimiter).RootElement, token, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The second argument is the original value supplied by Enforce. It is passed on unchanged
        /// to the base token loop, which then runs on the root element only.
        /// </summary>
        protected override string GetEscapedValue(string value, string token)
        {
            return Replace(value, token, base.GetEscapedValue);
        }

        private string Replace(string value, string token, Func<string, string, string> replaceOperation)
        {
            FilePath filePath = FilePath.Create(value, _uriDelimiter);
            filePath.RootElement = replaceOperation(filePath.RootElement, token);
            return filePath.ToString();
        }

        /// <summary>
        /// Overrides the per-token unescape step. The base GetUnescapedValue(value) loop calls this
        /// step with each escaped token it matched on the root element.
        /// </summary>
        protected override string GetUnescapedValue(string value, string token)
        {
            return Replace(value, token, base.GetUnescapedValue);
        }
    }
}
