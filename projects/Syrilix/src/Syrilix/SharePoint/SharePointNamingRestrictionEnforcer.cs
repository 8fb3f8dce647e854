/*
 * Enforces the naming rules of a SharePoint version. Its rules come from
 * VersionDependentSharePointApi for the given server library version. Names are escaped and cut to
 * the maximum length. File names additionally go through a uniqueness check when a fileExists
 * function is given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.NamingEnforcing;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// The naming rules of the SharePoint version: characters and prefixes it does not allow are written as
    /// "_xHHHH_" (and read back), names are cut to its maximum length and, when a file check is given, a file
    /// name that exists in the folder gets a number.
    /// </summary>
    internal class SharePointNamingRestrictionEnforcer : NamingRestrictionEnforcer
    {
        public SharePointNamingRestrictionEnforcer(Version serverLibraryVersion)
            : this(serverLibraryVersion, null, null)
        {
        }

        public SharePointNamingRestrictionEnforcer(Version serverLibraryVersion, Func<string, bool> fileExists, string itemFolderPath)
            : base('/', new NameEnforcer(VersionDependentSharePointApi.GetApi(serverLibraryVersion)),
                CreateFileEnforcer(VersionDependentSharePointApi.GetApi(serverLibraryVersion), fileExists, itemFolderPath))
        {
        }

        /// <summary>
        /// Without fileExists, file names get only the name rules. With it, the name rules run
        /// together with the uniqueness rule, which uses the maximum name length for numbered
        /// names.
        /// </summary>
        private static RestrictionEnforcer CreateFileEnforcer(IVersionDependentSharePointApi api, Func<string, bool> fileExists, string itemFolderPath)
        {
            var names = new NameEnforcer(api);
            if (fileExists == null)
                return names;
            return new RestrictionEnforcerCollection(new RestrictionEnforcer[]
            {
                names,
                new FileNameWithExtensionUniquenessEnforcer(fileExists, itemFolderPath, '/', api.MaxNameLength)
            });
        }

        private class NameEnforcer : RestrictionEnforcer
        {
            private static readonly Regex _escaped = new Regex("_x([0-9A-F]{4})_");
            private readonly IVersionDependentSharePointApi _api;

            public NameEnforcer(IVersionDependentSharePointApi api) : base(false)
            {
                _api = api;
            }

            protected override string GetEscapedValue(string valueToEnforce, string originalValue)
            {
                var value = valueToEnforce;
                // Longer tokens are replaced first, so a two-character token is handled before its
                // single characters. A two-character token keeps its first character and escapes
                // only the second.
                foreach (var token in _api.ProhibitedCharacters.OrderByDescending(x => x.Length))
                    value = value.Replace(token, token.Length == 1 ? Escape(token[0]) : token[0] + Escape(token[1]));
                // Only the first character of a prohibited prefix is escaped.
                foreach (var prefix in _api.ProhibitedPrefixes.Where(x => value.StartsWith(x, StringComparison.Ordinal)))
                    value = Escape(prefix[0]) + value.Substring(1);
                // Cutting happens after escaping, so the escapes count toward the maximum length.
                return value.Length > _api.MaxNameLength ? value.Substring(0, _api.MaxNameLength) : value;
            }

            protected override string GetUnescapedValue(string value)
            {
                // Matches only uppercase four-digit hex, as Escape writes it.
                return _escaped.Replace(value, x => ((char)int.Parse(x.Groups[1].Value, NumberStyles.HexNumber)).ToString());
            }

            /// <summary>
            /// For example '#' (35) becomes "_x0023_".
            /// </summary>
            private static string Escape(char character) => "_x" + ((int)character).ToString("X4") + "_";
        }
    }
}
