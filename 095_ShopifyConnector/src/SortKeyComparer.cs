/*
 * Orders SortKeyComparer objects so that pinned entries come first, then by lower-cased sort value
 * through StringUtil.xZ. Any pair in which either object is another type compares as 0.
 */
namespace ShopifyConnector {
    internal class SortKeyComparer : System.Collections.IComparer {
        private readonly bool pinned;
        private readonly string sortValue;
        public int Compare(object first, object second) {
            int result;
            if (first is SortKeyComparer && second is SortKeyComparer) {
                SortKeyComparer left = (SortKeyComparer) first;
                SortKeyComparer right = (SortKeyComparer) second;
                if (left.pinned && !right.pinned) {
                    result = -1;
                } else if (!left.pinned && right.pinned) {
                    result = 1;
                } else {
                    // Both sort values must be non-null, since ToLower is called on them directly.
                    string leftValue = left.GetSortValue().ToLower();
                    string rightValue = right.GetSortValue().ToLower();
                    result = StringUtil.xZ(leftValue, rightValue);
                }
            } else {
                result = 0;
            }
            return result;
        }
        public string GetSortValue() {
            return sortValue;
        }
    }
}
