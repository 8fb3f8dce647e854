/*
 * Holds the parts of an element name and tests a string against the alias, the local name, or a
 * path built from BaseUri and LocalName.
 */
using System;
using System.Data.Common;




using System.Xml.Schema;

namespace App.BingAdo {
    internal sealed class QualifiedName {
        public string LocalName;
        public string Prefix;
        public string BaseUri;
        public string Alias;
        #region ctor
        public QualifiedName() {
            LocalName = "";
            Prefix = "";
            BaseUri = "";
            Alias = "";
        }
        public QualifiedName(string Id) {
            LocalName = Id;
            Prefix = "";
            BaseUri = "";
            Alias = Id;
        }
        /// <summary>
        /// Arguments map as def to Prefix, Id to LocalName, ns to BaseUri and pre to Alias.
        /// </summary>
        public QualifiedName(string def, string Id, string ns, string pre) {
            LocalName = Id;
            Prefix = def;
            BaseUri = ns;
            Alias = pre;
        }
        #endregion
        #region identity ops
        public string FullPath() {
            string uri = LocalName;
            // A slash is inserted only when BaseUri is non-empty and lacks a trailing one: urn:a
            // with item gives urn:a/item, while an empty BaseUri leaves item alone.
            bool usePath = (BaseUri.Length > 0) && !BaseUri.EndsWith("/");
            if(usePath) {
                uri = "/" + uri;
            }
            uri = BaseUri + uri; //qualify string
            return uri;
        }
        public bool MatchesName(string name) {
            bool matches = (StringHelper.t(Alias, name)) || (StringHelper.t(LocalName, name)) || (StringHelper.t(name, FullPath()));
            return matches;
        }
        #endregion
    }
}
