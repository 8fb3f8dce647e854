/*
 * Builds, once per process, a static three-level lookup that the query builder reads: lower-case
 * table name, then a column name or the table-wide "attrs" block, then an attribute name and its
 * string value. Initialize takes lockObject and fills TableAttributeMap only while it is null, so
 * later calls keep the first map. The "attrs" block holds numbered rules of three kinds. The
 * relatedattrs rules turn one URL parameter into another, chosen by operator. The
 * relatedattrsstaticval rules put a fixed name=value in its place. The
 * relatedattrswithconditionals rules depend on the AND/OR before a filter. Every other block names
 * a column and gives its URL parameter, whether ORDER BY may be sent for it, and the operators it
 * accepts.
 */
using System;

namespace App.Sorting {
    internal class SearchAttributeMap {

        /// <summary>
        /// Keys are table name, then column name or "attrs", then attribute name. The field stays
        /// null until Initialize runs, which is why SearchQueryBuilder.LoadMetadata calls
        /// Initialize before every lookup.
        /// </summary>
        public static StringMap<string, StringMap<string, StringMap<string, string>>> TableAttributeMap;

        public static void Initialize() {

            // The null test sits inside the lock, so two threads entering Initialize together
            // build the map only once. lockObject is a static field with an initializer, so it
            // exists before Initialize can run.
            lock (lockObject) {

                if (TableAttributeMap == null) {

                      TableAttributeMap = new StringMap<string, StringMap<string, StringMap<string, string>>>();

                      StringMap<string, string> attrs;
                      StringMap<string, StringMap<string, string>> columnAttrs;

                      columnAttrs = new StringMap<string, StringMap<string, string>>();

                      // These keys are lowered because SearchQueryBuilder asks for "relatedattrs"
                      // + n, "relatedattrsstaticval" + n and "relatedattrswithconditionals" + n.
                      // It counts n up from 1 and stops at the first number with no entry, so a
                      // gap in the numbering hides every later rule.
                      attrs = new StringMap<string, string>();
                      // Each value reads as "source target|aliases". A filter whose URL name is
                      // the first word, and whose operator alias from GetOperAlias is in the list
                      // after '|', is replaced by a filter named by the second word. Example:
                      // SearchTerms > 'x' becomes q with alias lt, which this rule turns into
                      // lowRange 'x' with operator lt.
                      attrs.A("RelatedAttrs1".ToLower(), "q lowRange|lt lte");
                      attrs.A("RelatedAttrs2".ToLower(), "q highRange|st ste");
                      attrs.A("RelatedAttrs3".ToLower(), "q exactTerms|like");
                      attrs.A("RelatedAttrs4".ToLower(), "q excludeTerms|ne");
                      attrs.A("RelatedAttrs5".ToLower(), "c2coff c2coff|eq");
                      attrs.A("RelatedAttrs6".ToLower(), "siteSearch siteSearch|ne");
                      attrs.A("RelatedAttrs7".ToLower(), "siteSearch siteSearch|eq");
                      // Here the target is "name=value", so the new filter gets a fixed value.
                      // Example: siteSearch != 'x' matches rules 6 and this one. It becomes
                      // siteSearch 'x' plus siteSearchFilter 'e', both with alias ne, and the
                      // original filter is dropped.
                      attrs.A("RelatedAttrsStaticVal1".ToLower(), "siteSearch siteSearchFilter=e|ne");
                      attrs.A("RelatedAttrsStaticVal2".ToLower(), "siteSearch siteSearchFilter=i|eq");
                      attrs.A("RelatedAttrsStaticVal3".ToLower(), "c2coff hl=zh-CN|eq");
                      // FillArgs checks these rules against the logic operator stored beside each
                      // filter, and only for filters sent with =. On a match it adds a copy of the
                      // q value under orTerms or hq.
                      attrs.A("RelatedAttrsWithConditionals1".ToLower(), "q orTerms|or");
                      attrs.A("RelatedAttrsWithConditionals2".ToLower(), "q hq|and");
                      columnAttrs.A("attrs", attrs);

                      attrs = new StringMap<string, string>();
                      // GetColumnAttribute reads these "other:" keys before the column's own extra
                      // info of the same name, so a value set here takes precedence over the table
                      // metadata.
                      attrs.A("other:urlname", "q");
                      attrs.A("other:orderbysupported", "false");
                      // The list is space-separated. ApplyExpression throws when the SQL operator
                      // is not in it. A column with no such entry accepts any operator.
                      attrs.A("other:supportedoperators", "> < >= <= = != <>");
                      columnAttrs.A("SearchTerms", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "c2coff");
                      // With integerboolean, ApplyExpression sends a compared value of 'false' as
                      // 0 and 'true' as 1.
                      attrs.A("other:integerboolean", "true");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("TraditionalChineseSearch", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "cr");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("CountryRestrictions", attrs);

                      // A date under > or >= goes to the service as "dN" (the days since it); a value
                      // under = (d7, w2, m1, y1) is sent as it is.
                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "dateRestrict");
                      attrs.A("other:converttopastdates", "true");
                      // Date is the only column in this map whose orderbysupported is "true", so
                      // only it gets a sort parameter from ApplyOrderBy. Ordering on a column
                      // marked "false" throws.
                      attrs.A("other:orderbysupported", "true");
                      attrs.A("other:supportedoperators", "= > >=");
                      columnAttrs.A("Date", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "fileType");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("FileType", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "filter");
                      attrs.A("other:integerboolean", "true");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("DuplicateFilter", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "gl");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("Geolocation", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "hl");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("UserInterfaceLanguage", attrs);
                      
                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "imgColorType");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("ImageColorType", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "imgDominantColor");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("ImageDominantColor", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "imgSize");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("ImageSize", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "imgType");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("ImageType", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "linkSite");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("LinkSite", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "lr");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("LanguageRestrictions", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "relatedSite");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("RelatedSite", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "rights");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("Rights", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "safe");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("SearchSafety", attrs);

                      attrs = new StringMap<string, string>();
                      attrs.A("other:urlname", "siteSearch");
                      attrs.A("other:orderbysupported", "false");
                      // Site accepts != and <> as well as =. Those operators are what the
                      // relatedattrs6 and relatedattrsstaticval1 rules act on.
                      attrs.A("other:supportedoperators", "= != <>");
                      columnAttrs.A("Site", attrs);

                      attrs = new StringMap<string, string>();
                      // For imagesearch, HelperFunction adds searchType = image itself, before the
                      // URL is built.
                      attrs.A("other:urlname", "searchType");
                      attrs.A("other:orderbysupported", "false");
                      attrs.A("other:supportedoperators", "=");
                      columnAttrs.A("SearchType", attrs);

                      // Both table names get the same columnAttrs object, so a change made through
                      // either key shows under the other.
                      TableAttributeMap.A("websearch", columnAttrs);
                      TableAttributeMap.A("imagesearch", columnAttrs);
                }
            }
        }

        /// <summary>
        /// The object is public and static, so any other code that locks on it is serialised with
        /// Initialize.
        /// </summary>
        public static object lockObject = new object();
    }
}
