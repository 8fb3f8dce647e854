/*
 * Holds the pagination settings for one nesting depth. PaginationDepthHandler reads only the page
 * value and the parameter name. The row key, offset and size names, offset flag and values list
 * can be set but are never read back in this class.
 */
namespace ShopifyConnector {
    internal class PaginationInfo {
        private string rowKey;
        private string pageValue;
        private string pageParamName;
        private string offsetParamName;
        private string sizeParamName;
        private bool useOffset;
        public void SetRowKey(string value) {
            rowKey = value;
        }
        /// <summary>
        /// Null until SetPageValue is called; PaginationDepthHandler parses it with int.Parse, so
        /// it must hold an integer string.
        /// </summary>
        public string GetPageValue() {
            return pageValue;
        }
        public void SetPageValue(string value) {
            pageValue = value;
        }
        public string GetPageParamName() {
            return pageParamName;
        }
        public void SetPageParamName(string value) {
            pageParamName = value;
        }
        public void SetOffsetParamName(string value) {
            offsetParamName = value;
        }
        public void SetSizeParamName(string value) {
            sizeParamName = value;
        }
        public void SetUseOffset(bool value) {
            this.useOffset = value;
        }
        public void AddValue(string value) {
            this.values.Add(value);
        }
        private ItemList<string> values = new ItemList<string>();
    }
}
