/*
 * Keeps a case-insensitive map from names to aliases and translates in both directions, returning
 * the input unchanged when nothing matches. Names are stored lowercased, so GetAlias and Add treat
 * "Title" and "title" as one key. GetName scans the values ignoring case and returns the first
 * matching stored name, which is the lowercased form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.ProviderBase
{
    public class Aliaser
    {
        private readonly IDictionary<string, string> _aliases = new Dictionary<string, string>();

        public string GetAlias(string name)
        {
            if (!_aliases.ContainsKey(name.ToLower()))
            {
                return name;
            }
            return _aliases[name.ToLower()];
        }

        public string GetName(string alias)
        {
            var result = (from x in _aliases where x.Value.Equals(alias, StringComparison.InvariantCultureIgnoreCase) select x.Key).FirstOrDefault();
            if (string.IsNullOrEmpty(result))
            {
                return alias;
            }
            return result;
        }

        public void Add(IEnumerable<KeyValuePair<string, string>> aliases)
        {
            foreach (var pair in aliases)
            {
                Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Empty or null aliases are skipped, and a repeated name overwrites its earlier alias, so
        /// the last pair wins.
        /// </summary>
        private void Add(string name, string alias)
        {
            if (string.IsNullOrEmpty(alias))
            {
                return;
            }

            if (_aliases.ContainsKey(name.ToLower()))
            {
                _aliases[name.ToLower()] = alias;
            }
            else
            {
                _aliases.Add(name.ToLower(), alias);
            }
        }
    }
}
