/*
 * Builds connector exceptions through ErrorFactory.s, passing the shared Instance as the first
 * argument. LookupMessage turns a category and key into message text taken from the messages
 * dictionary.
 */
namespace ShopifyConnector {
    internal class ConnectorErrorHelper : MessageTableBase {
        private Dictionary2<string, string> messages = null;
        protected internal ConnectorErrorHelper() {
            messages = new Dictionary2<string, string>();
        }
        /** 
         * <p>Returns an exception using the connector's message resources.</p>
         */
        public static ApiException CreateError(string key, string message) {
            // Passes an empty argument array, so both factory methods go through the same
            // ErrorFactory.s call.
            return CreateErrorWithArgs(key, message, new object[0]);
        }
        /** 
         * <p>Returns an exception using the connector's message resources and additional parameters.</p>
         */
        public static ApiException CreateErrorWithArgs(string key, string message, object[] args) {
            return ErrorFactory.s(Instance, key, message, args);
        }
        public string LookupMessage(string category, string key) {
            // The key itself is the result when the category is not ErrorFactory.arv, or when the
            // looked-up text fails the StringUtil.wy check.
            string message = key;
            if (category.Equals(ErrorFactory.arv)) {
                string found = messages.I(key);
                if (!StringUtil.wy(found)) {
                    message = found;
                }
            }
            return message;
        }
        public static ConnectorErrorHelper Instance = new ConnectorErrorHelper();
    }
}
