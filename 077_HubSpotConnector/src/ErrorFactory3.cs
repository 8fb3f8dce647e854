/*
 * Builds error records and exceptions from a message and format arguments, giving each kind a
 * fixed code and source: data source errors get code 0, and the three SQL kinds get 393219, 393220
 * and 393218. LookupMessage returns a catalog text for one language code and otherwise returns the
 * key itself. The shared Instance is handed to every builder through WithMessage as the message
 * catalog.
 */
namespace HubSpotConnector {
    internal class ErrorFactory3 : MessageCatalog {
        private LookupDictionary<string, string> messages = null;
        protected internal ErrorFactory3() {
            messages = new LookupDictionary<string, string>();
            // The single entry maps a text to itself, so looking up that key returns the same
            // text.
            messages.t("The number of input parameter names must match the number of parameter values.", "The number of input parameter names must match the number of parameter values.");
        }
        public string LookupMessage(string language, string key) {
            string result = key;
            // Only the language code held in LanguageCodes.u consults the dictionary; every other
            // language returns the key unchanged.
            if (language.Equals(LanguageCodes.u)) {
                string message = messages.C(key);
                // When StringHelper.Qj holds for the looked-up text, the key stays as the result.
                if (!StringHelper.Qj(message)) {
                    result = message;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the builder unfinished so the caller can set code and source, unlike the methods
        /// below, which build the record and wrap it through ErrorHelper.t.
        /// </summary>
        public static EvdeFen.Sql.ErrorRecord.Builder CreateErrorBuilder(string message, params object[] args) {
            return new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(Instance, message, args);
        }
        public static ApiException CreateDataSourceError(string message, params object[] args) {
            return ErrorHelper.t(new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(Instance, message, args).WithCode(0).WithSource(EvdeFen.Sql.ErrorSource.DATA_SOURCE).Build());
        }
        public static ApiException CreateSqlError(string message, params object[] args) {
            return ErrorHelper.t(new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(Instance, message, args).WithCode(393219).WithSource(EvdeFen.Sql.ErrorSource.SQL).Build());
        }
        public static ApiException CreateSqlAbortError(string message, params object[] args) {
            return ErrorHelper.t(new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(Instance, message, args).WithCode(393220).WithSource(EvdeFen.Sql.ErrorSource.SQL).Build());
        }
        public static ApiException CreateSqlFailureError(string message, params object[] args) {
            return ErrorHelper.t(new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(Instance, message, args).WithCode(393218).WithSource(EvdeFen.Sql.ErrorSource.SQL).Build());
        }
        /// <summary>
        /// Shared catalog passed into every builder created by the static methods above.
        /// </summary>
        public static ErrorFactory3 Instance = new ErrorFactory3();
    }
}
