/*
 * Builds the next-page URL from the key of the last row seen. Each processed row stores its
 * "KeyAttr" value, which defaults to "Id". Xy(row) counts rows and sets w, which Xg() returns. If
 * a key was stored, Xe rewrites "url" with "&UrlParam=key" and hands the result to the
 * "pageprovider" object.
 */
using System;
using EvdeFen.Sql;

namespace cg190q {
    internal class KeyPagingPreprocessor : RowPreprocessor {
        private string lastKey;
        private string keyAttribute;
        private string urlParameter;
        private int pageSize;
        private int rowCount;
        public override void Xg(OperationContext context) {
            keyAttribute = TextHelpers.Et(context.ON("KeyAttr"), "Id");
            urlParameter = context.ON("UrlParam");
            this.rowCount = 0;
            pageSize = TextHelpers.Es(context.ON(PageSizeKey), -1);
            // w starts true unless "isSingleRow" is true.
            w = !TextHelpers.Ey(context.ON("isSingleRow"), false);
        }
        public override void Xy(NamedValueRow row) {
            // Example: with pageSize 50, w is false for rows 1 to 49 and true from row 50 on; with
            // the default of -1 it is true from the first row.
            w = ++this.rowCount >= pageSize;
        }
        public override void Xr(NamedValueRow row) {
            lastKey = row.OT(keyAttribute);
        }
        public override void Xe(OperationContext context) {
            string url = context.ON("url");
            // When no key was stored, no next URL is handed on.
            if (!TextHelpers.tk(lastKey)) {
                string parameter = "&" + urlParameter + "=";
                // IndexOf gives -1 when the text is absent; a match at position 0 also falls to
                // the append branch.
                int index = url.IndexOf(parameter);
                string nextUrl;
                // An existing "&UrlParam=" has its value replaced by the new key.
                // Otherwise the pair is appended.
                if (index > 0) {
                    int valueEnd = url.IndexOf('&', index + parameter.Length);
                    // Example: "q?a=1&p=old&b=2" with UrlParam "p" and key "K9" becomes
                    // "q?a=1&p=K9&b=2"; when no "&" follows the old value, nothing is kept after
                    // the key.
                    nextUrl = ADw.R(url, 0, index + parameter.Length) + lastKey + (valueEnd < 0 ? "" : url.Substring(valueEnd));
                } else {
                    nextUrl = url + parameter + lastKey;
                }
                ((IPageProvider)context.Oe("pageprovider")).Sh(nextUrl);
            }
        }
        public override bool Xg() {
            bool result = w;
            return result;
        }
        internal bool w = true;
        private static string PageSizeKey = "transform:pageSize";
    }
}
